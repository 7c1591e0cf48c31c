/*
 * Hands coupons to the base ModelCollection keyed by their Id, through the GetId override.
 */
namespace Dorladex.Models
{
    public class CouponCollection : ModelCollection<Coupon>
    {
        public CouponCollection()
        {
        }

        protected override string GetId(Coupon item)
        {
            return item.Id;
        }
    }
}
