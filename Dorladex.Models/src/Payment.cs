/*
 * Holds one payment record as a change-notifying model, using the same setter pattern as
 * Notification: store the value and call OnPropertyChanged only when it differs.
 * AmountPaidIncludingFees is the single computed property, derived from AmountPaid and FeesPaid on
 * every read. Merge copies all twenty-eight settable properties from another payment inside a
 * tracker and reports whether any change was counted. Clone is new-then-merge, Equals compares Id
 * only, and CompareTo orders by PaidDate with the latest first.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// Fields are read and written only through the properties below. Merge and Clone go through
    /// those properties too, so every copy raises change events on the receiving instance.
    /// </summary>
    public class Payment : Model, IComparable<Payment>, IEquatable<Payment>, IMergeable<Payment>, ICloneable<Payment>
    {
        private string id;
        private PaymentStatus status;
        /// <summary>
        /// Unlike the bill amounts on Notification, these amounts are non-nullable, so an unset
        /// amount reads as 0 and cannot be told apart from a real zero.
        /// </summary>
        private decimal amountPaid;
        private decimal feesPaid;
        private DateTime paidDate;
        private string billId;
        private string billName;
        private string confirmationNumber;
        private string notice;
        /// <summary>
        /// Created is nullable while Updated is not, so a payment with no creation time holds null,
        /// but one with no update time holds default(DateTime).
        /// </summary>
        private DateTime? created;
        private DateTime updated;
        private bool deleted;
        private string receiptId;
        private string accountId;

        /// <summary>
        /// Virtual bank and card details. Each Used flag is stored independently of its number and
        /// subtype fields, and nothing in this class ties them together or clears one when the
        /// other changes.
        /// </summary>
        private bool virtualBankUsed;
        private string virtualBankRoutingNumber;
        private string virtualBankAccountNumber;
        private AccountSubtype virtualBankSubtype;

        private bool virtualCardUsed;
        private string virtualCardNumber;
        private AccountSubtype virtualCardSubtype;

        /// <summary>
        /// Display text and help topic ids for the virtual bank and card. They are copied by Merge
        /// but used by no logic in this class.
        /// </summary>
        private string virtualBankText;
        private string virtualCardText;
        private string virtualBankHelpTopicId;
        private string virtualCardHelpTopicId;

        private bool couponUsed;

        private string subServiceId;
        private BillPaidVia paidVia;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public PaymentStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Raises only "AmountPaid"; no event is raised for AmountPaidIncludingFees even though its
        /// value moves with this one.
        /// </summary>
        public decimal AmountPaid
        {
            get
            {
                return amountPaid;
            }
            set
            {
                if (this.amountPaid != value)
                {
                    this.amountPaid = value;
                    OnPropertyChanged("AmountPaid");
                }
            }
        }

        /// <summary>
        /// Computed on each read; for example, AmountPaid 100.00 and FeesPaid 2.50 give 102.50. No
        /// setter raises OnPropertyChanged under this name, so listeners must watch AmountPaid and
        /// FeesPaid to know when it changes.
        /// </summary>
        public decimal AmountPaidIncludingFees
        {
            get
            {
                return amountPaid + feesPaid;
            }
        }

        /// <summary>
        /// Raises only "FeesPaid"; see AmountPaidIncludingFees for the derived total.
        /// </summary>
        public decimal FeesPaid
        {
            get
            {
                return feesPaid;
            }
            set
            {
                if (this.feesPaid != value)
                {
                    this.feesPaid = value;
                    OnPropertyChanged("FeesPaid");
                }
            }
        }

        public DateTime PaidDate
        {
            get
            {
                return paidDate;
            }
            set
            {
                if (this.paidDate != value)
                {
                    this.paidDate = value;
                    OnPropertyChanged("PaidDate");
                }
            }
        }

        public string BillId
        {
            get
            {
                return billId;
            }
            set
            {
                if (this.billId != value)
                {
                    this.billId = value;
                    OnPropertyChanged("BillId");
                }
            }
        }

        public string BillName
        {
            get
            {
                return billName;
            }
            set
            {
                if (this.billName != value)
                {
                    this.billName = value;
                    OnPropertyChanged("BillName");
                }
            }
        }

        public string Notice
        {
            get
            {
                return notice;
            }
            set
            {
                if (this.notice != value)
                {
                    this.notice = value;
                    OnPropertyChanged("Notice");
                }
            }
        }

        public string ConfirmationNumber
        {
            get
            {
                return confirmationNumber;
            }
            set
            {
                if (this.confirmationNumber != value)
                {
                    this.confirmationNumber = value;
                    OnPropertyChanged("ConfirmationNumber");
                }
            }
        }

        /// <summary>
        /// Lifted comparison: going from null to a value, or back to null, counts as a change and
        /// raises "Created".
        /// </summary>
        public DateTime? Created
        {
            get
            {
                return created;
            }
            set
            {
                if (this.created != value)
                {
                    this.created = value;
                    OnPropertyChanged("Created");
                }
            }
        }

        public DateTime Updated
        {
            get
            {
                return updated;
            }
            set
            {
                if (this.updated != value)
                {
                    this.updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public bool Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                if (this.deleted != value)
                {
                    this.deleted = value;
                    OnPropertyChanged("Deleted");
                }
            }
        }

        public string AccountId
        {
            get
            {
                return accountId;
            }
            set
            {
                if (this.accountId != value)
                {
                    this.accountId = value;
                    OnPropertyChanged("AccountId");
                }
            }
        }

        public string ReceiptId
        {
            get
            {
                return receiptId;
            }
            set
            {
                if (this.receiptId != value)
                {
                    this.receiptId = value;
                    OnPropertyChanged("ReceiptId");
                }
            }
        }

        public bool VirtualBankUsed
        {
            get
            {
                return virtualBankUsed;
            }
            set
            {
                if (this.virtualBankUsed != value)
                {
                    this.virtualBankUsed = value;
                    OnPropertyChanged("VirtualBankUsed");
                }
            }
        }

        /// <summary>
        /// String != compares contents, so merging the same routing or account number again is
        /// silent.
        /// </summary>
        public string VirtualBankRoutingNumber
        {
            get
            {
                return virtualBankRoutingNumber;
            }
            set
            {
                if (this.virtualBankRoutingNumber != value)
                {
                    this.virtualBankRoutingNumber = value;
                    OnPropertyChanged("VirtualBankRoutingNumber");
                }
            }
        }

        public string VirtualBankAccountNumber
        {
            get
            {
                return virtualBankAccountNumber;
            }
            set
            {
                if (this.virtualBankAccountNumber != value)
                {
                    this.virtualBankAccountNumber = value;
                    OnPropertyChanged("VirtualBankAccountNumber");
                }
            }
        }

        public AccountSubtype VirtualBankSubtype
        {
            get
            {
                return virtualBankSubtype;
            }
            set
            {
                if (this.virtualBankSubtype != value)
                {
                    this.virtualBankSubtype = value;
                    OnPropertyChanged("VirtualBankSubtype");
                }
            }
        }

        public bool VirtualCardUsed
        {
            get
            {
                return virtualCardUsed;
            }
            set
            {
                if (this.virtualCardUsed != value)
                {
                    this.virtualCardUsed = value;
                    OnPropertyChanged("VirtualCardUsed");
                }
            }
        }

        public string VirtualCardNumber
        {
            get
            {
                return virtualCardNumber;
            }
            set
            {
                if (this.virtualCardNumber != value)
                {
                    this.virtualCardNumber = value;
                    OnPropertyChanged("VirtualCardNumber");
                }
            }
        }

        public AccountSubtype VirtualCardSubtype
        {
            get
            {
                return virtualCardSubtype;
            }
            set
            {
                if (this.virtualCardSubtype != value)
                {
                    this.virtualCardSubtype = value;
                    OnPropertyChanged("VirtualCardSubtype");
                }
            }
        }

        public string VirtualBankText
        {
            get
            {
                return virtualBankText;
            }
            set
            {
                if (this.virtualBankText != value)
                {
                    this.virtualBankText = value;
                    OnPropertyChanged("VirtualBankText");
                }
            }
        }

        public string VirtualCardText
        {
            get
            {
                return virtualCardText;
            }
            set
            {
                if (this.virtualCardText != value)
                {
                    this.virtualCardText = value;
                    OnPropertyChanged("VirtualCardText");
                }
            }
        }

        public string VirtualBankHelpTopicId
        {
            get
            {
                return virtualBankHelpTopicId;
            }
            set
            {
                if (this.virtualBankHelpTopicId != value)
                {
                    this.virtualBankHelpTopicId = value;
                    OnPropertyChanged("VirtualBankHelpTopicId");
                }
            }
        }

        public string VirtualCardHelpTopicId
        {
            get
            {
                return virtualCardHelpTopicId;
            }
            set
            {
                if (this.virtualCardHelpTopicId != value)
                {
                    this.virtualCardHelpTopicId = value;
                    OnPropertyChanged("VirtualCardHelpTopicId");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other setters, written with an explicit this on the getter; the
        /// behaviour is identical.
        /// </summary>
        public bool CouponUsed
        {
            get
            {
                return this.couponUsed;
            }
            set
            {
                if (this.couponUsed != value)
                {
                    this.couponUsed = value;
                    OnPropertyChanged("CouponUsed");
                }
            }
        }

        public string SubServiceId
        {
            get
            {
                return subServiceId;
            }
            set
            {
                if (this.subServiceId != value)
                {
                    this.subServiceId = value;
                    OnPropertyChanged("SubServiceId");
                }
            }
        }

        public BillPaidVia PaidVia
        {
            get
            {
                return paidVia;
            }
            set
            {
                if (this.paidVia != value)
                {
                    this.paidVia = value;
                    OnPropertyChanged("PaidVia");
                }
            }
        }

        /// <summary>
        /// Identity is Id only. A null other gives false, a null Id on other gives false, and a
        /// null Id on this instance throws NullReferenceException.
        /// </summary>
        public bool Equals(Payment other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id);
        }

        /// <summary>
        /// Latest payment first: PaidDate.CompareTo is negated, so when this was paid later than
        /// other the result is negative and this sorts earlier. A null other returns 1, placing
        /// nulls first. Payments with equal PaidDate compare as 0 regardless of Id.
        /// </summary>
        public int CompareTo(Payment other)
        {
            if (other == null)
            {
                return 1;
            }
            return -PaidDate.CompareTo(other.PaidDate);
        }

        /// <summary>
        /// Creates an empty payment and merges this one into it, so every settable property is
        /// copied. String references are shared, and events fire on the new payment.
        /// </summary>
        public Payment Clone()
        {
            var payment = new Payment();
            payment.Merge(this);
            return payment;
        }

        /// <summary>
        /// Full replace of every settable property, nulls included. Unlike Notification.Merge there
        /// is no null check, so update must not be null; otherwise the first read,
        /// update.AccountId, throws NullReferenceException.
        /// </summary>
        public bool Merge(Payment update)
        {
            // Assignments run inside the using block so that ChangeCount is read before the
            // tracker is disposed. Each setter raises OnPropertyChanged only when its value
            // actually differs.
            using (var tracker = GetTracker())
            {
                AccountId = update.AccountId;
                // AmountPaid and FeesPaid are assigned as separate steps with others in between,
                // so a listener reacting to the AmountPaid event still sees the old FeesPaid in
                // AmountPaidIncludingFees.
                AmountPaid = update.AmountPaid;
                BillId = update.BillId;
                BillName = update.BillName;
                ConfirmationNumber = update.ConfirmationNumber;
                Created = update.Created;
                Deleted = update.Deleted;
                FeesPaid = update.FeesPaid;
                Id = update.Id;
                Notice = update.Notice;
                PaidDate = update.PaidDate;
                ReceiptId = update.ReceiptId;
                Status = update.Status;
                Updated = update.Updated;
                VirtualBankAccountNumber = update.VirtualBankAccountNumber;
                VirtualBankRoutingNumber = update.VirtualBankRoutingNumber;
                VirtualBankSubtype = update.VirtualBankSubtype;
                VirtualBankText = update.VirtualBankText;
                VirtualBankUsed = update.VirtualBankUsed;
                VirtualCardNumber = update.VirtualCardNumber;
                VirtualCardSubtype = update.VirtualCardSubtype;
                VirtualCardText = update.VirtualCardText;
                VirtualCardUsed = update.VirtualCardUsed;
                VirtualBankHelpTopicId = update.VirtualBankHelpTopicId;
                VirtualCardHelpTopicId = update.VirtualCardHelpTopicId;
                CouponUsed = update.CouponUsed;
                SubServiceId = update.SubServiceId;
                PaidVia = update.PaidVia;

                // True when the tracker counted at least one change during the assignments above.
                return (tracker.ChangeCount > 0);
            }
        }
    }
}
