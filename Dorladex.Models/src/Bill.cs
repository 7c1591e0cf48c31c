/*
 * Models one bill with its amounts, dates, payment flags and list of payments, all as
 * change-notifying properties whose setters notify only when a value differs. Merge first merges
 * the payment collection and then overwrites every other field inside a change tracker, returning
 * true if either step changed something. Clone merges the source into a new bill. The helper
 * methods derive paid state and the paid total from the stored fields.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One bill of a biller's sub-service, unpaid, paid or empty (a placeholder to pay against when
    /// nothing is due). Equality uses Id only; bills sort by due date, the latest first.
    /// </summary>
    public class Bill : Model, IComparable<Bill>, IEquatable<Bill>, IMergeable<Bill>, ICloneable<Bill>
    {
        private string id;
        private string subServiceId;
        private string name;
        private string displayName;
        /// <summary>
        /// Status and PaidDate together decide IsPaid.
        /// </summary>
        private BillStatus status;
        /// <summary>
        /// Non-nullable and the sort key for CompareTo, so every bill has one, DateTime.MinValue by
        /// default.
        /// </summary>
        private DateTime dueDate;
        /// <summary>
        /// AmountDue is always present; the minimum and remaining amounts are nullable and stay
        /// null while unset.
        /// </summary>
        private decimal amountDue;
        private decimal? minimumDue;
        private decimal? remainingAmountDue;
        private decimal? remainingMinimumDue;
        /// <summary>
        /// AmountPaid and FeesPaid feed GetAmountPaidIncludingFees; a null AmountPaid makes that
        /// total null even when fees are set.
        /// </summary>
        private decimal? amountPaid;
        private decimal? feesPaid;
        /// <summary>
        /// Non-nullable; IsPaid treats any value that IsEmpty rejects as a recorded payment.
        /// </summary>
        private DateTime paidDate;
        /// <summary>
        /// Nullable schedule and plan values; Merge copies a null over an earlier value.
        /// </summary>
        private DateTime? scheduledDate;
        private decimal? plannedAmount;
        private DateTime? plannedDate;
        /// <summary>
        /// Dismissed and DismissedDate are separate fields, and Merge copies both.
        /// </summary>
        private bool dismissed;
        private DateTime dismissedDate;
        private bool skipped;
        /// <summary>
        /// Payment flags copied as they are by Merge; no method here reads them.
        /// </summary>
        private bool bankAutomaticPaymentEnabled;
        private bool virtualBankUsed;
        private bool virtualCardUsed;
        private bool paymentConfirmationRequested;
        /// <summary>
        /// Merged like the rest; nothing here compares it.
        /// </summary>
        private DateTime updated;
        /// <summary>
        /// Created lazily by the Payments getter; its setter replaces it without notification and
        /// without counting as a change.
        /// </summary>
        private PaymentCollection payments;

        public Bill()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string SubServiceId
        {
            get { return subServiceId; }
            set
            {
                if (subServiceId != value)
                {
                    subServiceId = value;
                    OnPropertyChanged("SubServiceId");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public BillStatus Status
        {
            get { return status; }
            set
            {
                // Compare-before-set, as in every setter here, keeps an identical update from
                // counting as a change in Merge.
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public DateTime DueDate
        {
            get { return dueDate; }
            set
            {
                if (dueDate != value)
                {
                    dueDate = value;
                    OnPropertyChanged("DueDate");
                }
            }
        }

        public decimal AmountDue
        {
            get { return amountDue; }
            set
            {
                if (amountDue != value)
                {
                    amountDue = value;
                    OnPropertyChanged("AmountDue");
                }
            }
        }

        public decimal? MinimumDue
        {
            get { return minimumDue; }
            set
            {
                if (minimumDue != value)
                {
                    minimumDue = value;
                    OnPropertyChanged("MinimumDue");
                }
            }
        }

        public decimal? RemainingAmountDue
        {
            get { return remainingAmountDue; }
            set
            {
                if (remainingAmountDue != value)
                {
                    remainingAmountDue = value;
                    OnPropertyChanged("RemainingAmountDue");
                }
            }
        }

        public decimal? RemainingMinimumDue
        {
            get { return remainingMinimumDue; }
            set
            {
                if (remainingMinimumDue != value)
                {
                    remainingMinimumDue = value;
                    OnPropertyChanged("RemainingMinimumDue");
                }
            }
        }

        public decimal? AmountPaid
        {
            get { return amountPaid; }
            set
            {
                if (amountPaid != value)
                {
                    amountPaid = value;
                    OnPropertyChanged("AmountPaid");
                }
            }
        }

        /// <summary>
        /// Fees charged with the amount paid, if any.
        /// </summary>
        public decimal? FeesPaid
        {
            get { return feesPaid; }
            set
            {
                if (feesPaid != value)
                {
                    feesPaid = value;
                    OnPropertyChanged("FeesPaid");
                }
            }
        }

        public DateTime PaidDate
        {
            get { return paidDate; }
            set
            {
                if (paidDate != value)
                {
                    paidDate = value;
                    OnPropertyChanged("PaidDate");
                }
            }
        }

        public DateTime? ScheduledDate
        {
            get { return scheduledDate; }
            set
            {
                if (scheduledDate != value)
                {
                    scheduledDate = value;
                    OnPropertyChanged("ScheduledDate");
                }
            }
        }

        public decimal? PlannedAmount
        {
            get { return plannedAmount; }
            set
            {
                if (plannedAmount != value)
                {
                    plannedAmount = value;
                    OnPropertyChanged("PlannedAmount");
                }
            }
        }

        public DateTime? PlannedDate
        {
            get { return plannedDate; }
            set
            {
                if (plannedDate != value)
                {
                    plannedDate = value;
                    OnPropertyChanged("PlannedDate");
                }
            }
        }

        public bool Dismissed
        {
            get { return dismissed; }
            set
            {
                if (dismissed != value)
                {
                    dismissed = value;
                    OnPropertyChanged("Dismissed");
                }
            }
        }

        public DateTime DismissedDate
        {
            get { return dismissedDate; }
            set
            {
                if (dismissedDate != value)
                {
                    dismissedDate = value;
                    OnPropertyChanged("DismissedDate");
                }
            }
        }

        public bool Skipped
        {
            get { return skipped; }
            set
            {
                if (skipped != value)
                {
                    skipped = value;
                    OnPropertyChanged("Skipped");
                }
            }
        }

        public bool BankAutomaticPaymentEnabled
        {
            get { return bankAutomaticPaymentEnabled; }
            set
            {
                if (bankAutomaticPaymentEnabled != value)
                {
                    bankAutomaticPaymentEnabled = value;
                    OnPropertyChanged("BankAutomaticPaymentEnabled");
                }
            }
        }

        public bool VirtualBankUsed
        {
            get { return virtualBankUsed; }
            set
            {
                if (virtualBankUsed != value)
                {
                    virtualBankUsed = value;
                    OnPropertyChanged("VirtualBankUsed");
                }
            }
        }

        public bool VirtualCardUsed
        {
            get { return virtualCardUsed; }
            set
            {
                if (virtualCardUsed != value)
                {
                    virtualCardUsed = value;
                    OnPropertyChanged("VirtualCardUsed");
                }
            }
        }

        public bool PaymentConfirmationRequested
        {
            get { return paymentConfirmationRequested; }
            set
            {
                if (paymentConfirmationRequested != value)
                {
                    paymentConfirmationRequested = value;
                    OnPropertyChanged("PaymentConfirmationRequested");
                }
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public PaymentCollection Payments
        {
            get
            {
                // Lazy creation means Merge can read Payments on both bills without null checks.
                if (payments == null)
                    payments = new PaymentCollection();
                return payments;
            }
            set
            {
                payments = value;
            }
        }

        /// <summary>
        /// A bill counts as paid once its status says so or a payment date has been recorded,
        /// which includes partly paid bills.
        /// </summary>
        public bool IsPaid()
        {
            // Either test is enough: a bill with status Paid and no payment date is paid, and so
            // is one with a payment date and any other status.
            return Status == BillStatus.Paid || !PaidDate.IsEmpty();
        }

        /// <summary>
        /// The amount paid plus its fees; null while nothing has been paid.
        /// </summary>
        public decimal? GetAmountPaidIncludingFees()
        {
            // No payment recorded gives null, not zero, even when FeesPaid has a value.
            if (!AmountPaid.HasValue)
                return null;
            // A missing fee counts as zero, so AmountPaid 50 with no fee gives 50, and with
            // FeesPaid 1.25 it gives 51.25.
            return AmountPaid.Value + FeesPaid.GetValueOrDefault();
        }

        /// <summary>
        /// The latest due date sorts first; equal dates are ordered by Id.
        /// </summary>
        public int CompareTo(Bill other)
        {
            // A null other sorts before this bill.
            if (other == null)
                return 1;
            // Negating reverses the date order, and since DateTime.CompareTo returns -1, 0 or 1
            // this cannot overflow. A bill due later therefore sorts above one due earlier.
            int result = -DueDate.CompareTo(other.DueDate);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Bill other)
        {
            if (other == null)
                return false;
            // Only the Id counts, so two copies of the same bill with different statuses are
            // equal.
            return string.Equals(Id, other.Id);
        }

        public Bill Clone()
        {
            var clone = new Bill();
            // The clone merges payments into its own new collection and gets every other field
            // through the setters.
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Overwrites every field with the update's and merges the payments; true when anything
        /// changed.
        /// </summary>
        public bool Merge(Bill update)
        {
            // A null update is rejected before anything is touched, so no partial merge happens.
            if (update == null)
                throw new ArgumentNullException("update");

            // Payments are merged before the tracker is opened, so that result is kept separately
            // and OR-ed in at the end.
            bool changed = this.Payments.Merge(update.Payments);

            using (var tracker = GetTracker())
            {
                // Id is overwritten as well, so merging a bill with a different Id takes on that
                // Id.
                Id = update.Id;
                SubServiceId = update.SubServiceId;
                Name = update.Name;
                DisplayName = update.DisplayName;
                Status = update.Status;
                DueDate = update.DueDate;
                AmountDue = update.AmountDue;
                // Nullable amounts are copied as they are, so a null in the update clears a value
                // set earlier.
                MinimumDue = update.MinimumDue;
                RemainingAmountDue = update.RemainingAmountDue;
                RemainingMinimumDue = update.RemainingMinimumDue;
                // AmountPaid, FeesPaid and PaidDate are overwritten together, so IsPaid and the
                // paid total afterwards reflect the update alone.
                AmountPaid = update.AmountPaid;
                FeesPaid = update.FeesPaid;
                PaidDate = update.PaidDate;
                ScheduledDate = update.ScheduledDate;
                PlannedAmount = update.PlannedAmount;
                PlannedDate = update.PlannedDate;
                Dismissed = update.Dismissed;
                DismissedDate = update.DismissedDate;
                Skipped = update.Skipped;
                BankAutomaticPaymentEnabled = update.BankAutomaticPaymentEnabled;
                VirtualBankUsed = update.VirtualBankUsed;
                VirtualCardUsed = update.VirtualCardUsed;
                PaymentConfirmationRequested = update.PaymentConfirmationRequested;
                Updated = update.Updated;
                // The result is true when either the payments merge or any setter in this block
                // changed something; an update that only adds a payment still returns true.
                changed |= tracker.ChangeCount > 0;
            }
            return changed;
        }
    }
}
