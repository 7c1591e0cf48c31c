/*
 * Names pricing plans, numbered implicitly in declared order from Free at 0 to Pro at 37, with no
 * aliases, so each plan has its own number.
 */
namespace Dorladex.Models
{
    public enum PricingPlan
    {
        /// <summary>
        /// Values are implicit; the BillOrMonthly members are not in price order, so add new plans
        /// only at the end.
        /// </summary>
        Free,
        PerPayment049,
        PerPayment099,
        PerPayment199,
        PerPayment299,
        PerMonth099FreePayments1,
        PerMonth299FreePayments1,
        PerMonth499FreePayments1,
        PerMonth699FreePayments1,
        PerPaymentFree,
        PerMonthFree,

        // charged plans
        PerPayment049Charged,
        /// <summary>
        /// The charged plans begin at 11 with PerPayment049Charged, so this is 12.
        /// </summary>
        PerPayment099Charged,
        PerPayment149Charged,
        PerPayment199Charged,
        PerMonth099FreePayments1Charged,
        PerMonth199FreePayments1Charged,
        PerMonth299FreePayments1Charged,
        PerMonth399FreePayments1Charged,
        PerMonth499FreePayments1Charged,
        PerPaymentChargedFree,
        PerMonthChargedFree,

        // card plans
        PerCardPaymentFree,
        /// <summary>
        /// Card plans begin at 22 with PerCardPaymentFree, so PerCardPayment050 is 23.
        /// </summary>
        PerCardPayment050,
        PerCardPayment099,
        PerCardPayment149,
        PerCardPayment199,

        SmallBillerPerPaymentFree,
        SmallBillerPerPayment050,
        SmallBillerPerPayment099,
        SmallBillerPerPayment149,
        SmallBillerPerPayment199,

        /// <summary>
        /// BillOrMonthly299 is 32 and the group ends with BillOrMonthly199 at 35; Personal and Pro
        /// then take 36 and 37.
        /// </summary>
        BillOrMonthly299,
        BillOrMonthly499,
        BillOrMonthly099,
        BillOrMonthly199,
        Personal,
        Pro,
    }
}
