/*
 * Turns one bill into the display strings for a sub-service bill row. DueDate shows only month and
 * year. PaidDate checks dismissal first, then skipping, then the bill status. Amount is the
 * currency-formatted form of AmountDecimal, which prefers what was actually paid over what is
 * owed.
 */
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.SubServices
{
    public class SubServiceBillViewModel : ViewModel
    {
        private readonly Bill bill;

        public SubServiceBillViewModel(Bill bill)
        {
            this.bill = bill;
        }

        public Bill Bill
        {
            get { return bill; }
        }

        public string DueDate
        {
            get { return bill.DueDate.ToDisplayTime().ToString("MMMM yyyy"); }
        }

        public string PaidDate
        {
            get
            {
                // Dismissed is checked before Skipped and Status, so a bill that is both dismissed
                // and skipped shows the dismissal text.
                if (bill.Dismissed)
                    return string.Format(Strings.DismissedFormat, bill.DismissedDate.ToDateString());

                if (bill.Skipped)
                    return Strings.Skipped;

                switch (bill.Status)
                {
                    case BillStatus.Dropped:
                        return Strings.Dropped;
                    case BillStatus.Unknown:
                        return Strings.Unknown;
                    default:
                        // Two or more payments select the "latest" paid-on wording; zero or one
                        // payment selects the plain paid-on wording.
                        return bill.Payments.Count > 1
                                   ? string.Format(Strings.PaidLatestOnFormat, bill.PaidDate.ToDateString())
                                   : string.Format(Strings.PaidOnFormat, bill.PaidDate.ToDateString());
                }
            }
        }

        public string Amount
        {
            get { return AmountDecimal.ToCurrencyUsd(); }
        }

        public decimal AmountDecimal
        {
            get
            {
                var payments = bill.Payments;
                // When any payments exist, only those whose status counts as paid are summed, and
                // there is no fallback: payments of 50 (paid) and 20 (not paid) give 50, and
                // all-unpaid payments give 0.
                if (payments.Count > 0)
                    return payments.Where(p => p.Status.IsPaid()).Sum(p => p.AmountPaidIncludingFees);
                // With no payments, the bill's own paid amount is used if present; otherwise
                // MinimumDue is used only when it has a value and the AmountDueDisplayed setting
                // is off, else AmountDue.
                return bill.GetAmountPaidIncludingFees() ??
                    (bill.MinimumDue.HasValue && !Client.Settings.AmountDueDisplayed ? bill.MinimumDue.Value : bill.AmountDue);
            }
        }
    }
}
