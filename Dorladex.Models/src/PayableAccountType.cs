/*
 * Kinds of payable entry, numbered 0 to 3 in declaration order.
 */
namespace Dorladex.Models
{
    public enum PayableAccountType
    {
        Account,
        Biller,
        Coupon,
        New,
    }
}
