/*
 * Models one help article and how lists of them are ordered, compared and refreshed. HelpTopic is
 * a change-notifying model whose setters call OnPropertyChanged only on a real change. CompareTo
 * orders topics by Type, then by Category for common questions, then by Order, then by Subject,
 * while Equals treats topics as the same when their Ids match. Merge copies another topic's fields
 * inside a tracker scope but takes Content only from a detailed source, so a summary-only update
 * never wipes text already loaded, and Clone reuses Merge. HelpTopics holds topic id constants,
 * and its IsKnown switch says whether an id is one of its case labels.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// Equals reads only Id, while CompareTo never reads Id, so whether two topics are equal and
    /// where they sort are decided by different fields.
    /// </summary>
    public sealed class HelpTopic : Model, IComparable<HelpTopic>, IEquatable<HelpTopic>, IMergeable<HelpTopic>, ICloneable<HelpTopic>
    {
        #region Private Fields

        /// <summary>
        /// The identity key for Equals. Merge overwrites it from the source too, so merging from a
        /// topic with another Id changes this topic's identity.
        /// </summary>
        private string id;
        private HelpTopicType type;
        private string title;
        private string subject;
        private string summary;
        private string content;
        private string category;
        /// <summary>
        /// Held as a string, so CompareTo orders it as text: under culture-aware string comparison
        /// "10" sorts before "9", because '1' is compared with '9' first.
        /// </summary>
        private string order;
        /// <summary>
        /// DateTime != compares ticks and ignores Kind, so assigning a Utc value with the same
        /// ticks over a Local one raises nothing and keeps the old Kind; the same applies to
        /// Updated.
        /// </summary>
        private DateTime created;
        private DateTime updated;
        /// <summary>
        /// Marks that this instance holds full Content; Merge can turn it on but never turns it
        /// off.
        /// </summary>
        private bool detailed;
        private bool published;
        private string imageLink;
        private HelpTopicAudience audience;

        #endregion

        #region Constructors

        public HelpTopic()
        {
        }

        #endregion

        #region Public Properties

        public string Id
        {
            get { return id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        public HelpTopicType Type
        {
            get { return type; }
            set
            {
                if (this.type != value)
                {
                    this.type = value;
                    this.OnPropertyChanged("Type");
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        public string Subject
        {
            get { return subject; }
            set
            {
                if (this.subject != value)
                {
                    this.subject = value;
                    this.OnPropertyChanged("Subject");
                }
            }
        }

        public string Summary
        {
            get { return summary; }
            set
            {
                if (this.summary != value)
                {
                    this.summary = value;
                    this.OnPropertyChanged("Summary");
                }
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                if (this.content != value)
                {
                    this.content = value;
                    this.OnPropertyChanged("Content");
                }
            }
        }

        public string Category
        {
            get { return category; }
            set
            {
                if (this.category != value)
                {
                    this.category = value;
                    this.OnPropertyChanged("Category");
                }
            }
        }

        public string Order
        {
            get { return order; }
            set
            {
                if (this.order != value)
                {
                    this.order = value;
                    this.OnPropertyChanged("Order");
                }
            }
        }

        public DateTime Created
        {
            get { return created; }
            set
            {
                if (this.created != value)
                {
                    this.created = value;
                    this.OnPropertyChanged("Created");
                }
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (this.updated != value)
                {
                    this.updated = value;
                    this.OnPropertyChanged("Updated");
                }
            }
        }

        public bool Detailed
        {
            get { return detailed; }
            set
            {
                if (this.detailed != value)
                {
                    this.detailed = value;
                    this.OnPropertyChanged("Detailed");
                }
            }
        }

        public bool Published
        {
            get { return published; }
            set
            {
                if (this.published != value)
                {
                    this.published = value;
                    this.OnPropertyChanged("Published");
                }
            }
        }

        public HelpTopicAudience Audience
        {
            get { return audience; }
            set
            {
                if (this.audience != value)
                {
                    this.audience = value;
                    this.OnPropertyChanged("Audience");
                }
            }
        }

        public string ImageLink
        {
            get { return imageLink; }
            set
            {
                if (this.imageLink != value)
                {
                    this.imageLink = value;
                    this.OnPropertyChanged("ImageLink");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null other returns 1, so in an ascending sort this topic is placed after null.
        /// </summary>
        public int CompareTo(HelpTopic other)
        {
            if (other == null)
                return 1;

            // Type decides first, by the enum's own CompareTo.
            if (this.Type != other.Type)
                return this.Type.CompareTo(other.Type);

            // Category only matters inside CommonQuestions; other types go straight to Order.
            // Category is compared through this topic's string CompareTo, so it must be non-null
            // whenever two categories differ.
            if (this.Type == HelpTopicType.CommonQuestions && this.Category != other.Category)
                return this.Category.CompareTo(other.Category);

            // Example: two topics of the same type outside CommonQuestions, with Order values "2"
            // and "10", sort with "10" first because the values are compared as text. This topic's
            // Order must be non-null when the two Order values differ.
            if (this.Order != other.Order)
                return this.Order.CompareTo(other.Order);

            // Subject decides only when Type, Category (where used) and Order all tie, and it is
            // compared through the CompareToIgnoreArticle extension.
            return this.Subject.CompareToIgnoreArticle(other.Subject);
        }

        /// <summary>
        /// A null other returns false. Otherwise the result is the instance Equals on this topic's
        /// Id, so this.Id must be set, while a null other.Id simply gives false.
        /// </summary>
        public bool Equals(HelpTopic other)
        {
            if (other == null)
                return false;

            return this.Id.Equals(other.Id);
        }

        /// <summary>
        /// The blank instance is not detailed, so the clone's Detailed equals this topic's. Content
        /// is copied only if this topic is detailed; otherwise the clone's Content stays null even
        /// when this topic holds some.
        /// </summary>
        public HelpTopic Clone()
        {
            var newValue = new HelpTopic();
            newValue.Merge(this);
            return newValue;
        }

        /// <summary>
        /// A null update throws ArgumentNullException before any field changes.
        /// </summary>
        public bool Merge(HelpTopic update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            // Example: this topic is detailed with Content A, and update is not detailed but has a
            // new Summary. After the merge, Summary is replaced, Content stays A and Detailed
            // stays true.
            using (var tracker = this.GetTracker())
            {
                this.Id = update.Id;
                // Reads the title field directly; inside this class that gives the same value as
                // the Title getter.
                this.Title = update.title; 
                this.Type = update.Type;
                this.Subject = update.Subject;
                this.Created = update.Created;
                this.Updated = update.Updated;
                this.Summary = update.Summary;
                this.Category = update.Category;
                this.Published = update.Published;                
                this.Audience = update.Audience;
                this.Order = update.Order;
                this.ImageLink = update.ImageLink;

                // only merge content if the other has the detailed version
                if (update.Detailed)
                    this.Content = update.Content;

                // if we are already considered detailed (because we got updated), don't change. if not, use what the other one had
                this.Detailed = this.Detailed || update.Detailed;

                // True only when the tracker's ChangeCount is above zero after all assignments,
                // including the conditional Content and the Detailed update.
                return tracker.ChangeCount > 0;
            }
        }

        #endregion
    }

    /// <summary>
    /// The ids are compile-time string constants, which lets them serve as case labels in IsKnown's
    /// switch; callers compare them with topic ids as ordinary strings.
    /// </summary>
    public static class HelpTopics
    {
        public const string AccountTerms = "2c6c21d01722469fa7d50b6e3356cc5d";
        public const string AddAccount = "6257ca8f8c8d43b08016447bfaf9a510";
        public const string AddBankAccount = "df51fdd49dcf43dd9eb47a1a98fef485";
        public const string AddBillers = "1a4c26767803488abdd2297756231ab6";
        public const string AddCardAccount = "832bca14cf7f4e7f8f4bf5f585e7577d";
        public const string AddLocation = "2cfb96a5e81743a2b86dc1c6635d1e45";
        public const string AddPayday = "4e04217b500440e8b297286fe45814a3";
        public const string AddPhoneNumber = "80ef204f5b1a44439b7e39b71892cf0b";
        public const string AddReminder = "0a943b041b0a4554a172ca552cce56b5";
        public const string AddService = "85efb75291094b4c9898d7ac26dc3c04";
        public const string BillerIssue = "7a6e753e105042d1a7b3e276fc2f4dfd";
        public const string AvantOffer = "97ee3df412754fd0bf2bbaa1d7f54ce2";
        public const string AvantVariantOffer = "196da2d55950463098a671b299048fdd";
        public const string HowAccountLinkingWorks = "7bbb762915a842248b31f9013a5b161c";
        public const string HowPayingWorks = "7e852846ef514f61ae8a571c64a23ab3";
        public const string HowSyncingWorks = "5b1fa05f853a4154b06f676e101d0839";
        public const string IdentificationCodes = "50d7eaf8e46b498197dd1242d1836021";
        public const string LegalNotice = "0367ddbe0dcf4488832690c90e4c72dd";
        public const string JulyPromoOffer = "4bd513c3216f4c5b8b76a3fb44b4aa16";
        public const string PaymentStatus = "5cb8039234334b5ab61a11cc46ab8d82";
        public const string PayReminderBill = "84ff1ac5db3e4070a415ef9860ad7cf7";
        public const string PayServiceBill = "6ff9e7b4a2dc4fd88791278a0c92eeec";
        public const string PrivacyPolicy = "715bb6f9f39a4c3589e89022926f489a";
        public const string SecurityOverview = "e4120759448048a5ad2bf2f580f2a586";
        public const string ServiceTerms = "ab753e6f7bb945b59f783cc99a9d46f4";
        public const string SigningIn = "81fb995a8a14471a8384cb49bb68d356";
        public const string SmallBillerFee = "941149e0fe7f4d758e8c64f206822957";
        public const string TermsOfService = "b3a70c63979047da8e8ab0632545ee1d";
        public const string VerifyPhoneNumber = "20eafb048c72413da0b2d402d9528f9f";
        public const string VirtualCardUsed = "aef8ebb8b7a64efba2b8ddb8b04e73c8";
        public const string VirtualBankUsed = "f3ba20764c0f4d9b82634d560fcc82c4";
        public const string WelcomeMessage = "b197b33c21f74ebaa5785f4c42ef79a1";
        public const string ReceiptFollowUpOutage = "7be2c6caacd04bd793df8e5dabede152";
        public const string ExclusivePaymentOptionsTerms = "02e72ed0f16c430c95c46a82fe7bcbce";
        public const string CardPayments = "7496c48f79b54bbcb54abdfea612311e";
        public const string ReceiptNotificationOutage = "0b83cc99f63d4cdeabc4af2d4a854bde";
        public const string ReceiptNotificationComplianceDeclinedLimits = "8e326fabff1b4e589674f5405519c736";
        public const string BankAutomaticPayment = "2a3b2b9e00704ee9b90d5c2d616ae1b4";
        public const string TipsPayAnytime = "1dbe105df51c4548a08700482fdf0eff";
        public const string TipsCardPayments = "6e4efed74c614376a6672126817aab76";
        public const string PaidPaymentPending = "ad156267353d43bf885797a187de043b";
        public const string LinkingBills = "050662a127af4d789404883ab017354a";
        public const string PayBillScheduleRestricted = "707502c794b64ed5b99358b0afc2fd03";
        public const string PayBillScheduleRestrictedPayAnytime = "779f6d6f07194fd18145fe32cf7c9193";
        public const string PayBillAmountRestricted = "406428c2a2d442ad9b3ca59e7b431ada";
        public const string PayBillAmountRestrictedPayAnytime = "4b120565269f4312919082a02a4c26cb";
        public const string CouponsAccountPickerWhatsThis = "010363031887465bb896fd16c82a8e16";
        public const string CouponPaymentTerms = "a51ab7e3e5ce449ea640c01ad44430c8";
        public const string VirtualBankCouponUsed = "5a2d918ea23d40139c48eca81cb2d5db";
        public const string VirtualCardCouponUsed = "c4a276fdeda24b1a9eb90953a6bc2b31";
        public const string ReceiptFollowUpComplianceFailure = "32c3895fde9647989ac546d70c2ba5f5";
        public const string ReceiptFollowUpPaymentOnHold = "607d354bb7a34856bfb3d21778f86c4c";
        public const string InterstitialHelp = "122c44ead19d4612990e923c0964cd1a";
        public const string InterstitialBillersHelp = "befa77bf985b40d8860e857144d5925f";
        public const string InterstitialPayBillOrPayMonthly = "8c1518c9ad31453cae65435cc6ed61de";
        public const string InterstitialNetflix = "56b7f8a9a4374c89b3809ef54d1a61aa";
        public const string InterstitialTimeline = "bd453fa56ab146e48f547815dba20884";
        public const string NotificationTest = "ae39f5dad89f4bfa8c80c05f97ecf3e7";
        public const string Tipping = "f36dfafce9c4479495b57c252ece77a0";
        public const string TippingFeedingAmerica = "ead8ed0bd0904c1bb7494a1ddc2247ee";
        public const string TippingAnimalHumaneSociety = "22b16a3850be487183e8895d709066de";
        public const string ReceiptFollowUpLockedIdentificationCodeRequired = "50ba45576987455fa47605ccbfb94452";
        public const string AutoPay = "06b86150d6514f4b8b5ddbfc1f6a43db";
        public const string ShowAsPaidAutoPay = "6a713c8f4d0448ce8f6b79a9f2bcbf58";
        
        /// <summary>
        /// Returns true only when topicId matches one of the case labels exactly. A switch on
        /// string compares ordinally, so an id with other letter case or extra spaces returns
        /// false, and a null id goes to default and returns false.
        /// </summary>
        public static bool IsKnown(string topicId)
        {
            // A constant declared above is reported as known only if it is also listed as a case
            // in this switch.
            switch (topicId)
            {
                case AccountTerms:
                case AddBankAccount:
                case AddBillers:
                case AddCardAccount:
                case AddLocation:
                case AddPayday:
                case AddPhoneNumber:
                case AddReminder:
                case AddService:
                case AvantOffer:
                case AvantVariantOffer:
                case BillerIssue:
                case HowAccountLinkingWorks:
                case HowPayingWorks:
                case HowSyncingWorks:
                case IdentificationCodes:
                case LegalNotice:
                case JulyPromoOffer:
                case PaymentStatus:
                case PayReminderBill:
                case PayServiceBill:
                case PrivacyPolicy:
                case SecurityOverview:
                case ServiceTerms:
                case SigningIn:
                case SmallBillerFee:
                case TermsOfService:
                case VerifyPhoneNumber:
                case VirtualCardUsed:
                case VirtualBankUsed:
                case WelcomeMessage:
                case ReceiptFollowUpOutage:
                case ReceiptNotificationOutage:
                case ReceiptNotificationComplianceDeclinedLimits:
                case ExclusivePaymentOptionsTerms:
                case CardPayments:
                case BankAutomaticPayment:
                case TipsPayAnytime:
                case TipsCardPayments:
                case PaidPaymentPending:
                case LinkingBills:
                case PayBillScheduleRestricted:
                case PayBillScheduleRestrictedPayAnytime:
                case PayBillAmountRestricted:
                case PayBillAmountRestrictedPayAnytime:
                case CouponsAccountPickerWhatsThis:
                case CouponPaymentTerms:
                case VirtualCardCouponUsed:
                case VirtualBankCouponUsed:
                case ReceiptFollowUpComplianceFailure:
                case ReceiptFollowUpPaymentOnHold:
                case ReceiptFollowUpLockedIdentificationCodeRequired:
                case InterstitialHelp:
                case InterstitialBillersHelp:
                case InterstitialPayBillOrPayMonthly:
                case InterstitialNetflix:
                case InterstitialTimeline:
                case NotificationTest:
                case Tipping:
                case TippingFeedingAmerica:
                case TippingAnimalHumaneSociety:
                case AutoPay:
                case ShowAsPaidAutoPay:
                    // Every listed id falls through to this single return.
                    return true;
                default:
                    return false;
            }
        }
    }
}
