/*
 * How fresh a balance is; None is the zero default.
 */
namespace Dorladex.Models
{
    public enum BalanceAge
    {
        None,
        Current,
        Expired,
        Fresh,
        Old,
        Soon,
        Stale,
        Warning,
    }
}
