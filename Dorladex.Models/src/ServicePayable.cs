using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A payable for a bill that is due, optionally for one of its payments that the user is
    /// changing; that payment's amount, date and account are then the ones proposed.
    /// </summary>
    public class ServicePayable : Payable
    {
        private readonly Payment payment;
        private readonly BillReceipt receipt;

        public ServicePayable(AccountCollection accounts, CouponCollection coupons, BillerCollection billers, Biller biller, Bill bill, Payment payment, BillReceipt receipt, BillPaymentOptions options, Settings settings, BillerIssue openIssue)
            : base(accounts, coupons, billers, biller, bill, options, settings, openIssue)
        {
            this.payment = payment;
            this.receipt = receipt;
        }

        public override bool Empty
        {
            get { return false; }
        }

        public override decimal? PlannedAmount
        {
            get { return payment != null ? payment.AmountPaid : base.PlannedAmount; }
        }

        public override DateTime? PlannedDate
        {
            get { return payment != null ? payment.PaidDate : base.PlannedDate; }
        }

        public override PayableAccount GetDefaultAccount()
        {
            if (payment != null)
            {
                var account = FindAvailableAccount(payment.AccountId);
                if (account != null)
                    return account;
            }
            return base.GetDefaultAccount();
        }
    }
}
