/*
 * Holds one notification record as a change-notifying model. Each property setter stores a new
 * value and calls OnPropertyChanged with the property's name, but only when the value differs from
 * the stored one. Merge copies all forty properties from another instance while a tracker from
 * GetTracker is open, and returns whether its ChangeCount ended above zero. Clone builds an empty
 * instance and merges the source into it. Equality rests on Id alone and ordering on Created,
 * newest first, so two notifications can be equal yet sort apart, or unequal yet compare as 0.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// The four interface contracts are met by CompareTo, Equals, Merge and Clone at the end of the
    /// class. Every property in between follows the same compare-then-notify setter.
    /// </summary>
    public class Notification : Model, IComparable<Notification>, IEquatable<Notification>, IMergeable<Notification>, ICloneable<Notification>
    {
        /// <summary>
        /// Backing fields for the general notification data. In this class they are read and
        /// written only through the properties below, so every change passes through the difference
        /// check before an event is raised.
        /// </summary>
        private NotificationType type;
        private NotificationLevel level;
        private string id;
        private string recordId;
        private string logoId;
        private string title;
        private string subtitle;
        private string content;
        private string uri;
        private DateTime created;
        private DateTime updated;
        private bool read;
        private bool seen;
        private bool dismissed;
        private bool inboxDismissed;
        private bool hidden;
        private string[] receivedDeviceIds;

        /// <summary>
        /// Bill fields. BillDueDate and BillScheduledDate are plain DateTime, so an unset value
        /// reads as default(DateTime) rather than null, unlike BillPlannedDate. The amounts are
        /// nullable decimals, so null means no amount, which is distinct from zero.
        /// </summary>
        private string key;
        private decimal? billAmountDue;
        private decimal? billMinimumDue;
        private DateTime billDueDate;
        private decimal? billAmountPaid;
        private DateTime billScheduledDate;
        private decimal? billPlannedAmount;
        private DateTime? billPlannedDate;
        private BillerCategory category;
        private string billId;
        private string serviceId;

        /// <summary>
        /// Both payday values are nullable, so an absent payday is null rather than a default date
        /// or a zero amount.
        /// </summary>
        private DateTime? paydayDate;
        private decimal? paydayAmount;

        private string caseId;
        private string receiptId;
        private string receiptFollowUpId;
        private BillReceiptAbortedReason receiptAbortedReason;

        /// <summary>
        /// Sync state fields. serviceSyncing and topicId are declared further down beside their
        /// properties, but Merge copies them like the rest.
        /// </summary>
        private SyncStatus syncStatus;
        private SyncExtendedStatus syncExtendedStatus;
        private DateTime? serviceSynced;
        private int dayOfMonth;

        /// <summary>
        /// Setter pattern shared by every property in this class: compare against the backing
        /// field, and only on a difference store the value and raise OnPropertyChanged with the
        /// literal property name. Assigning an equal value is silent, which is what lets Merge
        /// report no change when nothing differs. Because the name is a string literal, renaming a
        /// property means updating that string by hand, or listeners will hear the old name.
        /// </summary>
        public NotificationType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (this.type != value)
                {
                    this.type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public NotificationLevel Level
        {
            get
            {
                return level;
            }
            set
            {
                if (this.level != value)
                {
                    this.level = value;
                    OnPropertyChanged("Level");
                }
            }
        }

        /// <summary>
        /// Id is the only value Equals compares, and it calls Id.Equals, so Id must be non-null on
        /// the instance whose Equals is invoked. String != compares contents, so reassigning an
        /// equal string raises nothing.
        /// </summary>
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

        public string RecordId
        {
            get
            {
                return recordId;
            }
            set
            {
                if (this.recordId != value)
                {
                    this.recordId = value;
                    OnPropertyChanged("RecordId");
                }
            }
        }

        public string LogoId
        {
            get
            {
                return logoId;
            }
            set
            {
                if (this.logoId != value)
                {
                    this.logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string Subtitle
        {
            get
            {
                return subtitle;
            }
            set
            {
                if (this.subtitle != value)
                {
                    this.subtitle = value;
                    OnPropertyChanged("Subtitle");
                }
            }
        }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                if (this.content != value)
                {
                    this.content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                if (this.uri != value)
                {
                    this.uri = value;
                    OnPropertyChanged("Uri");
                }
            }
        }

        /// <summary>
        /// Created is the sort key for CompareTo. Changing it after a list has been sorted leaves
        /// that list out of order until it is sorted again.
        /// </summary>
        public DateTime Created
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

        /// <summary>
        /// Read, Seen, Dismissed, InboxDismissed and Hidden are independent flags. No setter here
        /// changes one when another changes, so callers must set each one they mean to change.
        /// </summary>
        public bool Read
        {
            get
            {
                return read;
            }
            set
            {
                if (this.read != value)
                {
                    this.read = value;
                    OnPropertyChanged("Read");
                }
            }
        }

        public bool Seen
        {
            get
            {
                return seen;
            }
            set
            {
                if (this.seen != value)
                {
                    this.seen = value;
                    OnPropertyChanged("Seen");
                }
            }
        }

        public bool Dismissed
        {
            get
            {
                return dismissed;
            }
            set
            {
                if (this.dismissed != value)
                {
                    this.dismissed = value;
                    OnPropertyChanged("Dismissed");
                }
            }
        }

        public bool InboxDismissed
        {
            get
            {
                return inboxDismissed;
            }
            set
            {
                if (this.inboxDismissed != value)
                {
                    this.inboxDismissed = value;
                    OnPropertyChanged("InboxDismissed");
                }
            }
        }

        public bool Hidden
        {
            get
            {
                return hidden;
            }
            set
            {
                if (this.hidden != value)
                {
                    this.hidden = value;
                    OnPropertyChanged("Hidden");
                }
            }
        }

        /// <summary>
        /// This setter compares array references, not contents. Assigning a new array with
        /// identical elements still raises ReceivedDeviceIds, while editing elements of the stored
        /// array in place raises nothing. Merge and Clone pass the same reference along, so a clone
        /// shares this array with its source.
        /// </summary>
        public string[] ReceivedDeviceIds
        {
            get
            {
                return receivedDeviceIds;
            }
            set
            {
                if (this.receivedDeviceIds != value)
                {
                    this.receivedDeviceIds = value;
                    OnPropertyChanged("ReceivedDeviceIds");
                }
            }
        }

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                if (this.key != value)
                {
                    this.key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// Nullable comparison is lifted: going from null to null counts as unchanged, while going
        /// from null to 0 counts as a change and raises the event.
        /// </summary>
        public decimal? BillAmountDue
        {
            get
            {
                return billAmountDue;
            }
            set
            {
                if (this.billAmountDue != value)
                {
                    this.billAmountDue = value;
                    OnPropertyChanged("BillAmountDue");
                }
            }
        }

        public decimal? BillMinimumDue
        {
            get
            {
                return billMinimumDue;
            }
            set
            {
                if (this.billMinimumDue != value)
                {
                    this.billMinimumDue = value;
                    OnPropertyChanged("BillMinimumDue");
                }
            }
        }

        /// <summary>
        /// Not nullable: a notification without a due date holds default(DateTime), and the setter
        /// treats that as an ordinary value like any other date.
        /// </summary>
        public DateTime BillDueDate
        {
            get
            {
                return billDueDate;
            }
            set
            {
                if (this.billDueDate != value)
                {
                    this.billDueDate = value;
                    OnPropertyChanged("BillDueDate");
                }
            }
        }

        public decimal? BillAmountPaid
        {
            get
            {
                return billAmountPaid;
            }
            set
            {
                if (this.billAmountPaid != value)
                {
                    this.billAmountPaid = value;
                    OnPropertyChanged("BillAmountPaid");
                }
            }
        }

        public DateTime BillScheduledDate
        {
            get
            {
                return billScheduledDate;
            }
            set
            {
                if (this.billScheduledDate != value)
                {
                    this.billScheduledDate = value;
                    OnPropertyChanged("BillScheduledDate");
                }
            }
        }

        /// <summary>
        /// Nullable, unlike BillDueDate and BillScheduledDate, so "no planned date" is null.
        /// Setting it to null from a date raises the event.
        /// </summary>
        public DateTime? BillPlannedDate
        {
            get
            {
                return billPlannedDate;
            }
            set
            {
                if (this.billPlannedDate != value)
                {
                    this.billPlannedDate = value;
                    OnPropertyChanged("BillPlannedDate");
                }
            }
        }

        public decimal? BillPlannedAmount
        {
            get
            {
                return billPlannedAmount;
            }
            set
            {
                if (this.billPlannedAmount != value)
                {
                    this.billPlannedAmount = value;
                    OnPropertyChanged("BillPlannedAmount");
                }
            }
        }

        /// <summary>
        /// Enum comparison is by underlying value, so an unchanged category raises nothing even
        /// when Merge assigns it again.
        /// </summary>
        public BillerCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                if (this.category != value)
                {
                    this.category = value;
                    OnPropertyChanged("Category");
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

        public string ServiceId
        {
            get
            {
                return serviceId;
            }
            set
            {
                if (this.serviceId != value)
                {
                    this.serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public DateTime? PaydayDate
        {
            get
            {
                return paydayDate;
            }
            set
            {
                if (this.paydayDate != value)
                {
                    this.paydayDate = value;
                    OnPropertyChanged("PaydayDate");
                }
            }
        }

        public decimal? PaydayAmount
        {
            get
            {
                return paydayAmount;
            }
            set
            {
                if (this.paydayAmount != value)
                {
                    this.paydayAmount = value;
                    OnPropertyChanged("PaydayAmount");
                }
            }
        }

        public string CaseId
        {
            get
            {
                return caseId;
            }
            set
            {
                if (this.caseId != value)
                {
                    this.caseId = value;
                    OnPropertyChanged("CaseId");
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

        public string ReceiptFollowUpId
        {
            get
            {
                return receiptFollowUpId;
            }
            set
            {
                if (this.receiptFollowUpId != value)
                {
                    this.receiptFollowUpId = value;
                    OnPropertyChanged("ReceiptFollowUpId");
                }
            }
        }

        public BillReceiptAbortedReason ReceiptAbortedReason
        {
            get
            {
                return receiptAbortedReason;
            }
            set
            {
                if (this.receiptAbortedReason != value)
                {
                    this.receiptAbortedReason = value;
                    OnPropertyChanged("ReceiptAbortedReason");
                }
            }
        }

        /// <summary>
        /// SyncStatus and SyncExtendedStatus are set separately. A listener reacting to the first
        /// event still sees the old value of the second until Merge reaches the second assignment.
        /// </summary>
        public SyncStatus SyncStatus
        {
            get
            {
                return syncStatus;
            }
            set
            {
                if (this.syncStatus != value)
                {
                    this.syncStatus = value;
                    OnPropertyChanged("SyncStatus");
                }
            }
        }

        public SyncExtendedStatus SyncExtendedStatus
        {
            get
            {
                return syncExtendedStatus;
            }
            set
            {
                if (this.syncExtendedStatus != value)
                {
                    this.syncExtendedStatus = value;
                    OnPropertyChanged("SyncExtendedStatus");
                }
            }
        }

        public DateTime? ServiceSynced
        {
            get
            {
                return serviceSynced;
            }
            set
            {
                if (this.serviceSynced != value)
                {
                    this.serviceSynced = value;
                    OnPropertyChanged("ServiceSynced");
                }
            }
        }

        /// <summary>
        /// No range check: any int, including 0, negatives or values above 31, is stored and raised
        /// as given.
        /// </summary>
        public int DayOfMonth
        {
            get
            {
                return dayOfMonth;
            }
            set
            {
                if (this.dayOfMonth != value)
                {
                    this.dayOfMonth = value;
                    OnPropertyChanged("DayOfMonth");
                }
            }
        }

        /// <summary>
        /// Declared here rather than with the other fields. The placement has no effect on
        /// behaviour, since Merge copies ServiceSyncing like every other property.
        /// </summary>
        private DateTime? serviceSyncing;

        public DateTime? ServiceSyncing
        {
            get
            {
                return serviceSyncing;
            }
            set
            {
                if (this.serviceSyncing != value)
                {
                    this.serviceSyncing = value;
                    OnPropertyChanged("ServiceSyncing");
                }
            }
        }

        private string topicId;

        public string TopicId
        {
            get
            {
                return topicId;
            }
            set
            {
                if (this.topicId != value)
                {
                    this.topicId = value;
                    OnPropertyChanged("TopicId");
                }
            }
        }

        /// <summary>
        /// Sorts newest first because Created.CompareTo is negated. If this was created later than
        /// other, the base result is positive and the returned value negative, so this comes
        /// earlier in an ascending sort. A null other returns 1, which places nulls before every
        /// notification. Equal Created values return 0 even when the Ids differ.
        /// </summary>
        public int CompareTo(Notification other)
        {
            if (other == null)
            {
                return 1;
            }
            return -Created.CompareTo(other.Created);
        }

        /// <summary>
        /// Identity is Id only, and every other field may differ. A null other gives false. A null
        /// Id on other also gives false through string.Equals, but a null Id on this instance
        /// throws NullReferenceException.
        /// </summary>
        public bool Equals(Notification other)
        {
            if (other == null)
            {
                return false;
            }
            return Id.Equals(other.Id);
        }

        /// <summary>
        /// Creates an empty notification and merges this one into it, so the copy receives every
        /// property Merge assigns. Reference values such as ReceivedDeviceIds are shared rather
        /// than duplicated, and the change events fire on the new instance, not on this one.
        /// </summary>
        public Notification Clone()
        {
            var notification = new Notification();
            notification.Merge(this);
            return notification;
        }

        /// <summary>
        /// Full replace, not a fill-in: every property is overwritten with the value from update,
        /// null strings and null dates included. Callers wanting to keep local values must restore
        /// them after the merge.
        /// </summary>
        public bool Merge(Notification update)
        {
            // Null is rejected before the tracker is taken or any property is touched, so a failed
            // call leaves this instance unchanged.
            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            // Each assignment goes through a setter that raises OnPropertyChanged only on a real
            // difference. The return value comes from the tracker's ChangeCount, read inside the
            // using block before the tracker is disposed.
            using (var tracker = GetTracker())
            {
                // Change events are raised in the order of these assignments, Type first and
                // DayOfMonth last. Listeners that read several properties may see a mix of old and
                // new values while the merge is under way.
                Type = update.Type;
                Level = update.Level;
                Id = update.Id;
                RecordId = update.RecordId;
                LogoId = update.LogoId;
                Title = update.Title;
                Subtitle = update.Subtitle;
                Content = update.Content;
                Uri = update.Uri;
                Created = update.Created;
                Updated = update.Updated;
                Key = update.Key;
                BillAmountDue = update.BillAmountDue;
                BillMinimumDue = update.BillMinimumDue;
                BillDueDate = update.BillDueDate;
                BillAmountPaid = update.BillAmountPaid;
                BillScheduledDate = update.BillScheduledDate;
                BillPlannedAmount = update.BillPlannedAmount;
                BillPlannedDate = update.BillPlannedDate;
                PaydayDate = update.PaydayDate;
                PaydayAmount = update.PaydayAmount;
                Read = update.Read;
                Seen = update.Seen;
                Dismissed = update.Dismissed;
                InboxDismissed = update.InboxDismissed;
                ReceivedDeviceIds = update.ReceivedDeviceIds;
                Hidden = update.Hidden;
                Category = update.Category;
                CaseId = update.CaseId;
                ReceiptId = update.ReceiptId;
                ReceiptFollowUpId = update.ReceiptFollowUpId;
                ReceiptAbortedReason = update.ReceiptAbortedReason;
                SyncStatus = update.SyncStatus;
                SyncExtendedStatus = update.SyncExtendedStatus;
                BillId = update.BillId;
                ServiceId = update.ServiceId;
                TopicId = update.TopicId;
                ServiceSynced = update.ServiceSynced;
                ServiceSyncing = update.ServiceSyncing;
                DayOfMonth = update.DayOfMonth;

                // True when the tracker counted at least one change during the assignments above.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
