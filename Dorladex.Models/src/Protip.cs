/*
 * Tips the app can promote, with None as 0.
 */
namespace Dorladex.Models
{
    public enum Protip
    {
    	None,
    	PinToStart,
    	ReviewApp,
    	Invite,
    	Facebook,
    	Twitter,
        LockScreen
    }
}
