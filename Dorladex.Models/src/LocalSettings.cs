/*
 * Holds per-device application state as one observable model: refresh timestamps for whole
 * collections and for single items, PIN and biometric settings, dismissed notices, disabled
 * protips, view counters, sort orders and split-test flags. Every scalar property follows one
 * pattern, in which the setter stores the value and raises OnPropertyChanged only when the new
 * value differs from the current one. Fourteen dictionaries map an item key to the time that item
 * was last refreshed. The Update...LastRefreshed methods fill these dictionaries from item
 * collections through one generic helper, and ResetCache empties them along with the
 * collection-wide stamps. Merge copies every value from another instance into this one and reports
 * whether anything differed. Clone builds a fresh instance and merges the source into it.
 */
using System;
using System.Collections.Generic;
using Dorladex.Models.Core;

namespace Dorladex.Models {
  /// <summary>
  /// OnPropertyChanged and GetTracker are called here without being defined, so they come from the
  /// Model base class. Merge and Clone below meet the two interfaces.
  /// </summary>
  public class LocalSettings : Model, IMergeable<LocalSettings>, ICloneable<LocalSettings> {

    /// <summary>
    /// Creates all fourteen per-item dictionaries up front, so every ...LastRefreshed dictionary
    /// property is non-null from construction on. Because of this, callers, ResetCache and the
    /// Merge helper use the dictionaries without null checks. The DateTime fields keep their
    /// default of DateTime.MinValue, which is the same value ResetCache writes back, so a new
    /// instance starts in the reset state.
    /// </summary>
    public LocalSettings() {
      billerLastRefreshed = new Dictionary<string, DateTime>();
      serviceLastRefreshed = new Dictionary<string, DateTime>();
      accountLastRefreshed = new Dictionary<string, DateTime>();
      reminderLastRefreshed = new Dictionary<string, DateTime>();
      articleLastRefreshed = new Dictionary<string, DateTime>();
      helpTopicLastRefreshed = new Dictionary<string, DateTime>();
      paydayLastRefreshed = new Dictionary<string, DateTime>();
      billShardRangeLastRefreshed = new Dictionary<string, DateTime>();
      balanceShardRangeLastRefreshed = new Dictionary<string, DateTime>();
      recordCategoryLastRefreshed = new Dictionary<string, DateTime>();
      supportCaseLastRefreshed = new Dictionary<string, DateTime>();
      billerIssueLastRefreshed = new Dictionary<string, DateTime>();
      receiptLastRefreshed = new Dictionary<string, DateTime>();
      couponLastRefreshed = new Dictionary<string, DateTime>();
    }

    /// <summary>
    /// Per-item refresh times keyed by receipt id. Like the other thirteen dictionaries it is
    /// readonly and has no property setter, so the instance is never swapped. Callers edit its
    /// entries in place, and Merge copies entries across rather than replacing the reference.
    /// </summary>
    readonly Dictionary<string, DateTime> receiptLastRefreshed;

    /// <summary>
    /// Returns the live dictionary itself. Entries added or removed through it change this object
    /// directly and raise no property-change notification.
    /// </summary>
    public Dictionary<string, DateTime> ReceiptLastRefreshed {
      get { return receiptLastRefreshed; }
    }

    /// <summary>
    /// Keyed by biller id, as UpdateBillerLastRefreshed fills it.
    /// </summary>
    readonly Dictionary<string, DateTime> billerLastRefreshed;

    public Dictionary<string, DateTime> BillerLastRefreshed {
      get { return billerLastRefreshed; }
    }

    /// <summary>
    /// Keyed by service id, as UpdateServiceLastRefreshed fills it.
    /// </summary>
    readonly Dictionary<string, DateTime> serviceLastRefreshed;

    public Dictionary<string, DateTime> ServiceLastRefreshed {
      get { return serviceLastRefreshed; }
    }

    /// <summary>
    /// Keyed by account id, as UpdateAccountLastRefreshed fills it.
    /// </summary>
    readonly Dictionary<string, DateTime> accountLastRefreshed;

    public Dictionary<string, DateTime> AccountLastRefreshed {
      get { return accountLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> reminderLastRefreshed;

    public Dictionary<string, DateTime> ReminderLastRefreshed {
      get { return reminderLastRefreshed; }
    }

    readonly Dictionary<string,DateTime> articleLastRefreshed;

    public Dictionary<string, DateTime> ArticleLastRefreshed {
      get { return articleLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> helpTopicLastRefreshed;

    public Dictionary<string, DateTime> HelpTopicLastRefreshed {
      get { return helpTopicLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> paydayLastRefreshed;

    public Dictionary<string, DateTime> PaydayLastRefreshed {
      get { return paydayLastRefreshed; }
    }

    /// <summary>
    /// Keyed by the string that ShardRange.GetId builds from a year and month, not by an item id.
    /// </summary>
    readonly Dictionary<string, DateTime> billShardRangeLastRefreshed;

    public Dictionary<string, DateTime> BillShardRangeLastRefreshed {
      get { return billShardRangeLastRefreshed; }
    }

    /// <summary>
    /// Keyed by the string that BalanceShardRange.GetId builds from a range type.
    /// </summary>
    readonly Dictionary<string, DateTime> balanceShardRangeLastRefreshed;

    public Dictionary<string, DateTime> BalanceShardRangeLastRefreshed {
      get { return balanceShardRangeLastRefreshed; }
    }

    /// <summary>
    /// Keyed by the string that RecordCategory.GetId builds from a category.
    /// </summary>
    readonly Dictionary<string, DateTime> recordCategoryLastRefreshed;

    public Dictionary<string, DateTime> RecordCategoryLastRefreshed {
      get { return recordCategoryLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> supportCaseLastRefreshed;

    public Dictionary<string, DateTime> SupportCaseLastRefreshed {
      get { return supportCaseLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> billerIssueLastRefreshed;

    public Dictionary<string, DateTime> BillerIssueLastRefreshed {
      get { return billerIssueLastRefreshed; }
    }

    readonly Dictionary<string, DateTime> couponLastRefreshed;

    public Dictionary<string, DateTime> CouponLastRefreshed {
      get { return couponLastRefreshed; }
    }

    /// <summary>
    /// The scalar settings start here. The per-item dictionaries above are changed by mutation,
    /// while the fields from here on change only through their property setters.
    /// </summary>
    bool passwordResetInitiated;

    /// <summary>
    /// The setter compares before assigning, so writing the current value again raises no
    /// notification. Merge depends on this, because it assigns every property even when nothing
    /// differs.
    /// </summary>
    public bool PasswordResetInitiated {
      get { return passwordResetInitiated; }
      set {
        if (passwordResetInitiated != value) {
          passwordResetInitiated = value;
          OnPropertyChanged("PasswordResetInitiated");
        }
      }
    }

    string passwordResetUsername;

    /// <summary>
    /// String != compares contents, so assigning an equal string with different identity is a
    /// no-op. Null and the empty string count as different values and do notify.
    /// </summary>
    public string PasswordResetUsername {
      get { return passwordResetUsername; }
      set {
        if (passwordResetUsername != value) {
          passwordResetUsername = value;
          OnPropertyChanged("PasswordResetUsername");
        }
      }
    }

    /// <summary>
    /// Collection-wide stamp. DateTime.MinValue is both the default and the value ResetCache writes
    /// here.
    /// </summary>
    DateTime sessionLastRefreshed;

    public DateTime SessionLastRefreshed {
      get { return sessionLastRefreshed; }
      set {
        if (sessionLastRefreshed != value) {
          sessionLastRefreshed = value;
          OnPropertyChanged("SessionLastRefreshed");
        }
      }
    }

    DateTime settingsLastRefreshed;

    public DateTime SettingsLastRefreshed {
      get { return settingsLastRefreshed; }
      set {
        if (settingsLastRefreshed != value) {
          settingsLastRefreshed = value;
          OnPropertyChanged("SettingsLastRefreshed");
        }
      }
    }

    DateTime messagesLastRefreshed;

    public DateTime MessagesLastRefreshed {
      get { return messagesLastRefreshed; }
      set {
        if (messagesLastRefreshed != value) {
          messagesLastRefreshed = value;
          OnPropertyChanged("MessagesLastRefreshed");
        }
      }
    }

    /// <summary>
    /// The plural name holds one timestamp for the whole article collection. It is separate from
    /// ArticleLastRefreshed, the singular per-article dictionary, and both are cleared together by
    /// ResetCache.
    /// </summary>
    DateTime articlesLastRefreshed;

    public DateTime ArticlesLastRefreshed {
      get { return articlesLastRefreshed; }
      set {
        if (articlesLastRefreshed != value) {
          articlesLastRefreshed = value;
          OnPropertyChanged("ArticlesLastRefreshed");
        }
      }
    }

    DateTime notificationsLastRefreshed;

    public DateTime NotificationsLastRefreshed {
      get { return notificationsLastRefreshed; }
      set {
        if (notificationsLastRefreshed != value) {
          notificationsLastRefreshed = value;
          OnPropertyChanged("NotificationsLastRefreshed");
        }
      }
    }

    DateTime helpTopicsLastRefreshed;

    public DateTime HelpTopicsLastRefreshed {
      get { return helpTopicsLastRefreshed; }
      set {
        if (helpTopicsLastRefreshed != value) {
          helpTopicsLastRefreshed = value;
          OnPropertyChanged("HelpTopicsLastRefreshed");
        }
      }
    }

    DateTime billersLastRefreshed;

    public DateTime BillersLastRefreshed {
      get { return billersLastRefreshed; }
      set {
        if (billersLastRefreshed != value) {
          billersLastRefreshed = value;
          OnPropertyChanged("BillersLastRefreshed");
        }
      }
    }

    DateTime servicesLastRefreshed;

    public DateTime ServicesLastRefreshed {
      get { return servicesLastRefreshed; }
      set {
        if (servicesLastRefreshed != value) {
          servicesLastRefreshed = value;
          OnPropertyChanged("ServicesLastRefreshed");
        }
      }
    }

    DateTime accountsLastRefreshed;

    public DateTime AccountsLastRefreshed {
      get { return accountsLastRefreshed; }
      set {
        if (accountsLastRefreshed != value) {
          accountsLastRefreshed = value;
          OnPropertyChanged("AccountsLastRefreshed");
        }
      }
    }

    DateTime remindersLastRefreshed;

    public DateTime RemindersLastRefreshed {
      get { return remindersLastRefreshed; }
      set {
        if (remindersLastRefreshed != value) {
          remindersLastRefreshed = value;
          OnPropertyChanged("RemindersLastRefreshed");
        }
      }
    }

    /// <summary>
    /// Devices have a collection stamp but no per-item dictionary, unlike billers or receipts.
    /// </summary>
    DateTime devicesLastRefreshed;

    public DateTime DevicesLastRefreshed {
      get { return devicesLastRefreshed; }
      set {
        if (devicesLastRefreshed != value) {
          devicesLastRefreshed = value;
          OnPropertyChanged("DevicesLastRefreshed");
        }
      }
    }

    /// <summary>
    /// Collection-wide counterpart of the ReceiptLastRefreshed dictionary.
    /// </summary>
    DateTime receiptsLastRefreshed;

    public DateTime ReceiptsLastRefreshed {
      get { return receiptsLastRefreshed; }
      set {
        if (receiptsLastRefreshed != value) {
          receiptsLastRefreshed = value;
          OnPropertyChanged("ReceiptsLastRefreshed");
        }
      }
    }

    DateTime couponsLastRefreshed;

    public DateTime CouponsLastRefreshed {
      get { return couponsLastRefreshed; }
      set {
        if (couponsLastRefreshed != value) {
          couponsLastRefreshed = value;
          OnPropertyChanged("CouponsLastRefreshed");
        }
      }
    }

    /// <summary>
    /// Nullable, so it starts as null rather than DateTime.MinValue. The lifted != operator treats
    /// two nulls as equal and null against any date as different, so moving between null and a date
    /// always notifies.
    /// </summary>
    DateTime? checklistDismissed;

    public DateTime? ChecklistDismissed {
      get { return checklistDismissed; }
      set {
        if (checklistDismissed != value) {
          checklistDismissed = value;
          OnPropertyChanged("ChecklistDismissed");
        }
      }
    }

    /// <summary>
    /// The notice-dismissal dates are not refresh stamps, so ResetCache leaves them as they are.
    /// Merge still copies them.
    /// </summary>
    DateTime registerNoticeLastDismissed;

    public DateTime RegisterNoticeLastDismissed {
      get { return registerNoticeLastDismissed; }
      set {
        if (registerNoticeLastDismissed != value) {
          registerNoticeLastDismissed = value;
          OnPropertyChanged("RegisterNoticeLastDismissed");
        }
      }
    }

    DateTime verifyNoticeLastDismissed;

    public DateTime VerifyNoticeLastDismissed {
      get { return verifyNoticeLastDismissed; }
      set {
        if (verifyNoticeLastDismissed != value) {
          verifyNoticeLastDismissed = value;
          OnPropertyChanged("VerifyNoticeLastDismissed");
        }
      }
    }

    DateTime billersNoticeLastDismissed;

    public DateTime BillersNoticeLastDismissed {
      get { return billersNoticeLastDismissed; }
      set {
        if (billersNoticeLastDismissed != value) {
          billersNoticeLastDismissed = value;
          OnPropertyChanged("BillersNoticeLastDismissed");
        }
      }
    }

    DateTime mediumNoticeLastDismissed;

    public DateTime MediumNoticeLastDismissed {
      get { return mediumNoticeLastDismissed; }
      set {
        if (mediumNoticeLastDismissed != value) {
          mediumNoticeLastDismissed = value;
          OnPropertyChanged("MediumNoticeLastDismissed");
        }
      }
    }

    DateTime lowNoticeLastDismissed;

    public DateTime LowNoticeLastDismissed {
      get { return lowNoticeLastDismissed; }
      set {
        if (lowNoticeLastDismissed != value) {
          lowNoticeLastDismissed = value;
          OnPropertyChanged("LowNoticeLastDismissed");
        }
      }
    }

    /// <summary>
    /// Integration and IntegrationHost are plain stored values. Nothing in this class reads one to
    /// decide the other.
    /// </summary>
    bool integration;

    public bool Integration {
      get { return integration; }
      set {
        if (integration != value) {
          integration = value;
          OnPropertyChanged("Integration");
        }
      }
    }

    string integrationHost;

    public string IntegrationHost {
      get { return integrationHost; }
      set {
        if (integrationHost != value) {
          integrationHost = value;
          OnPropertyChanged("IntegrationHost");
        }
      }
    }

    DateTime paydaysLastRefreshed;

    public DateTime PaydaysLastRefreshed {
      get { return paydaysLastRefreshed; }
      set {
        if (paydaysLastRefreshed != value) {
          paydaysLastRefreshed = value;
          OnPropertyChanged("PaydaysLastRefreshed");
        }
      }
    }

    DateTime invitesLastRefreshed;

    public DateTime InvitesLastRefreshed {
      get { return invitesLastRefreshed; }
      set {
        if (invitesLastRefreshed != value) {
          invitesLastRefreshed = value;
          OnPropertyChanged("InvitesLastRefreshed");
        }
      }
    }

    DateTime recordsLastRefreshed;

    public DateTime RecordsLastRefreshed {
      get { return recordsLastRefreshed; }
      set {
        if (recordsLastRefreshed != value) {
          recordsLastRefreshed = value;
          OnPropertyChanged("RecordsLastRefreshed");
        }
      }
    }

    DateTime suggestedRecordsLastRefreshed;

    public DateTime SuggestedRecordsLastRefreshed {
      get { return suggestedRecordsLastRefreshed; }
      set {
        if (suggestedRecordsLastRefreshed != value) {
          suggestedRecordsLastRefreshed = value;
          OnPropertyChanged("SuggestedRecordsLastRefreshed");
        }
      }
    }

    /// <summary>
    /// Copied by Merge but not written by ResetCache, so it survives a cache reset.
    /// </summary>
    DateTime versionLastChecked;

    public DateTime VersionLastChecked {
      get { return versionLastChecked; }
      set {
        if (versionLastChecked != value) {
          versionLastChecked = value;
          OnPropertyChanged("VersionLastChecked");
        }
      }
    }

    DateTime supportTreeLastRefreshed;

    public DateTime SupportTreeLastRefreshed {
      get { return supportTreeLastRefreshed; }
      set {
        if (supportTreeLastRefreshed != value) {
          supportTreeLastRefreshed = value;
          OnPropertyChanged("SupportTreeLastRefreshed");
        }
      }
    }


    DateTime supportCasesLastRefreshed;

    public DateTime SupportCasesLastRefreshed {
      get { return supportCasesLastRefreshed; }
      set {
        if (supportCasesLastRefreshed != value) {
          supportCasesLastRefreshed = value;
          OnPropertyChanged("SupportCasesLastRefreshed");
        }
      }
    }

    DateTime billerIssuesLastRefreshed;

    public DateTime BillerIssuesLastRefreshed {
      get { return billerIssuesLastRefreshed; }
      set {
        if (billerIssuesLastRefreshed != value) {
          billerIssuesLastRefreshed = value;
          OnPropertyChanged("BillerIssuesLastRefreshed");
        }
      }
    }

    /// <summary>
    /// Copied by Merge. It is not among the stamps ResetCache sets back to DateTime.MinValue.
    /// </summary>
    DateTime homeScreenLastRefreshed;

    public DateTime HomeScreenLastRefreshed {
      get { return homeScreenLastRefreshed; }
      set {
        if (homeScreenLastRefreshed != value) {
          homeScreenLastRefreshed = value;
          OnPropertyChanged("HomeScreenLastRefreshed");
        }
      }
    }



    /// <summary>
    /// The protip flags all default to false. Each one is set only through its own setter or
    /// through Merge, and neither Reset nor ResetCache touches them.
    /// </summary>
    bool pinToStartProtipDisabled;

    public bool PinToStartProtipDisabled {
      get { return pinToStartProtipDisabled; }
      set {
        if (pinToStartProtipDisabled != value) {
          pinToStartProtipDisabled = value;
          OnPropertyChanged("PinToStartProtipDisabled");
        }
      }
    }

    bool enableNotificationsProtipDisabled;

    public bool EnableNotificationsProtipDisabled {
      get { return enableNotificationsProtipDisabled; }
      set {
        if (enableNotificationsProtipDisabled != value) {
          enableNotificationsProtipDisabled = value;
          OnPropertyChanged("EnableNotificationsProtipDisabled");
        }
      }
    }

    bool reviewAppProtipDisabled;

    public bool ReviewAppProtipDisabled {
      get { return reviewAppProtipDisabled; }
      set {
        if (reviewAppProtipDisabled != value) {
          reviewAppProtipDisabled = value;
          OnPropertyChanged("ReviewAppProtipDisabled");
        }
      }
    }

    bool addAutopayServicesProtipDisabled;

    public bool AddAutopayServicesProtipDisabled {
      get { return addAutopayServicesProtipDisabled; }
      set {
        if (addAutopayServicesProtipDisabled != value) {
          addAutopayServicesProtipDisabled = value;
          OnPropertyChanged("AddAutopayServicesProtipDisabled");
        }
      }
    }

    bool inviteProtipDisabled;

    public bool InviteProtipDisabled {
      get { return inviteProtipDisabled; }
      set {
        if (inviteProtipDisabled != value) {
          inviteProtipDisabled = value;
          OnPropertyChanged("InviteProtipDisabled");
        }
      }
    }

    bool facebookProtipDisabled;

    public bool FacebookProtipDisabled {
      get { return facebookProtipDisabled; }
      set {
        if (facebookProtipDisabled != value) {
          facebookProtipDisabled = value;
          OnPropertyChanged("FacebookProtipDisabled");
        }
      }
    }

    bool twitterProtipDisabled;

    public bool TwitterProtipDisabled {
      get { return twitterProtipDisabled; }
      set {
        if (twitterProtipDisabled != value) {
          twitterProtipDisabled = value;
          OnPropertyChanged("TwitterProtipDisabled");
        }
      }
    }

    bool lockScreenProtipDisabled;

    public bool LockScreenProtipDisabled {
      get { return lockScreenProtipDisabled; }
      set {
        if (lockScreenProtipDisabled != value) {
          lockScreenProtipDisabled = value;
          OnPropertyChanged("LockScreenProtipDisabled");
        }
      }
    }

    bool crossSellProtipDisabled;

    public bool CrossSellProtipDisabled {
      get { return crossSellProtipDisabled; }
      set {
        if (crossSellProtipDisabled != value) {
          crossSellProtipDisabled = value;
          OnPropertyChanged("CrossSellProtipDisabled");
        }
      }
    }

    bool remindersProtipDisabled;

    public bool RemindersProtipDisabled {
      get { return remindersProtipDisabled; }
      set {
        if (remindersProtipDisabled != value) {
          remindersProtipDisabled = value;
          OnPropertyChanged("RemindersProtipDisabled");
        }
      }
    }

    /// <summary>
    /// The PIN is kept as a plain string. PinEnabled is derived from it.
    /// </summary>
    string pin;

    public string Pin {
      get { return pin; }
      set {
        // This setter raises a second notification for PinEnabled. PinEnabled has no backing field
        // or setter of its own, so without that notification anything observing it would keep
        // showing the old value after the PIN changes.
        if (pin != value) {
          pin = value;
          OnPropertyChanged("Pin");
          OnPropertyChanged("PinEnabled");
        }
      }
    }

    /// <summary>
    /// Stored as given, with no clamping. Merge copies it like any other integer.
    /// </summary>
    int pinFailureCount;

    public int PinFailureCount {
      get { return pinFailureCount; }
      set {
        if (pinFailureCount != value) {
          pinFailureCount = value;
          OnPropertyChanged("PinFailureCount");
        }
      }
    }

    /// <summary>
    /// True only for a non-empty PIN. For example, null gives false, "" gives false, and "1234"
    /// gives true.
    /// </summary>
    public bool PinEnabled {
      get { return !String.IsNullOrEmpty(pin); }
    }

    DateTime pinLastEntered;

    public DateTime PinLastEntered {
      get { return pinLastEntered; }
      set {
        if (pinLastEntered != value) {
          pinLastEntered = value;
          OnPropertyChanged("PinLastEntered");
        }
      }
    }

    PinTimeout pinTimeout;

    public PinTimeout PinTimeout {
      get { return pinTimeout; }
      set {
        if (pinTimeout != value) {
          pinTimeout = value;
          OnPropertyChanged("PinTimeout");
        }
      }
    }

    string supportMessage;

    public string SupportMessage {
      get { return supportMessage; }
      set {
        if (supportMessage != value)
        {
          supportMessage = value;
          OnPropertyChanged("SupportMessage");
        }
      }
    }

    bool biometricsEnabled;

    public bool BiometricsEnabled {
      get {
        return biometricsEnabled;
      }
      set {
        if (biometricsEnabled != value)
        {
          biometricsEnabled = value;
          OnPropertyChanged("BiometricsEnabled");
        }
      }
    }

    /// <summary>
    /// A plain counter with no bounds check. Merge overwrites it with the other instance's value;
    /// the two counts are not added.
    /// </summary>
    int launches;

    public int Launches {
      get { return launches; }
      set {
        if (launches != value) {
          launches = value;
          OnPropertyChanged("Launches");
        }
      }
    }

    string appVersion;

    public string AppVersion {
      get { return appVersion; }
      set {
        if (appVersion != value) {
          appVersion = value;
          OnPropertyChanged("AppVersion");
        }
      }
    }

    string updateVersionViewed;

    public string UpdateVersionViewed {
      get { return updateVersionViewed; }
      set {
        if (updateVersionViewed != value) {
          updateVersionViewed = value;
          OnPropertyChanged("UpdateVersionViewed");
        }
      }
    }

    bool chooseServiceHelpViewed;

    public bool ChooseServiceHelpViewed {
      get { return chooseServiceHelpViewed; }
      set {
        if (chooseServiceHelpViewed != value) {
          chooseServiceHelpViewed = value;
          OnPropertyChanged("ChooseServiceHelpViewed");
        }
      }
    }

    bool homeScreenNoticeDismissed;

    public bool HomeScreenNoticeDismissed {
      get { return homeScreenNoticeDismissed; }
      set {
        if (homeScreenNoticeDismissed != value) {
          homeScreenNoticeDismissed = value;
          OnPropertyChanged("HomeScreenNoticeDismissed");
        }
      }
    }

    string attributedUserId;

    public string AttributedUserId {
      get { return attributedUserId; }
      set {
        if (attributedUserId != value) {
          attributedUserId = value;
          OnPropertyChanged("AttributedUserId");
        }
      }
    }

    BalanceShardRangeType selectedBalancePivot;

    public BalanceShardRangeType SelectedBalancePivot {
      get { return selectedBalancePivot; }
      set {
        if (selectedBalancePivot != value) {
          selectedBalancePivot = value;
          OnPropertyChanged("SelectedBalancePivot");
        }
      }
    }

    SortOrder billersSortOrder;

    public SortOrder BillersSortOrder {
      get { return billersSortOrder; }
      set {
        if (billersSortOrder != value) {
          billersSortOrder = value;
          OnPropertyChanged("BillersSortOrder");
        }
      }
    }

    SortOrder accountsSortOrder;

    public SortOrder AccountsSortOrder {
      get { return accountsSortOrder; }
      set {
        if (accountsSortOrder != value) {
          accountsSortOrder = value;
          OnPropertyChanged("AccountsSortOrder");
        }
      }
    }

    /// <summary>
    /// Created on first read rather than in the constructor.
    /// </summary>
    MarketingNotification marketingFullNotification;

    /// <summary>
    /// The getter never returns null. If null is assigned, the next read creates a new empty
    /// MarketingNotification and stores it without raising a notification. Merge relies on this
    /// when it calls Merge on the getter's result for both sides.
    /// </summary>
    public MarketingNotification MarketingFullNotification {
      get {
        if (marketingFullNotification == null) {
          marketingFullNotification = new MarketingNotification();
        }
        return marketingFullNotification;
      }
      set {
        if (marketingFullNotification != value) {
          marketingFullNotification = value;
          OnPropertyChanged("MarketingFullNotification");
        }
      }
    }

    MarketingNotification marketingMiniNotification;

    public MarketingNotification MarketingMiniNotification {
      get {
        if (marketingMiniNotification == null) {
          marketingMiniNotification = new MarketingNotification();
        }
        return marketingMiniNotification;
      }
      set {
        if (marketingMiniNotification != value) {
          marketingMiniNotification = value;
          OnPropertyChanged("MarketingMiniNotification");
        }
      }
    }

    DateTime connectBillerHighlighted;

    public DateTime ConnectBillerHighlighted {
      get { return connectBillerHighlighted; }
      set {
        if(connectBillerHighlighted != value) {
          connectBillerHighlighted = value;
          OnPropertyChanged("ConnectBillerHighlighted");
        }
      }
    }

    bool firstBillHighlighted;

    public bool FirstBillHighlighted {
      get { return firstBillHighlighted; }
      set {
        if(firstBillHighlighted != value) {
          firstBillHighlighted = value;
          OnPropertyChanged("FirstBillHighlighted");
        }
      }
    }

    DateTime pastDueBillHighlighted;

    public DateTime PastDueBillHighlighted {
      get { return pastDueBillHighlighted; }
      set {
        if(pastDueBillHighlighted != value) {
          pastDueBillHighlighted = value;
          OnPropertyChanged("PastDueBillHighlighted");
        }
      }
    }

    bool biometricsNoticeDismissed;

    public bool BiometricsNoticeDismissed {
      get { return biometricsNoticeDismissed; }
      set {
        if(biometricsNoticeDismissed != value) {
          biometricsNoticeDismissed = value;
          OnPropertyChanged("BiometricsNoticeDismissed");
        }
      }
    }

    /// <summary>
    /// Nullable like ChecklistDismissed: null and a date compare as different, and two nulls
    /// compare as equal.
    /// </summary>
    DateTime? lastCrashOccured;
    public DateTime? LastCrashOccured {
      get { return lastCrashOccured; }
      set {
        if(lastCrashOccured != value) {
          lastCrashOccured = value;
          OnPropertyChanged("LastCrashOccured");
        }
      }
    }

    int homeScreenBillsViewCount;

    public int HomeScreenBillsViewCount {
      get { return homeScreenBillsViewCount; }
      set {
        if(homeScreenBillsViewCount != value) {
          homeScreenBillsViewCount = value;
          OnPropertyChanged("HomeScreenBillsViewCount");
        }
      }
    }

    int homeScreenBalancesViewCount;

    public int HomeScreenBalancesViewCount {
      get { return homeScreenBalancesViewCount; }
      set {
        if(homeScreenBalancesViewCount != value) {
          homeScreenBalancesViewCount = value;
          OnPropertyChanged("HomeScreenBalancesViewCount");
        }
      }
    }

    int homeScreenNotificationsViewCount;

    public int HomeScreenNotificationsViewCount {
      get { return homeScreenNotificationsViewCount; }
      set {
        if(homeScreenNotificationsViewCount != value) {
          homeScreenNotificationsViewCount = value;
          OnPropertyChanged("HomeScreenNotificationsViewCount");
        }
      }
    }

    /// <summary>
    /// The backing field name differs from the public property name. The notification uses the
    /// public name, HomeScreenAccountViewCount, which is the name Merge and observers use.
    /// </summary>
    int homeScreenMoreAccountCount;

    public int HomeScreenAccountViewCount {
      get { return homeScreenMoreAccountCount; }
      set {
        if(homeScreenMoreAccountCount != value) {
          homeScreenMoreAccountCount = value;
          OnPropertyChanged("HomeScreenAccountViewCount");
        }
      }
    }

    bool supportScreenshotDisabled;

    public bool SupportScreenshotDisabled {
      get { return supportScreenshotDisabled; }
      set {
        if(supportScreenshotDisabled != value) {
          supportScreenshotDisabled = value;
          OnPropertyChanged("SupportScreenshotDisabled");
        }
      }
    }

    bool isInFirstRunLinkBillers;

    public bool IsInFirstRunLinkBillers {
      get { return isInFirstRunLinkBillers; }
      set {
        if(isInFirstRunLinkBillers != value) {
          isInFirstRunLinkBillers = value;
          OnPropertyChanged("IsInFirstRunLinkBillers");
        }
      }
    }

    /// <summary>
    /// Used as a flags value. HasSplitTestGroup tests individual bits of it.
    /// </summary>
    SplitTestGroups4 splitTestGroups4;

    public SplitTestGroups4 SplitTestGroups4 {
      get { return splitTestGroups4; }
      set {
        if(splitTestGroups4 != value) {
          splitTestGroups4 = value;
          OnPropertyChanged("SplitTestGroups4");
        }
      }
    }

    string branchData;

    public string BranchData {
      get { return branchData; }
      set {
        if(branchData != value) {
          branchData = value;
          OnPropertyChanged("BranchData");
        }
      }
    }

    string deepLinkData;

    public string DeepLinkData {
      get { return deepLinkData; }
      set {
        if(deepLinkData != value) {
          deepLinkData = value;
          OnPropertyChanged("DeepLinkData");
        }
      }
    }

    bool isDebugSession;

    public bool IsDebugSession {
      get { return isDebugSession; }
      set {
        if(isDebugSession != value) {
          isDebugSession = value;
          OnPropertyChanged("IsDebugSession");
        }
      }
    }

    /// <summary>
    /// Assigning a different reference or value raises a notification. What counts as different
    /// depends on the equality defined for Interstitial.
    /// </summary>
    Interstitial lastSeenInterstitial;

    public Interstitial LastSeenInterstitial {
      get { return lastSeenInterstitial; }
      set {
        if(lastSeenInterstitial != value) {
          lastSeenInterstitial = value;
          OnPropertyChanged("LastSeenInterstitial");
        }
      }
    }

    DateTime interstitialSeen;

    public DateTime InterstitialSeen {
      get { return interstitialSeen; }
      set {
        if(interstitialSeen != value) {
          interstitialSeen = value;
          OnPropertyChanged("InterstitialSeen");
        }
      }
    }

    /// <summary>
    /// Copied by Merge like every other flag. Nothing in this class clears it.
    /// </summary>
    bool seenInterstitialThisLaunch;

    public bool SeenInterstitialThisLaunch {
      get { return seenInterstitialThisLaunch; }
      set {
        if(seenInterstitialThisLaunch != value) {
          seenInterstitialThisLaunch = value;
          OnPropertyChanged("SeenInterstitialThisLaunch");
        }
      }
    }

    bool seenThemeInterstitial;

    public bool SeenThemeInterstitial {
      get { return seenThemeInterstitial; }
      set {
        if(seenThemeInterstitial != value) {
          seenThemeInterstitial = value;
          OnPropertyChanged("SeenThemeInterstitial");
        }
      }
    }

    bool seenNetflixCompleteInterstitial;

    public bool SeenNetflixCompleteInterstitial {
      get { return seenNetflixCompleteInterstitial; }
      set {
        if(seenNetflixCompleteInterstitial != value) {
          seenNetflixCompleteInterstitial = value;
          OnPropertyChanged("SeenNetflixCompleteInterstitial");
        }
      }
    }

    bool showTipUpsellOnHome;

    public bool ShowTipUpsellOnHome {
      get { return showTipUpsellOnHome; }
      set {
        if(showTipUpsellOnHome != value) {
          showTipUpsellOnHome = value;
          OnPropertyChanged("ShowTipUpsellOnHome");
        }
      }
    }

    /// <summary>
    /// Enum.HasFlag returns true only when every bit set in group is also set in the stored value.
    /// For example, with flags 1 and 2 stored as 3, asking for 1 gives true and asking for 5 gives
    /// false. A group whose value is zero always gives true.
    /// </summary>
    public bool HasSplitTestGroup(SplitTestGroups4 group) {
      return splitTestGroups4.HasFlag(group);
    }

    /// <summary>
    /// The clone starts with its own fresh dictionaries, and Merge copies entries into them. Later
    /// edits to the clone's dictionaries therefore do not reach this instance. Scalar values come
    /// across through the setters, so the new object raises its change notifications during the
    /// merge.
    /// </summary>
    public LocalSettings Clone() {
      LocalSettings clone = new LocalSettings();
      clone.Merge(this);
      return clone;
    }
	/// <summary>
	/// Clears only the ChooseServiceHelpViewed flag, through its setter, so a notification fires
	/// only if the flag was true.
	/// </summary>
	public void Reset()
	{
			this.ChooseServiceHelpViewed = false;		  
	}
    /// <summary>
    /// Forces everything to look stale. It empties the fourteen per-item dictionaries and sets the
    /// collection-wide stamps back to DateTime.MinValue. PIN data, protip flags, dismissal dates,
    /// counters and the other settings are left as they are.
    /// </summary>
    public void ResetCache() {

      // Clear on the dictionaries raises no property-change notification, so observers only hear
      // about the stamp resets that follow.
      AccountLastRefreshed.Clear();
      ArticleLastRefreshed.Clear();
      BillerLastRefreshed.Clear();
      HelpTopicLastRefreshed.Clear();
      PaydayLastRefreshed.Clear();
      ReminderLastRefreshed.Clear();
      ServiceLastRefreshed.Clear();
      BillShardRangeLastRefreshed.Clear();
      BalanceShardRangeLastRefreshed.Clear();
      RecordCategoryLastRefreshed.Clear();
      SupportCaseLastRefreshed.Clear();
      BillerIssueLastRefreshed.Clear();
      ReceiptLastRefreshed.Clear();
      CouponLastRefreshed.Clear();

      // These go through the setters, so a notification fires only for stamps that were not
      // already DateTime.MinValue. Resetting an instance that is already reset therefore raises
      // nothing.
      AccountsLastRefreshed = DateTime.MinValue;
      ArticlesLastRefreshed = DateTime.MinValue;
      BillersLastRefreshed = DateTime.MinValue;
      DevicesLastRefreshed = DateTime.MinValue;
      HelpTopicsLastRefreshed = DateTime.MinValue;
      InvitesLastRefreshed = DateTime.MinValue;
      MessagesLastRefreshed = DateTime.MinValue;
      NotificationsLastRefreshed = DateTime.MinValue;
      PaydaysLastRefreshed = DateTime.MinValue;
      RecordsLastRefreshed = DateTime.MinValue;
      RemindersLastRefreshed = DateTime.MinValue;
      ServicesLastRefreshed = DateTime.MinValue;
      SessionLastRefreshed = DateTime.MinValue;
      SettingsLastRefreshed = DateTime.MinValue;
      SuggestedRecordsLastRefreshed = DateTime.MinValue;
      SupportTreeLastRefreshed = DateTime.MinValue;
      SupportCasesLastRefreshed = DateTime.MinValue;
      ReceiptsLastRefreshed = DateTime.MinValue;
      BillerIssuesLastRefreshed = DateTime.MinValue;
      CouponsLastRefreshed = DateTime.MinValue;
    }

    /// <summary>
    /// Makes dictionary1 an exact copy of dictionary2 and returns whether anything had to change;
    /// this is not a union. For example, {a:t1, b:t2} merged with {a:t1, c:t3} has equal counts,
    /// but the first pass finds c missing. Merge then clears dictionary1 and refills it to {a:t1,
    /// c:t3}, returning true. When the contents already match, nothing is touched and the method
    /// returns false.
    /// </summary>
    bool Merge<TKey>(Dictionary<TKey, DateTime> dictionary1, Dictionary<TKey, DateTime> dictionary2) {

      // A difference in size settles the result at once, and both comparison passes are skipped.
      bool changed = dictionary1.Count != dictionary2.Count;

      if(!changed) {
        // With equal counts, this pass looks for a key of the update that is missing here or holds
        // a different timestamp. It stops at the first one found.
        foreach(KeyValuePair<TKey, DateTime> kvp in dictionary2) {
          DateTime value1;
          if(dictionary1.TryGetValue(kvp.Key, out value1)) {
            if(kvp.Value != value1) {
              changed = true;
              break;
            }
          }
          else {
            changed = true;
            break;
          }
        }
      }

      // This pass makes the same check from the other side, looking for keys of dictionary1 that
      // are absent from dictionary2 or hold a different value.
      if(!changed) {
        foreach(KeyValuePair<TKey, DateTime> kvp in dictionary1) {
          DateTime value2;
          if(dictionary2.TryGetValue(kvp.Key, out value2)) {
            if(kvp.Value != value2) {
              changed = true;
              break;
            }
          }
          else {
            changed = true;
            break;
          }
        }
      }

      // A detected difference leads to a full replacement rather than a patch. Add cannot meet a
      // duplicate key here, because the keys come from another dictionary and the target was just
      // cleared.
      if(changed) {
        dictionary1.Clear();
        foreach(KeyValuePair<TKey, DateTime> kvp in dictionary2) {
          dictionary1.Add(kvp.Key, kvp.Value);
        }
      }

      return changed;
    }

    /// <summary>
    /// Overwrites this instance with the contents of update and returns true if any dictionary,
    /// either marketing notification, or any scalar property differed. Later values win completely;
    /// nothing is combined or averaged.
    /// </summary>
    public bool Merge(LocalSettings update) {

      // A null update is rejected before any field is touched, so a failed call leaves this object
      // unchanged.
      if(update == null) {
        throw new ArgumentNullException("update");
      }

      bool changed = false;

      // Dictionary changes raise no property notifications, so the tracker below cannot see them.
      // Their result is gathered here from each helper call's return value.
      if(Merge(BillerLastRefreshed, update.BillerLastRefreshed)) changed = true;
      if(Merge(ServiceLastRefreshed, update.ServiceLastRefreshed)) changed = true;
      if(Merge(AccountLastRefreshed, update.AccountLastRefreshed)) changed = true;
      if(Merge(ReminderLastRefreshed, update.ReminderLastRefreshed)) changed = true;
      if(Merge(ArticleLastRefreshed, update.ArticleLastRefreshed)) changed = true;
      if(Merge(HelpTopicLastRefreshed, update.HelpTopicLastRefreshed)) changed = true;
      if(Merge(PaydayLastRefreshed, update.PaydayLastRefreshed)) changed = true;
      if(Merge(BillShardRangeLastRefreshed, update.BillShardRangeLastRefreshed)) changed = true;
      if(Merge(BalanceShardRangeLastRefreshed, update.BalanceShardRangeLastRefreshed)) changed = true;
      if(Merge(RecordCategoryLastRefreshed, update.RecordCategoryLastRefreshed)) changed = true;
      if(Merge(SupportCaseLastRefreshed, update.SupportCaseLastRefreshed)) changed = true;
      if(Merge(BillerIssueLastRefreshed, update.BillerIssueLastRefreshed)) changed = true;
      if(Merge(ReceiptLastRefreshed, update.ReceiptLastRefreshed)) changed = true;
      if(Merge(CouponLastRefreshed, update.CouponLastRefreshed)) changed = true;

      // Both getters create an instance if needed, so MarketingNotification.Merge always receives
      // a non-null argument. Its own return value feeds the result.
      if(MarketingFullNotification.Merge(update.MarketingFullNotification)){ changed = true; }
      if(MarketingMiniNotification.Merge(update.MarketingMiniNotification)){ changed = true; }

      // The tracker obtained from the base class is kept open around all scalar assignments. Its
      // change count is read before disposal.
      using(ModelPropertyChangedTracker tracker = GetTracker()) {

        // Each assignment goes through the property setter, so only properties whose values
        // actually differ raise a notification.
        PasswordResetInitiated = update.PasswordResetInitiated;
        PasswordResetUsername = update.PasswordResetUsername;
        SessionLastRefreshed = update.SessionLastRefreshed;
        SettingsLastRefreshed = update.SettingsLastRefreshed;
        NotificationsLastRefreshed = update.NotificationsLastRefreshed;
        MessagesLastRefreshed = update.MessagesLastRefreshed;
        ArticlesLastRefreshed = update.ArticlesLastRefreshed;
        BillersLastRefreshed = update.BillersLastRefreshed;
        ServicesLastRefreshed = update.ServicesLastRefreshed;
        AccountsLastRefreshed = update.AccountsLastRefreshed;
        RemindersLastRefreshed = update.RemindersLastRefreshed;
        DevicesLastRefreshed = update.DevicesLastRefreshed;
        InvitesLastRefreshed = update.InvitesLastRefreshed;
        PaydaysLastRefreshed = update.PaydaysLastRefreshed;
        RecordsLastRefreshed = update.RecordsLastRefreshed;
        HelpTopicsLastRefreshed = update.HelpTopicsLastRefreshed;
        SuggestedRecordsLastRefreshed = update.SuggestedRecordsLastRefreshed;
        SupportCasesLastRefreshed = update.SupportCasesLastRefreshed;
        BillerIssuesLastRefreshed = update.BillerIssuesLastRefreshed;
        VersionLastChecked = update.VersionLastChecked;
        PinToStartProtipDisabled = update.PinToStartProtipDisabled;
        EnableNotificationsProtipDisabled = update.EnableNotificationsProtipDisabled;
        ReviewAppProtipDisabled = update.ReviewAppProtipDisabled;
        AddAutopayServicesProtipDisabled = update.AddAutopayServicesProtipDisabled;
        InviteProtipDisabled = update.InviteProtipDisabled;
        FacebookProtipDisabled = update.FacebookProtipDisabled;
        TwitterProtipDisabled = update.TwitterProtipDisabled;
        LockScreenProtipDisabled = update.LockScreenProtipDisabled;
        CrossSellProtipDisabled = update.CrossSellProtipDisabled;
        RemindersProtipDisabled = update.RemindersProtipDisabled;
        // Assigning Pin through its setter also raises the PinEnabled notification whenever the
        // PIN string changes.
        Pin = update.Pin;
        PinFailureCount = update.PinFailureCount;
        PinLastEntered = update.PinLastEntered;
        Launches = update.Launches;
        AppVersion = update.AppVersion;
        UpdateVersionViewed = update.UpdateVersionViewed;
        ChooseServiceHelpViewed = update.ChooseServiceHelpViewed;
        Integration = update.Integration;
        IntegrationHost = update.IntegrationHost;
        BiometricsEnabled = update.BiometricsEnabled;
        HomeScreenNoticeDismissed = update.HomeScreenNoticeDismissed;
        RegisterNoticeLastDismissed = update.RegisterNoticeLastDismissed;
        VerifyNoticeLastDismissed = update.VerifyNoticeLastDismissed;
        BillersNoticeLastDismissed = update.BillersNoticeLastDismissed;
        MediumNoticeLastDismissed = update.MediumNoticeLastDismissed;
        LowNoticeLastDismissed = update.LowNoticeLastDismissed;
        SupportMessage = update.SupportMessage;
        AttributedUserId = update.AttributedUserId;
        SelectedBalancePivot = update.SelectedBalancePivot;
        PinTimeout = update.PinTimeout;
        BillersSortOrder = update.BillersSortOrder;
        AccountsSortOrder = update.AccountsSortOrder;
        FirstBillHighlighted = update.FirstBillHighlighted;
        PastDueBillHighlighted = update.PastDueBillHighlighted;
        ConnectBillerHighlighted = update.ConnectBillerHighlighted;
        SupportTreeLastRefreshed = update.SupportTreeLastRefreshed;
        BiometricsNoticeDismissed = update.BiometricsNoticeDismissed;
        LastCrashOccured = update.LastCrashOccured;
        HomeScreenBillsViewCount = update.HomeScreenBillsViewCount;
        HomeScreenBalancesViewCount = update.HomeScreenBalancesViewCount;
        HomeScreenNotificationsViewCount = update.HomeScreenNotificationsViewCount;
        HomeScreenAccountViewCount = update.HomeScreenAccountViewCount;
        SupportTreeLastRefreshed = update.SupportTreeLastRefreshed;
        SupportCasesLastRefreshed = update.SupportCasesLastRefreshed;
        ReceiptsLastRefreshed = update.ReceiptsLastRefreshed;
        HomeScreenLastRefreshed = update.HomeScreenLastRefreshed;
        SupportScreenshotDisabled = update.SupportScreenshotDisabled;
        IsInFirstRunLinkBillers = update.IsInFirstRunLinkBillers;
        SplitTestGroups4 = update.SplitTestGroups4;
        BranchData = update.BranchData;
        CouponsLastRefreshed = update.CouponsLastRefreshed;
        DeepLinkData = update.DeepLinkData;
        IsDebugSession = update.IsDebugSession;
        LastSeenInterstitial = update.LastSeenInterstitial;
        InterstitialSeen = update.InterstitialSeen;
        SeenInterstitialThisLaunch = update.SeenInterstitialThisLaunch;
        SeenThemeInterstitial = update.SeenThemeInterstitial;
        ChecklistDismissed = update.ChecklistDismissed;
        SeenNetflixCompleteInterstitial = update.SeenNetflixCompleteInterstitial;
        ShowTipUpsellOnHome = update.ShowTipUpsellOnHome;

        // This is read inside the using block. After disposal the tracker would no longer be
        // available to report the changes made above.
        changed |= tracker.ChangeCount > 0;
      }

      return changed;
    }

      /// <summary>
      /// Updates one per-item dictionary from a collection. Items whose timestamp function gives a
      /// value set or overwrite their entry. Items whose function gives null have their entry
      /// removed. Entries for keys not present in items are left alone.
      /// </summary>
      void UpdateItemsLastRefreshed<TItem>(
      IEnumerable<TItem> items,
      Dictionary<string,DateTime> dict,
      Func<TItem, string> getId,
      Func<TItem, DateTime?> getTimestamp)
    {

      // A null collection is treated as having nothing to update, so the call returns with the
      // dictionary unchanged.
      if(items != null) {
        foreach(TItem item in items) {
          // The key comes from the caller's selector. A null key makes the dictionary indexer or
          // Remove throw ArgumentNullException, and entries already processed stay updated.
          string id = getId(item);
          DateTime? timestamp = getTimestamp.Invoke(item);
          // When two items yield the same key, the later one in the sequence wins. For example,
          // timestamps t1 then t2 for id x leave x mapped to t2, while t1 then null leaves no
          // entry for x.
          if(timestamp.HasValue) {
            dict[id] = timestamp.Value;
          }
          else {
            // Removing a key that is absent is a harmless no-op for Dictionary, so a null
            // timestamp for a never-seen item is ignored.
            dict.Remove(id);
          }
        }
      }
    }


    /// <summary>
    /// The caller picks which timestamp to record through fn. The key is the receipt's Id.
    /// </summary>
    public void UpdateReceiptLastRefreshed(IEnumerable<BillReceipt> items, Func<BillReceipt, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, ReceiptLastRefreshed, i => i.Id, fn);
    }

    /// <summary>
    /// Keys entries by biller Id. A null from fn removes that biller's entry.
    /// </summary>
    public void UpdateBillerLastRefreshed(IEnumerable<Biller> items, Func<Biller, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, BillerLastRefreshed, i => i.Id, fn);
    }

    public void UpdateServiceLastRefreshed(IEnumerable<Service> items, Func<Service, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, ServiceLastRefreshed, i => i.Id, fn);
    }

    public void UpdateReminderLastRefreshed(IEnumerable<Reminder> items, Func<Reminder, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, ReminderLastRefreshed, i => i.Id, fn);
    }

    public void UpdatePaydayLastRefreshed(IEnumerable<Payday> items, Func<Payday, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, PaydayLastRefreshed, i => i.Id, fn);
    }

    public void UpdateSupportCaseLastRefreshed(IEnumerable<SupportCase> items, Func<SupportCase, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, SupportCaseLastRefreshed, i => i.Id, fn);
    }

    public void UpdateBillerIssueLastRefreshed(IEnumerable<BillerIssue> items, Func<BillerIssue, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, BillerIssueLastRefreshed, i => i.Id, fn);
    }

    /// <summary>
    /// Bill shard ranges have no single id, so the key is built from Year and Month. Two ranges
    /// with the same year and month share one entry, and the later one wins.
    /// </summary>
    public void UpdateBillShardRangeLastRefreshed(IEnumerable<ShardRange> items, Func<ShardRange, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, BillShardRangeLastRefreshed, i => ShardRange.GetId(i.Year, i.Month), fn);
    }

    /// <summary>
    /// Keyed by range type through BalanceShardRange.GetId, so there is at most one entry per type.
    /// </summary>
    public void UpdateBalanceShardRangeLastRefreshed(IEnumerable<BalanceShardRange> items, Func<BalanceShardRange, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, BalanceShardRangeLastRefreshed, i => BalanceShardRange.GetId(i.Type), fn);
    }

    /// <summary>
    /// Keyed by category through RecordCategory.GetId. Items with the same category overwrite each
    /// other in sequence order.
    /// </summary>
    public void UpdateRecordCategoryLastRefreshed(IEnumerable<RecordCategory> items, Func<RecordCategory, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, RecordCategoryLastRefreshed, i => RecordCategory.GetId(i.Category), fn);
    }

    public void UpdateAccountLastRefreshed(IEnumerable<Account> items, Func<Account, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, AccountLastRefreshed, i => i.Id, fn);
    }

    public void UpdateArticleLastRefreshed(IEnumerable<Article> items, Func<Article, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, ArticleLastRefreshed, i => i.Id, fn);
    }

    public void UpdateHelpTopicLastRefreshed(IEnumerable<HelpTopic> items, Func<HelpTopic, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, HelpTopicLastRefreshed, i => i.Id, fn);
    }

    /// <summary>
    /// Keys entries by coupon Id in the CouponLastRefreshed dictionary, using the same
    /// set-or-remove rule as the other per-item methods.
    /// </summary>
    public void UpdateCouponLastRefreshed(IEnumerable<Coupon> items, Func<Coupon, DateTime?> fn) {
      UpdateItemsLastRefreshed(items, CouponLastRefreshed, i => i.Id, fn);
    }
  }
}
