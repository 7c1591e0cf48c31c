/*
 * Maps each PricingPlan value to its fee amounts and to the fee families it belongs to. The three
 * fee getters return decimals and fall back to 0.00 for any plan they don't list. The Is methods
 * are membership tests that return false for any unlisted plan. The families overlap and don't
 * line up with the getters: card and small-biller plans have a per-payment fee but are not
 * IsPerPaymentFee, and the BillOrMonthly plans have a monthly fee but are not IsMonthlyFee.
 * FreePayments is derived from IsMonthlyFee alone.
 */
namespace Dorladex.Models
{
    public static class PricingPlanExtensions
    {
        #region Public Methods

        /// <summary>
        /// Plans that share a price are stacked onto one return. Monthly and BillOrMonthly plans
        /// are not listed, so they get 0.00 here.
        /// </summary>
        public static decimal GetPerPaymentFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerPayment049:
                    return 0.49M;
                case PricingPlan.PerPayment099:
                case PricingPlan.PerPayment099Charged:
                case PricingPlan.PerCardPayment099:
                case PricingPlan.SmallBillerPerPayment099:
                    return 0.99M;
                case PricingPlan.PerPayment149Charged:
                case PricingPlan.PerCardPayment149:
                case PricingPlan.SmallBillerPerPayment149:
                    return 1.49M;
                case PricingPlan.PerPayment199:
                case PricingPlan.PerPayment199Charged:
                case PricingPlan.PerCardPayment199:
                case PricingPlan.SmallBillerPerPayment199:
                    return 1.99M;
                case PricingPlan.PerPayment299:
                    return 2.99M;
                // PerPayment049Charged returns 0.50, the same as the 050 card and small-biller
                // plans, while the uncharged PerPayment049 returns 0.49.
                case PricingPlan.PerPayment049Charged:
                case PricingPlan.PerCardPayment050:
                case PricingPlan.SmallBillerPerPayment050:
                    return 0.50M;
                default:
                    return 0.00M;
            }
        }

        /// <summary>
        /// Covers both the PerMonth plans and the BillOrMonthly plans. For example,
        /// BillOrMonthly299 returns 2.99 here even though IsMonthlyFee is false for it.
        /// </summary>
        public static decimal GetPerMonthFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerMonth099FreePayments1:
                case PricingPlan.PerMonth099FreePayments1Charged:
                case PricingPlan.BillOrMonthly099:
                    return 0.99M;
                case PricingPlan.PerMonth199FreePayments1Charged:
                case PricingPlan.BillOrMonthly199:
                    return 1.99M;
                case PricingPlan.PerMonth299FreePayments1:
                case PricingPlan.PerMonth299FreePayments1Charged:
                case PricingPlan.BillOrMonthly299:
                    return 2.99M;
                case PricingPlan.PerMonth399FreePayments1Charged:
                    return 3.99M;
                case PricingPlan.PerMonth499FreePayments1:
                case PricingPlan.PerMonth499FreePayments1Charged:
                case PricingPlan.BillOrMonthly499:
                    return 4.99M;
                case PricingPlan.PerMonth699FreePayments1:
                    return 6.99M;
                default:
                    return 0.00M;
            }
        }

        /// <summary>
        /// BillOrMonthly499 is the only plan with a yearly fee. Every other plan, the other
        /// BillOrMonthly plans included, returns 0.00.
        /// </summary>
        public static decimal GetPerYearFee(this PricingPlan pricingPlan)
        {
            return pricingPlan == PricingPlan.BillOrMonthly499 ? 29.99M : 0.00M;
        }

        /// <summary>
        /// True only for the eight PerPayment plans, charged or not. PerCardPayment and
        /// SmallBillerPerPayment plans return false even though GetPerPaymentFee prices them.
        /// </summary>
        public static bool IsPerPaymentFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerPayment049:
                case PricingPlan.PerPayment099:
                case PricingPlan.PerPayment199:
                case PricingPlan.PerPayment299:
                case PricingPlan.PerPayment099Charged:
                case PricingPlan.PerPayment149Charged:
                case PricingPlan.PerPayment199Charged:
                case PricingPlan.PerPayment049Charged:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the four charged PerPayment plans and for all four PerCardPayment plans.
        /// Small-biller plans and the uncharged PerPayment plans return false.
        /// </summary>
        public static bool IsPerPaymentFeeCharged(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerPayment099Charged:
                case PricingPlan.PerPayment149Charged:
                case PricingPlan.PerPayment199Charged:
                case PricingPlan.PerPayment049Charged:

                // Every card-only plan also counts as charged, so IsCardOnlyFee being true implies
                // this method is true.
                case PricingPlan.PerCardPayment050:
                case PricingPlan.PerCardPayment099:
                case PricingPlan.PerCardPayment149:
                case PricingPlan.PerCardPayment199:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The nine PerMonth plans. The BillOrMonthly plans are left out, although GetPerMonthFee
        /// gives them a monthly price.
        /// </summary>
        public static bool IsMonthlyFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerMonth099FreePayments1:
                case PricingPlan.PerMonth299FreePayments1:
                case PricingPlan.PerMonth499FreePayments1:
                case PricingPlan.PerMonth099FreePayments1Charged:
                case PricingPlan.PerMonth199FreePayments1Charged:
                case PricingPlan.PerMonth299FreePayments1Charged:
                case PricingPlan.PerMonth399FreePayments1Charged:
                case PricingPlan.PerMonth499FreePayments1Charged:
                case PricingPlan.PerMonth699FreePayments1:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The five charged PerMonth plans, a subset of IsMonthlyFee.
        /// </summary>
        public static bool IsMonthlyFeeCharged(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerMonth099FreePayments1Charged:
                case PricingPlan.PerMonth199FreePayments1Charged:
                case PricingPlan.PerMonth299FreePayments1Charged:
                case PricingPlan.PerMonth399FreePayments1Charged:
                case PricingPlan.PerMonth499FreePayments1Charged:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsCardOnlyFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.PerCardPayment050:
                case PricingPlan.PerCardPayment099:
                case PricingPlan.PerCardPayment149:
                case PricingPlan.PerCardPayment199:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The four small-biller plans. None of them is counted by IsPerPaymentFee or
        /// IsPerPaymentFeeCharged.
        /// </summary>
        public static bool IsSmallBillerFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.SmallBillerPerPayment050:
                case PricingPlan.SmallBillerPerPayment099:
                case PricingPlan.SmallBillerPerPayment149:
                case PricingPlan.SmallBillerPerPayment199:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsBillOrMonthlyFee(this PricingPlan pricingPlan)
        {
            switch (pricingPlan)
            {
                case PricingPlan.BillOrMonthly099:
                case PricingPlan.BillOrMonthly199:
                case PricingPlan.BillOrMonthly299:
                case PricingPlan.BillOrMonthly499:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each IsMonthlyFee plan gets one free payment and every other plan none. For example,
        /// PerMonth299FreePayments1 gives 1 and BillOrMonthly299 gives 0.
        /// </summary>
        public static int FreePayments(this PricingPlan pricingPlan)
        {
            if (IsMonthlyFee(pricingPlan))
            {
                return 1;
            }

            return 0;
        }

        #endregion
    }
}
