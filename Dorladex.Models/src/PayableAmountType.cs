/*
 * Names payable amount kinds, 0 to 11; Minimum (11) is a value separate from MinimumDue (1).
 */
namespace Dorladex.Models
{
    public enum PayableAmountType
    {
        AmountDue,
        MinimumDue,
        PastDue,
        Planned,
        RemainingAmountDue,
        RemainingMinimumDue,
        Balance,
        Maximum,
        Coupon,
        Other,
        Custom,
        Minimum,
    }
}
