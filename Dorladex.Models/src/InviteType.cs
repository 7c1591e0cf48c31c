/*
 * Names invite kinds; Service, first and implicit, is 0 and the default.
 */
namespace Dorladex.Models
{
    public enum InviteType
    {
        Service,
        Text,
        Email,
        External,
        Sms,
    }
}
