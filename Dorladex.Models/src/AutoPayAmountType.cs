/*
 * How an automatic payment amount is chosen; Unknown is the zero default.
 */
namespace Dorladex.Models
{
    public enum AutoPayAmountType
    {
        Unknown,
        AmountDue,
        Balance,
        Custom,
        MinimumDue,
    }
}
