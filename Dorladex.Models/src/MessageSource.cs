/*
 * Names message sources; None is 0 and the default, the rest run 1 to 5.
 */
namespace Dorladex.Models
{
    public enum MessageSource
    {
        None,
        Review,
        Removal,
        Main,
        RequestInfo,
        VoidActivity,
    }
}
