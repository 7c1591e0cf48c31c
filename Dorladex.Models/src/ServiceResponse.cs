/*
 * Defines the reply object returned by service calls. The class holds no logic: every member is an
 * auto-property that starts as null or false. Apart from the diagnostic strings and a few bool
 * flags, each property is either a single object (Settings, Update, Session, SupportTree) or an
 * array of model objects grouped by kind. Which of the X, XAdded, XRemoved and XUpdated arrays
 * exist differs from kind to kind, so code that applies a response has to check each part for null
 * on its own.
 */
namespace Dorladex.Models
{
    /// <summary>
    /// The reply to every service call. Beside Error it carries the changes the client applies to
    /// its cache: a full list X replaces what is cached, XAdded and XUpdated add or merge by Id,
    /// XRemoved removes. A part the server left out stays null and is not applied.
    /// </summary>
    public class ServiceResponse : IResponse
    {
        public ServiceError Error { get; set; }
        public string ServiceLogs { get; set; }
        public string ServiceLogsName { get; set; }
        public string ServiceTraceId { get; set; }

        /// <summary>
        /// Settings arrives as a whole object. Settings.Merge throws ArgumentNullException on null,
        /// so a null here has to be skipped rather than passed to Merge.
        /// </summary>
        public Settings Settings { get; set; }
        public Update Update { get; set; }
        public Session Session { get; set; }
        public SupportTree SupportTree { get; set; }

        public Notification[] Notifications { get; set; }
        public Notification[] NotificationsAdded { get; set; }
        public Notification[] NotificationsRemoved { get; set; }
        public Notification[] NotificationsUpdated { get; set; }

        public Message[] Messages { get; set; }
        public Message[] MessagesAdded { get; set; }
        public Message[] MessagesRemoved { get; set; }
        public Message[] MessagesUpdated { get; set; }

        public Article[] Articles { get; set; }
        public Article[] ArticlesAdded { get; set; }
        public Article[] ArticlesRemoved { get; set; }
        public Article[] ArticlesUpdated { get; set; }

        public Biller[] Billers { get; set; }
        public Biller[] BillersAdded { get; set; }
        public Biller[] BillersRemoved { get; set; }
        public Biller[] BillersUpdated { get; set; }

        public Service[] Services { get; set; }
        public Service[] ServicesAdded { get; set; }
        public Service[] ServicesRemoved { get; set; }
        public Service[] ServicesUpdated { get; set; }

        public Account[] Accounts { get; set; }
        public Account[] AccountsAdded { get; set; }
        public Account[] AccountsRemoved { get; set; }
        public Account[] AccountsUpdated { get; set; }

        public Device[] Devices { get; set; }
        public Device[] DevicesAdded { get; set; }
        public Device[] DevicesRemoved { get; set; }
        public Device[] DevicesUpdated { get; set; }

        public Payday[] Paydays { get; set; }
        public Payday[] PaydaysAdded { get; set; }
        public Payday[] PaydaysRemoved { get; set; }
        public Payday[] PaydaysUpdated { get; set; }

        /// <summary>
        /// Logos, large logos and agent images come only as updated lists, with no full list or
        /// removal array, so a response can add or change these images but cannot drop one.
        /// </summary>
        public Logo[] LogosUpdated { get; set; }
        public Logo[] LargeLogosUpdated { get; set; }
        public AgentImage[] AgentImagesUpdated { get; set; }

        /// <summary>
        /// Records do not follow the four-array pattern. Categories come only as a full list, while
        /// RecordsUpdated and ServiceRecords are separate arrays with no Added or Removed partners.
        /// </summary>
        public RecordCategory[] RecordCategories { get; set; }
        public Record[] RecordsUpdated { get; set; }
        public Record[] ServiceRecords { get; set; }
        public SuggestedRecord[] SuggestedRecords { get; set; }

        /// <summary>
        /// Both kinds of shard range are sent only as full lists, so each one present replaces the
        /// cached ranges rather than patching them.
        /// </summary>
        public ShardRange[] ShardRanges { get; set; }
        public BalanceShardRange[] BalanceShardRanges { get; set; }

        public HelpTopic[] HelpTopics { get; set; }
        public HelpTopic[] HelpTopicsAdded { get; set; }
        public HelpTopic[] HelpTopicsRemoved { get; set; }
        public HelpTopic[] HelpTopicsUpdated { get; set; }

        public SupportCase[] SupportCases { get; set; }
        public SupportCase[] SupportCasesAdded { get; set; }
        public SupportCase[] SupportCasesRemoved { get; set; }
        public SupportCase[] SupportCasesUpdated { get; set; }

        public BillReceipt[] Receipts { get; set; }
        public BillReceipt[] ReceiptsAdded { get; set; }
        public BillReceipt[] ReceiptsRemoved { get; set; }
        public BillReceipt[] ReceiptsUpdated { get; set; }

        /// <summary>
        /// Biller issues have only a full list and an updated list, with no added or removed
        /// arrays.
        /// </summary>
        public BillerIssue[] BillerIssues { get; set; }
        public BillerIssue[] BillerIssuesUpdated { get; set; }

        public Coupon[] Coupons { get; set; }
        public Coupon[] CouponsAdded { get; set; }
        public Coupon[] CouponsRemoved { get; set; }
        public Coupon[] CouponsUpdated { get; set; }

        /// <summary>
        /// Reminders can only be updated or removed, and invites have no removed array. Code
        /// applying these kinds must handle only the arrays that exist rather than assume all four.
        /// </summary>
        public Reminder[] RemindersRemoved { get; set; }
        public Reminder[] RemindersUpdated { get; set; }

        public Invite[] Invites { get; set; }
        public Invite[] InvitesAdded { get; set; }
        public Invite[] InvitesUpdated { get; set; }

        /// <summary>
        /// Payment options arrive only as additions, in the same BillPaymentOptions type that
        /// ServicePayable takes in its constructor.
        /// </summary>
        public BillPaymentOptions[] BillPaymentOptionsAdded { get; set; }

        /// <summary>
        /// An absolute URL, fetched without the bearer token (statements).
        /// </summary>
        public string ResourceUrl { get; set; }

        /// <summary>
        /// These flags reset refresh times instead of carrying data: the cached shards, balance
        /// shards or the whole cache are fetched again.
        /// </summary>
        public bool ShardsInvalidated { get; set; }
        public bool BalanceShardsInvalidated { get; set; }
        public bool CacheInvalidated { get; set; }

        /// <summary>
        /// Like the invalidation flags, this defaults to false, so a response that never sets it
        /// does not ask for logs.
        /// </summary>
        public bool LogsRequested { get; set; }
    }
}
