/*
 * Ways a payment can be made, with None as 0.
 */
namespace Dorladex.Models
{
    public enum PaymentOptionType
    {
        None,
        Biller,
        CardPayment,
        Coupon,
        ApplePay,
        GooglePay,
        PayPal,
        CardOnly,
        BankOnly
    }
}
