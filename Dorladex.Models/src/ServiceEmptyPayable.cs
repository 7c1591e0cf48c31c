using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A payable for a sub-service with no bill due: the user pays an amount of their choice
    /// against the sub-service's empty bill, so there is no due date or amount due.
    /// </summary>
    public class ServiceEmptyPayable : Payable
    {
        public ServiceEmptyPayable(AccountCollection accounts, CouponCollection coupons, BillerCollection billers, Biller biller, Bill bill, BillPaymentOptions options, Settings settings, BillerIssue openIssue)
            : base(accounts, coupons, billers, biller, bill, options, settings, openIssue)
        {
        }

        public override bool Empty
        {
            get { return true; }
        }
    }
}
