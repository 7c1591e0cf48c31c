/*
 * Holds one payment receipt as observable state. Each setter assigns only when the new value
 * differs and then calls OnPropertyChanged with the property's name. Merge overwrites every
 * property from an update through these setters inside a tracker scope and tells the caller
 * whether the tracker counted a change; Clone reuses Merge on a blank instance. CompareTo orders
 * receipts by DisplayDate, newest first, with Id as the tie-breaker. Equals matches on Id alone,
 * and GetFollowUpById looks up one entry in the FollowUps array. Id and DisplayDate therefore
 * decide both a receipt's identity and its place in a sorted list.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// The receipt of one payment made through the service, with any follow-up questions the biller
    /// asked. Equality uses Id only; receipts sort by display date, the latest first.
    /// </summary>
    public class BillReceipt : Model, IComparable<BillReceipt>, IEquatable<BillReceipt>, IMergeable<BillReceipt>, ICloneable<BillReceipt>
    {
        /// <summary>
        /// Identity of the receipt: Equals uses only this field, and CompareTo falls back to it
        /// when two display dates tie.
        /// </summary>
        private string id;
        private string serviceId;
        private string billId;
        private string logoId;
        private string billerDisplayName;
        private string billDisplayName;
        /// <summary>
        /// Holds the zero value of BillReceiptStatus until it is set or merged.
        /// </summary>
        private BillReceiptStatus status;
        /// <summary>
        /// Starts at DateTime.MinValue. Because CompareTo puts the latest date first, a receipt
        /// whose date was never set sorts after every dated receipt.
        /// </summary>
        private DateTime displayDate;
        private decimal? amountPaidIncludingFees;
        private bool hold;
        private string text;
        private string notice;
        private string accountId;
        private string subServiceId;
        private string confirmationNumber;
        private DateTime? dueDate;
        /// <summary>
        /// The amount fields are nullable, so an amount the server left out stays null instead of
        /// reading as zero; Merge carries the null across unchanged.
        /// </summary>
        private decimal? amountDue;
        private decimal? minimumDue;
        private decimal? remainingAmountDue;
        private decimal? remainingMinimumDue;
        private decimal? amountPaid;
        private decimal? feesPaid;
        private DateTime? paidDate;
        private DateTime? scheduledDate;
        private bool virtualBankUsed;
        private bool virtualCardUsed;
        private AccountSubtype virtualCardSubtype;
        private string virtualCardText;
        private string virtualCardHelpTopicId;
        private string virtualBankText;
        private string virtualBankHelpTopicId;
        private bool deleted;
        /// <summary>
        /// May be null; GetFollowUpById returns null in that case instead of throwing.
        /// </summary>
        private BillReceiptFollowUp[] followUps;

        public BillReceipt()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // This setter does nothing to re-sort a list the receipt is already in, so
                // changing Id there can leave the list out of order for CompareTo and out of step
                // with Equals.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                if (serviceId != value)
                {
                    serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public string BillId
        {
            get { return billId; }
            set
            {
                if (billId != value)
                {
                    billId = value;
                    OnPropertyChanged("BillId");
                }
            }
        }

        public string LogoId
        {
            get { return logoId; }
            set
            {
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public string BillerDisplayName
        {
            get { return billerDisplayName; }
            set
            {
                if (billerDisplayName != value)
                {
                    billerDisplayName = value;
                    OnPropertyChanged("BillerDisplayName");
                }
            }
        }

        public string BillDisplayName
        {
            get { return billDisplayName; }
            set
            {
                if (billDisplayName != value)
                {
                    billDisplayName = value;
                    OnPropertyChanged("BillDisplayName");
                }
            }
        }

        public BillReceiptStatus Status
        {
            get { return status; }
            set
            {
                // Enum inequality compares the underlying numbers, so assigning the same status
                // again raises no notice.
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public DateTime DisplayDate
        {
            get { return displayDate; }
            set
            {
                // DateTime inequality compares ticks and ignores Kind, so a local and a UTC value
                // with the same ticks count as equal and raise no notice. Changing this value on a
                // receipt inside a sorted list leaves that list out of order until it is sorted
                // again.
                if (displayDate != value)
                {
                    displayDate = value;
                    OnPropertyChanged("DisplayDate");
                }
            }
        }

        public decimal? AmountPaidIncludingFees
        {
            get { return amountPaidIncludingFees; }
            set
            {
                // Decimal equality ignores scale: going from 10.0 to 10.00 raises no notice and
                // keeps the old representation, while going from null to 0 counts as a change.
                if (amountPaidIncludingFees != value)
                {
                    amountPaidIncludingFees = value;
                    OnPropertyChanged("AmountPaidIncludingFees");
                }
            }
        }

        public bool Hold
        {
            get { return hold; }
            set
            {
                if (hold != value)
                {
                    hold = value;
                    OnPropertyChanged("Hold");
                }
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        public string Notice
        {
            get { return notice; }
            set
            {
                if (notice != value)
                {
                    notice = value;
                    OnPropertyChanged("Notice");
                }
            }
        }

        public string AccountId
        {
            get { return accountId; }
            set
            {
                if (accountId != value)
                {
                    accountId = value;
                    OnPropertyChanged("AccountId");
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

        public string ConfirmationNumber
        {
            get { return confirmationNumber; }
            set
            {
                if (confirmationNumber != value)
                {
                    confirmationNumber = value;
                    OnPropertyChanged("ConfirmationNumber");
                }
            }
        }

        public DateTime? DueDate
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

        public decimal? AmountDue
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

        public DateTime? PaidDate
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

        public AccountSubtype VirtualCardSubtype
        {
            get { return virtualCardSubtype; }
            set
            {
                if (virtualCardSubtype != value)
                {
                    virtualCardSubtype = value;
                    OnPropertyChanged("VirtualCardSubtype");
                }
            }
        }

        public string VirtualCardText
        {
            get { return virtualCardText; }
            set
            {
                if (virtualCardText != value)
                {
                    virtualCardText = value;
                    OnPropertyChanged("VirtualCardText");
                }
            }
        }

        public string VirtualCardHelpTopicId
        {
            get { return virtualCardHelpTopicId; }
            set
            {
                if (virtualCardHelpTopicId != value)
                {
                    virtualCardHelpTopicId = value;
                    OnPropertyChanged("VirtualCardHelpTopicId");
                }
            }
        }

        public string VirtualBankText
        {
            get { return virtualBankText; }
            set
            {
                if (virtualBankText != value)
                {
                    virtualBankText = value;
                    OnPropertyChanged("VirtualBankText");
                }
            }
        }

        public string VirtualBankHelpTopicId
        {
            get { return virtualBankHelpTopicId; }
            set
            {
                if (virtualBankHelpTopicId != value)
                {
                    virtualBankHelpTopicId = value;
                    OnPropertyChanged("VirtualBankHelpTopicId");
                }
            }
        }

        public bool Deleted
        {
            get { return deleted; }
            set
            {
                if (deleted != value)
                {
                    deleted = value;
                    OnPropertyChanged("Deleted");
                }
            }
        }

        public BillReceiptFollowUp[] FollowUps
        {
            get { return followUps; }
            set
            {
                // Array inequality compares references: a new array with equal follow-ups still
                // raises FollowUps, while editing an element in place raises nothing.
                if (followUps != value)
                {
                    followUps = value;
                    OnPropertyChanged("FollowUps");
                }
            }
        }

        /// <summary>
        /// Returns the first follow-up whose Id equals the given id by string value, so with
        /// duplicate ids the earlier entry wins. Returns null when the array is null or nothing
        /// matches.
        /// </summary>
        public BillReceiptFollowUp GetFollowUpById(string id)
        {
            if (followUps == null)
                return null;
            return followUps.FirstOrDefault(f => f.Id == id);
        }

        public int CompareTo(BillReceipt other)
        {
            // A null other ranks this receipt above it, so nulls sort to the front.
            if (other == null)
                return 1;
            // Negating the date comparison reverses the order. If this receipt is dated later,
            // DateTime.CompareTo gives 1, the negation gives -1, and this receipt sorts first.
            int result = -DisplayDate.CompareTo(other.DisplayDate);
            // Ties on date are broken by ordinal Id, so sorting is deterministic. For example, ids
            // "B" and "a" compare by code point, and "B" (66) comes before "a" (97).
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(BillReceipt other)
        {
            // The static string.Equals treats two null ids as equal, so two receipts without an Id
            // compare equal.
            if (other == null)
                return false;
            return string.Equals(Id, other.Id);
        }

        /// <summary>
        /// The clone shares the FollowUps array with this receipt rather than copying it, so
        /// editing a follow-up through either one affects both.
        /// </summary>
        public BillReceipt Clone()
        {
            var clone = new BillReceipt();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(BillReceipt update)
        {
            // Throwing before the tracker opens leaves the receipt untouched on a null update.
            if (update == null)
                throw new ArgumentNullException("update");
            // Every property is taken from the update, nulls included, so an update whose Notice
            // is null clears the existing Notice. The result is true only when the tracker's
            // ChangeCount is above zero.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                ServiceId = update.ServiceId;
                BillId = update.BillId;
                LogoId = update.LogoId;
                BillerDisplayName = update.BillerDisplayName;
                BillDisplayName = update.BillDisplayName;
                Status = update.Status;
                DisplayDate = update.DisplayDate;
                AmountPaidIncludingFees = update.AmountPaidIncludingFees;
                Hold = update.Hold;
                Text = update.Text;
                Notice = update.Notice;
                AccountId = update.AccountId;
                SubServiceId = update.SubServiceId;
                ConfirmationNumber = update.ConfirmationNumber;
                DueDate = update.DueDate;
                AmountDue = update.AmountDue;
                MinimumDue = update.MinimumDue;
                RemainingAmountDue = update.RemainingAmountDue;
                RemainingMinimumDue = update.RemainingMinimumDue;
                AmountPaid = update.AmountPaid;
                FeesPaid = update.FeesPaid;
                PaidDate = update.PaidDate;
                ScheduledDate = update.ScheduledDate;
                VirtualBankUsed = update.VirtualBankUsed;
                VirtualCardUsed = update.VirtualCardUsed;
                VirtualCardSubtype = update.VirtualCardSubtype;
                VirtualCardText = update.VirtualCardText;
                VirtualCardHelpTopicId = update.VirtualCardHelpTopicId;
                VirtualBankText = update.VirtualBankText;
                VirtualBankHelpTopicId = update.VirtualBankHelpTopicId;
                // Deleted is copied like any other field; this only sets the flag, and nothing in
                // this class removes the receipt from anywhere.
                Deleted = update.Deleted;
                // Takes the update's array reference, so after the merge both receipts share one
                // array. Any different array reference raises a FollowUps notice, even when its
                // elements are equal.
                FollowUps = update.FollowUps;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
