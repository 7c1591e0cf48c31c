/*
 * Models one billing service as a change-notifying object: each scalar setter calls the inherited
 * OnPropertyChanged only when its value actually differs, and collection properties are created
 * lazily so callers never read null. Merge is the central operation. It folds an incoming Service
 * into this one: settings, sub-services, payment types and proofs are merged every time, contacts,
 * bills, payments, balances and documents only when the update is Detailed, and scalar fields are
 * then copied inside a tracker scope before it reports whether anything changed. Clone builds a
 * fresh instance through Merge, CompareTo orders services for display, and Equals identifies them
 * by Id alone. Static helpers check service counts and nickname lengths against fixed limits.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Dorladex.Models.Core;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// Equality and ordering both hinge on Id: two services with the same Id are Equal even if
    /// every other field differs, while CompareTo uses Id only as the last tiebreaker after the
    /// deleted flag and display name.
    /// </summary>
    public class Service : Model, IComparable<Service>, IEquatable<Service>, IMergeable<Service>, ICloneable<Service>
    {
        /// <summary>
        /// Created on first read of Settings; Merge merges it on every call, whatever the Detailed
        /// flag says.
        /// </summary>
        private ServiceSettings settings;

        /// <summary>
        /// Backing fields for the lazily created collections. The getters below replace null with a
        /// new empty collection, while GetSubServiceById and GetContactUrl read the fields directly
        /// so that a lookup never creates one.
        /// </summary>
        private UnpaidBillCollection unpaidBills;
        private PaidBillCollection paidBills;
        private EmptyBillCollection emptyBills;
        private PaymentCollection payments;
        private BalanceCollection balances;
        private ContactCollection contacts;
        private SubServiceCollection subServices;
        private DocumentCollection documents;
        private ObservableCollection<RecordPaymentType> supportedPaymentTypes;
        private ObservableCollection<Proof> proofs;

        private string id;
        private string logoId;
        private string recordId;
        private ServiceType type;
        private string number;
        private string name;
        private string nickname;
        private string username;
        private DateTime lastPaid;
        private DateTime lastScheduled;
        private DateTime lastSynced;
        private decimal? lastPaidAmount;
        private decimal? lastPaidFees;
        private decimal? lastScheduledAmount;
        private ServiceStatus status;
        private SyncStatus syncStatus;
        private RecordCategories categories;
        private bool detailed;
        private bool deleted;
        private DateTime updated;
        private string notice;
        /// <summary>
        /// Proof counters, which Merge copies from an update only when that update is Detailed; a
        /// summary update leaves the previous counts in place.
        /// </summary>
        private int proofsValidCount;
        private int proofsValidTotal;
        private int proofsAcceptedCount;
        private BillerCategory category;
        private DateTime? lastDocumentsSynced;

        public Service()
        {
        }

        /// <summary>
        /// Checked by IsCountValid: 100 services are accepted, 101 are rejected.
        /// </summary>
        public static int MaxServices
        {
            get { return 100; }
        }

        /// <summary>
        /// Applied by IsNicknameValid to the trimmed nickname.
        /// </summary>
        public static int MaxNicknameLength
        {
            get { return 64; }
        }

        public static int MaxReminderNumberLength
        {
            get { return 128; }
        }

        public static decimal MaxReminderAmountDue
        {
            get { return 1000000000.00M; }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                // Raising the notification only on a real change means that assigning an equal
                // value, as Merge does for every unchanged field, produces no notification; each
                // scalar setter below repeats this guard.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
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
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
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
                if (recordId != value)
                {
                    recordId = value;
                    OnPropertyChanged("RecordId");
                }
            }
        }

        public ServiceType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                if (number != value)
                {
                    number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// Derived and read-only: a nickname that is null, empty or whitespace only falls back to
        /// Name, so a nickname of three spaces shows the Name. Having no setter, it is announced by
        /// the Name and Nickname setters instead.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(nickname))
                    return nickname;
                return name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                    this.OnPropertyChanged("DisplayName");
                }
            }
        }

        public string Nickname
        {
            get
            {
                return nickname;
            }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    this.OnPropertyChanged("Nickname");
                    this.OnPropertyChanged("DisplayName");
                }
            }
        }

        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        public DateTime LastPaid
        {
            get
            {
                return lastPaid;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change and raises nothing.
                if (lastPaid != value)
                {
                    lastPaid = value;
                    OnPropertyChanged("LastPaid");
                }
            }
        }

        public DateTime LastScheduled
        {
            get
            {
                return lastScheduled;
            }
            set
            {
                if (lastScheduled != value)
                {
                    lastScheduled = value;
                    OnPropertyChanged("LastScheduled");
                }
            }
        }

        public DateTime LastSynced
        {
            get
            {
                return lastSynced;
            }
            set
            {
                if (lastSynced != value)
                {
                    lastSynced = value;
                    OnPropertyChanged("LastSynced");
                }
            }
        }

        public decimal? LastPaidAmount
        {
            get
            {
                return lastPaidAmount;
            }
            set
            {
                // Nullable comparison treats null and 0 as different: going from null to 0 raises
                // a notification, while null to null does not.
                if (lastPaidAmount != value)
                {
                    lastPaidAmount = value;
                    OnPropertyChanged("LastPaidAmount");
                }
            }
        }

        public decimal? LastPaidFees
        {
            get
            {
                return lastPaidFees;
            }
            set
            {
                if (lastPaidFees != value)
                {
                    lastPaidFees = value;
                    OnPropertyChanged("LastPaidFees");
                }
            }
        }

        public decimal? LastScheduledAmount
        {
            get
            {
                return lastScheduledAmount;
            }
            set
            {
                if (lastScheduledAmount != value)
                {
                    lastScheduledAmount = value;
                    OnPropertyChanged("LastScheduledAmount");
                }
            }
        }

        public ServiceStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public RecordCategories Categories
        {
            get
            {
                return categories;
            }
            set
            {
                if (categories != value)
                {
                    categories = value;
                    OnPropertyChanged("Categories");
                }
            }
        }

        public BillerCategory Category
        {
            get 
            {
                return category;
            }
            set
            {
                if (category != value)
                {
                    category = value;
                    OnPropertyChanged("Category");
                }
            }
        }

        public SyncStatus SyncStatus
        {
            get
            {
                return syncStatus;
            }
            set
            {
                if (syncStatus != value)
                {
                    syncStatus = value;
                    OnPropertyChanged("SyncStatus");
                }
            }
        }

        /// <summary>
        /// Tells Merge whether an update carries the full detail collections; Merge combines it
        /// with OR, so once true it is never reset to false.
        /// </summary>
        public bool Detailed
        {
            get
            {
                return detailed;
            }
            set
            {
                if (detailed != value)
                {
                    detailed = value;
                    OnPropertyChanged("Detailed");
                }
            }
        }

        /// <summary>
        /// Besides being copied in Merge, this flag drives CompareTo, which moves deleted services
        /// after all others.
        /// </summary>
        public bool Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                if (deleted != value)
                {
                    deleted = value;
                    OnPropertyChanged("Deleted");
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
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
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
                if (notice != value)
                {
                    notice = value;
                    OnPropertyChanged("Notice");
                }
            }
        }

        public int ProofsValidCount
        {
            get { return proofsValidCount; }
            set
            {
                if (proofsValidCount != value)
                {
                    proofsValidCount = value;
                    OnPropertyChanged("ProofsValidCount");
                }
            }
        }

        public int ProofsAcceptedCount
        {
            get { return proofsAcceptedCount; }
            set
            {
                if (proofsAcceptedCount != value)
                {
                    proofsAcceptedCount = value;
                    OnPropertyChanged("ProofsAcceptedCount");
                }
            }
        }

        public int ProofsValidTotal
        {
            get { return proofsValidTotal; }
            set
            {
                if (proofsValidTotal != value)
                {
                    proofsValidTotal = value;
                    OnPropertyChanged("ProofsValidTotal");
                }
            }
        }

        /// <summary>
        /// Never returns null: a missing collection, including one cleared by assigning null, is
        /// replaced with a new empty one on the next read. The setter stores whatever it is given
        /// and raises no notification.
        /// </summary>
        public UnpaidBillCollection UnpaidBills
        {
            get
            {
                if (unpaidBills == null)
                    unpaidBills = new UnpaidBillCollection();
                return unpaidBills;
            }
            set
            {
                unpaidBills = value;
            }
        }

        public PaidBillCollection PaidBills
        {
            get
            {
                if (paidBills == null)
                    paidBills = new PaidBillCollection();
                return paidBills;
            }
            set
            {
                paidBills = value;
            }
        }

        public EmptyBillCollection EmptyBills
        {
            get
            {
                if (emptyBills == null)
                    emptyBills = new EmptyBillCollection();
                return emptyBills;
            }
            set
            {
                emptyBills = value;
            }
        }

        public PaymentCollection Payments
        {
            get
            {
                if (payments == null)
                    payments = new PaymentCollection();
                return payments;
            }
            set
            {
                payments = value;
            }
        }

        public BalanceCollection Balances
        {
            get
            {
                if (balances == null)
                    balances = new BalanceCollection();
                return balances;
            }
            set
            {
                balances = value;
            }
        }

        public ContactCollection Contacts
        {
            get
            {
                if (contacts == null)
                    contacts = new ContactCollection();
                return contacts;
            }
            set
            {
                contacts = value;
            }
        }

        public SubServiceCollection SubServices
        {
            get
            {
                if (subServices == null)
                    subServices = new SubServiceCollection();
                return subServices;
            }
            set
            {
                subServices = value;
            }
        }

        public DocumentCollection Documents
        {
            get
            {
                if (documents == null)
                    documents = new DocumentCollection();
                return documents;
            }
            set
            {
                documents = value;
            }
        }

        /// <summary>
        /// Serialized under the JSON name SupportedAccounts through the TinyJson attribute.
        /// </summary>
        [TinyJson.JsonProperty(PropertyName = "SupportedAccounts")]
        public ObservableCollection<RecordPaymentType> SupportedPaymentTypes
        {
            get
            {
                if (supportedPaymentTypes == null)
                    supportedPaymentTypes = new ObservableCollection<RecordPaymentType>();
                return supportedPaymentTypes;
            }
            set
            {
                supportedPaymentTypes = value;
            }
        }

        /// <summary>
        /// Merged position by position in Merge, unlike SupportedPaymentTypes, which is merged by
        /// membership.
        /// </summary>
        public ObservableCollection<Proof> Proofs
        {
            get
            {
                if (proofs == null)
                    proofs = new ObservableCollection<Proof>();
                return proofs;
            }
            set
            {
                proofs = value;
            }
        }

        public ServiceSettings Settings
        {
            get
            {
                if (settings == null)
                    settings = new ServiceSettings();
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public DateTime? LastDocumentsSynced
        {
            get
            {
                return lastDocumentsSynced;
            }
            set
            {
                if (lastDocumentsSynced != value)
                {
                    lastDocumentsSynced = value;
                    OnPropertyChanged("LastDocumentSyncTime");
                }
            }
        }

        /// <summary>
        /// Only an upper bound is checked, so any count up to MaxServices, zero and negative counts
        /// included, returns true with a null message. Example: 100 passes, 101 returns false with
        /// Strings.ServiceTooMany.
        /// </summary>
        public static bool IsCountValid(int count, out string message)
        {
            if (count > Service.MaxServices)
            {
                message = Strings.ServiceTooMany;
                return false;
            }
            message = null;
            return true;
        }

        public static bool IsNicknameValid(string nickname, out string message)
        {
            // Null counts as an empty nickname, and surrounding whitespace is dropped before
            // measuring, so a 66-character value with two trailing spaces measures 64 and passes.
            // The trimmed value stays local and is not handed back.
            nickname = nickname ?? string.Empty;
            nickname = nickname.Trim();
            if (nickname.Length > Service.MaxNicknameLength)
            {
                message = Strings.NicknameTooLong;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// Returns the Value of the first contact of the matching type, or null when there are no
        /// contacts or none of that type; the two methods below behave the same way.
        /// </summary>
        public string GetWebsiteUrl()
        {
            return GetContactUrl(ContactType.ViewWebsite);
        }

        public string GetCreateAccountUrl()
        {
            return GetContactUrl(ContactType.CreateAccount);
        }

        public string GetResetPasswordUrl()
        {
            return GetContactUrl(ContactType.ResetPassword);
        }

        /// <summary>
        /// Sort order is non-deleted before deleted, then DisplayName, then Id. Example: a live
        /// service named Water sorts before a deleted one named Aqua, because the deleted check
        /// runs before names are compared.
        /// </summary>
        public int CompareTo(Service other)
        {
            // This instance is reported as greater than null.
            if (other == null)
                return 1;

            // Deleted are last
            if (Deleted != other.Deleted)
            {
                if (!Deleted)
                    return -1;
                return +1;
            }

            // Compare using names first
            if (DisplayName != other.DisplayName)
                return DisplayName.CompareToIgnoreArticle(other.DisplayName);

            // Then using id
            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Identity is the Id alone; names, status and collections are ignored, so an updated copy
        /// of the same service equals the original.
        /// </summary>
        public bool Equals(Service other)
        {
            if (other == null)
                return false;
            return Id.Equals(other.Id);
        }

        /// <summary>
        /// The clone starts empty with Detailed false and has this instance merged into it. The
        /// detail collections come across only when this instance is Detailed; otherwise the clone
        /// gets settings, sub-services, payment types and proofs but empty contacts, bills,
        /// payments, balances and documents.
        /// </summary>
        public Service Clone()
        {
            var clone = new Service();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Returns true when any part changed, combining the collection merges' own results with
        /// the tracker's change count. An update with null collection fields is read through the
        /// lazy getters as empty collections; for example, an update with no payment types clears a
        /// local list of two because the counts differ.
        /// </summary>
        public bool Merge(Service update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            bool changed = false;

            // Merge settings
            if (this.Settings.Merge(update.Settings))
                changed = true;

            // Merge sub services
            if (this.SubServices.Merge(update.SubServices))
                changed = true;

            // Merge payment types
            if (this.Merge(this.SupportedPaymentTypes, update.SupportedPaymentTypes))
                changed = true;

            // Merge proofs
            if (this.Merge(this.Proofs, update.Proofs))
                changed = true;

            // Don't merge non-incremental details unless provided
            if (update.Detailed)
            {
                // Reached only for a Detailed update, so a summary update that lacks these
                // collections cannot empty them locally.
                if (this.Contacts.Merge(update.Contacts))
                    changed = true;
                if (this.EmptyBills.Merge(update.EmptyBills))
                    changed = true;
                if (this.PaidBills.Merge(update.PaidBills))
                    changed = true;
                if (this.UnpaidBills.Merge(update.UnpaidBills))
                    changed = true;
                if (this.Payments.Merge(update.Payments))
                    changed = true;
                if (this.Balances.Merge(update.Balances))
                    changed = true;
                if (this.Documents.Merge(update.Documents))
                    changed = true;
            }

            // Batch changes
            using (var tracker = this.GetTracker())
            {
                // Assign basic properties
                this.Id = update.Id;
                // Every scalar is overwritten from the update, including null strings and default
                // dates, so a field the update left unset replaces the local value. Only setters
                // whose value differs raise a notification.
                this.LogoId = update.LogoId;
                this.RecordId = update.RecordId;
                this.Type = update.Type;
                this.Number = update.Number;
                this.Name = update.Name;
                this.Nickname = update.Nickname;
                this.Username = update.Username;
                this.LastPaid = update.LastPaid;
                this.LastPaidAmount = update.LastPaidAmount;
                this.LastPaidFees = update.LastPaidFees;
                this.LastScheduled = update.LastScheduled;
                this.LastScheduledAmount = update.LastScheduledAmount;
                this.LastSynced = update.LastSynced;
                this.Status = update.Status;
                this.SyncStatus = update.SyncStatus;
                this.Updated = update.Updated;
                this.Categories = update.Categories;
                this.Notice = update.Notice;
                this.Category = update.Category;
                this.Deleted = update.Deleted;
                this.LastDocumentsSynced = update.LastDocumentsSynced;

                // Merge proof details
                this.Detailed = this.Detailed || update.Detailed;
                // The counters are taken only from a Detailed update, like the detail collections
                // above. Because the flag is combined with OR, a detailed instance stays detailed
                // after a later summary update.
                if (update.Detailed)
                {
                    this.ProofsValidCount = update.ProofsValidCount;
                    this.ProofsValidTotal = update.ProofsValidTotal;
                    this.ProofsAcceptedCount = update.ProofsAcceptedCount;
                }

                // Read inside the using block, after every assignment and before the tracker is
                // disposed. A ChangeCount above zero sets changed, and |= keeps a true already set
                // by the collection merges.
                changed |= (tracker.ChangeCount > 0);
            }

            return changed;
        }

        /// <summary>
        /// Reads the field rather than the SubServices property, so a service without sub-services
        /// returns null instead of creating an empty collection. Ids are matched with
        /// case-sensitive string equality, and with duplicate Ids the first in collection order
        /// wins.
        /// </summary>
        public SubService GetSubServiceById(string id)
        {
            if (subServices == null)
                return null;
            return subServices.Where(s => s.Id == id).FirstOrDefault();
        }

        private string GetContactUrl(ContactType type)
        {
            if (contacts != null)
                return contacts.Where(c => c.Type == type).Select(c => c.Value).FirstOrDefault();
            return null;
        }

        /// <summary>
        /// Compares the lists as sets: a size difference forces replacement; otherwise each side
        /// must contain every item of the other. Order is ignored, so [A, B] against [B, A] reports
        /// no change, and with equal sizes repeats are not counted, so [A, A, B] against [A, B, B]
        /// reports none either. On a difference the local list is cleared and refilled from the
        /// update in the update's order.
        /// </summary>
        private bool Merge(ObservableCollection<RecordPaymentType> collection1, ObservableCollection<RecordPaymentType> collection2)
        {
            var merge = (collection1.Count != collection2.Count);
            if (!merge)
            {
                foreach (var method in collection2)
                {
                    if (!collection1.Contains(method))
                    {
                        merge = true;
                        break;
                    }
                }
            }
            // The reverse check catches items present only locally. Example: local [A, B] and
            // update [A, A] pass the first check but fail here, because B is missing from the
            // update.
            if (!merge)
            {
                foreach (var method in collection1)
                {
                    if (!collection2.Contains(method))
                    {
                        merge = true;
                        break;
                    }
                }
            }

            if (merge)
            {
                collection1.Clear();
                collection1.AddRange(collection2);
            }

            return merge;
        }

        /// <summary>
        /// Proofs are compared position by position with Proof.Equals, so the same proofs in
        /// another order count as a change: [P1, P2] against [P2, P1] replaces the local list. Any
        /// difference replaces the whole list rather than single entries.
        /// </summary>
        private bool Merge(ObservableCollection<Proof> collection1, ObservableCollection<Proof> collection2)
        {
            var merge = (collection1.Count != collection2.Count);
            if (!merge)
            {
                // Runs only when the counts match, so indexing collection2 with the same i stays
                // in range.
                for (int i = 0, n = collection1.Count; i < n; i++)
                {
                    var remote = collection2[i];
                    var local = collection1[i];
                    if (!local.Equals(remote))
                    {
                        merge = true;
                        break;
                    }
                }
            }

            if (merge)
            {
                collection1.Clear();
                collection1.AddRange(collection2);
            }
            
            return merge;
        }
    }
}
