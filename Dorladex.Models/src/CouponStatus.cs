/*
 * Names coupon states; None, first and implicit, is 0 and the default.
 */
namespace Dorladex.Models
{
    public enum CouponStatus
    {
        None,
        Active,
        Canceled,
        Pending,
        Redeemed,
        Utilized,
    }
}
