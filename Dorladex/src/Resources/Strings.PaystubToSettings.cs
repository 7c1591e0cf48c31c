namespace Dorladex.Resources {
    public partial class Strings {

        public static string PaystubAmountFormat {
            get {
                return ResourceManager.GetString("PaystubAmountFormat", resourceCulture);
            }
        }
        
        public static string PaystubDateFormat {
            get {
                return ResourceManager.GetString("PaystubDateFormat", resourceCulture);
            }
        }
        
        public static string PaystubNoticeHoliday {
            get {
                return ResourceManager.GetString("PaystubNoticeHoliday", resourceCulture);
            }
        }
        
        public static string PaystubNoticeWeekend {
            get {
                return ResourceManager.GetString("PaystubNoticeWeekend", resourceCulture);
            }
        }
        
        public static string PaystubPaidSubtitle {
            get {
                return ResourceManager.GetString("PaystubPaidSubtitle", resourceCulture);
            }
        }
        
        public static string PaystubSkippedFormat {
            get {
                return ResourceManager.GetString("PaystubSkippedFormat", resourceCulture);
            }
        }
        
        public static string PaystubSkippedSubtitle {
            get {
                return ResourceManager.GetString("PaystubSkippedSubtitle", resourceCulture);
            }
        }
        
        public static string PaystubUnpaidSubtitle {
            get {
                return ResourceManager.GetString("PaystubUnpaidSubtitle", resourceCulture);
            }
        }
        
        public static string PaystubUpdatedAmountDescription {
            get {
                return ResourceManager.GetString("PaystubUpdatedAmountDescription", resourceCulture);
            }
        }
        
        public static string PaystubUpdatedAmountTitle {
            get {
                return ResourceManager.GetString("PaystubUpdatedAmountTitle", resourceCulture);
            }
        }
        
        public static string PaystubUpdatedDateDescription {
            get {
                return ResourceManager.GetString("PaystubUpdatedDateDescription", resourceCulture);
            }
        }
        
        public static string PaystubUpdatedDateTitle {
            get {
                return ResourceManager.GetString("PaystubUpdatedDateTitle", resourceCulture);
            }
        }
        
        public static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        public static string PendingBillsFormat {
            get {
                return ResourceManager.GetString("PendingBillsFormat", resourceCulture);
            }
        }
        
        public static string PendingPaymentsFormat {
            get {
                return ResourceManager.GetString("PendingPaymentsFormat", resourceCulture);
            }
        }
        
        public static string PickBillersDescription {
            get {
                return ResourceManager.GetString("PickBillersDescription", resourceCulture);
            }
        }
        
        public static string PinDescription {
            get {
                return ResourceManager.GetString("PinDescription", resourceCulture);
            }
        }
        
        public static string PinDisabledDescription {
            get {
                return ResourceManager.GetString("PinDisabledDescription", resourceCulture);
            }
        }
        
        public static string PinOptionName {
            get {
                return ResourceManager.GetString("PinOptionName", resourceCulture);
            }
        }
        
        public static string PinPaymentRequiredOptionName {
            get {
                return ResourceManager.GetString("PinPaymentRequiredOptionName", resourceCulture);
            }
        }
        
        public static string PinPopupTitle {
            get {
                return ResourceManager.GetString("PinPopupTitle", resourceCulture);
            }
        }
        
        public static string PinRequiredForPaymentAuthorization {
            get {
                return ResourceManager.GetString("PinRequiredForPaymentAuthorization", resourceCulture);
            }
        }
        
        public static string PinTimeoutAskFor {
            get {
                return ResourceManager.GetString("PinTimeoutAskFor", resourceCulture);
            }
        }
        
        public static string PinTimeoutImmediate {
            get {
                return ResourceManager.GetString("PinTimeoutImmediate", resourceCulture);
            }
        }
        
        public static string PinTimeoutMinutes {
            get {
                return ResourceManager.GetString("PinTimeoutMinutes", resourceCulture);
            }
        }
        
        public static string PinTitle {
            get {
                return ResourceManager.GetString("PinTitle", resourceCulture);
            }
        }
        
        public static string PinToStartAndroidDescription {
            get {
                return ResourceManager.GetString("PinToStartAndroidDescription", resourceCulture);
            }
        }
        
        public static string PinToStartDescription {
            get {
                return ResourceManager.GetString("PinToStartDescription", resourceCulture);
            }
        }
        
        public static string PinToStartIPhoneDescription {
            get {
                return ResourceManager.GetString("PinToStartIPhoneDescription", resourceCulture);
            }
        }
        
        public static string PinToStartNotification {
            get {
                return ResourceManager.GetString("PinToStartNotification", resourceCulture);
            }
        }
        
        public static string PinToStartNotificationTitle {
            get {
                return ResourceManager.GetString("PinToStartNotificationTitle", resourceCulture);
            }
        }
        
        public static string PinToStartWindowsDescription {
            get {
                return ResourceManager.GetString("PinToStartWindowsDescription", resourceCulture);
            }
        }
        
        public static string PleaseRegister {
            get {
                return ResourceManager.GetString("PleaseRegister", resourceCulture);
            }
        }
        
        public static string PleaseRegisterDescription {
            get {
                return ResourceManager.GetString("PleaseRegisterDescription", resourceCulture);
            }
        }
        
        public static string PreviouslyUsed {
            get {
                return ResourceManager.GetString("PreviouslyUsed", resourceCulture);
            }
        }
        
        public static string PrismAutoPay {
            get {
                return ResourceManager.GetString("PrismAutoPay", resourceCulture);
            }
        }
        
        public static string PrismMoney {
            get {
                return ResourceManager.GetString("PrismMoney", resourceCulture);
            }
        }
        
        public static string ProcessingFormat {
            get {
                return ResourceManager.GetString("ProcessingFormat", resourceCulture);
            }
        }
        
        public static string ProcessingMultiFormat {
            get {
                return ResourceManager.GetString("ProcessingMultiFormat", resourceCulture);
            }
        }
        
        public static string ProfileAddress1 {
            get {
                return ResourceManager.GetString("ProfileAddress1", resourceCulture);
            }
        }
        
        public static string ProfileAddress2 {
            get {
                return ResourceManager.GetString("ProfileAddress2", resourceCulture);
            }
        }
        
        public static string ProfileBirthYear {
            get {
                return ResourceManager.GetString("ProfileBirthYear", resourceCulture);
            }
        }
        
        public static string ProfileCity {
            get {
                return ResourceManager.GetString("ProfileCity", resourceCulture);
            }
        }
        
        public static string ProfileCredentials {
            get {
                return ResourceManager.GetString("ProfileCredentials", resourceCulture);
            }
        }
        
        public static string ProfileDetailsUpdatedDescription {
            get {
                return ResourceManager.GetString("ProfileDetailsUpdatedDescription", resourceCulture);
            }
        }
        
        public static string ProfileDetailsUpdatedTitle {
            get {
                return ResourceManager.GetString("ProfileDetailsUpdatedTitle", resourceCulture);
            }
        }
        
        public static string ProfileName {
            get {
                return ResourceManager.GetString("ProfileName", resourceCulture);
            }
        }
        
        public static string ProfileNameVerification {
            get {
                return ResourceManager.GetString("ProfileNameVerification", resourceCulture);
            }
        }
        
        public static string ProfilePassword {
            get {
                return ResourceManager.GetString("ProfilePassword", resourceCulture);
            }
        }
        
        public static string ProfilePersonal {
            get {
                return ResourceManager.GetString("ProfilePersonal", resourceCulture);
            }
        }
        
        public static string ProfilePreferredName {
            get {
                return ResourceManager.GetString("ProfilePreferredName", resourceCulture);
            }
        }
        
        public static string ProfileSSN {
            get {
                return ResourceManager.GetString("ProfileSSN", resourceCulture);
            }
        }
        
        public static string ProfileState {
            get {
                return ResourceManager.GetString("ProfileState", resourceCulture);
            }
        }
        
        public static string ProfileTitle {
            get {
                return ResourceManager.GetString("ProfileTitle", resourceCulture);
            }
        }
        
        public static string ProfileUsername {
            get {
                return ResourceManager.GetString("ProfileUsername", resourceCulture);
            }
        }
        
        public static string ProfileZipCode {
            get {
                return ResourceManager.GetString("ProfileZipCode", resourceCulture);
            }
        }
        
        public static string ProofLockedDescription {
            get {
                return ResourceManager.GetString("ProofLockedDescription", resourceCulture);
            }
        }
        
        public static string ProofLockedTitle {
            get {
                return ResourceManager.GetString("ProofLockedTitle", resourceCulture);
            }
        }
        
        public static string ProofsError {
            get {
                return ResourceManager.GetString("ProofsError", resourceCulture);
            }
        }
        
        public static string ProofsValid {
            get {
                return ResourceManager.GetString("ProofsValid", resourceCulture);
            }
        }
        
        public static string ProofsValidBillsFormat {
            get {
                return ResourceManager.GetString("ProofsValidBillsFormat", resourceCulture);
            }
        }
        
        public static string ProofsValidMultiBillsFormat {
            get {
                return ResourceManager.GetString("ProofsValidMultiBillsFormat", resourceCulture);
            }
        }
        
        public static string ProofsValidPaymentsFormat {
            get {
                return ResourceManager.GetString("ProofsValidPaymentsFormat", resourceCulture);
            }
        }
        
        public static string ProofsValidSingleBillsFormat {
            get {
                return ResourceManager.GetString("ProofsValidSingleBillsFormat", resourceCulture);
            }
        }
        
        public static string ProtipDisabled {
            get {
                return ResourceManager.GetString("ProtipDisabled", resourceCulture);
            }
        }
        
        public static string ProtipDisabledShort {
            get {
                return ResourceManager.GetString("ProtipDisabledShort", resourceCulture);
            }
        }
        
        public static string ProtipTitle {
            get {
                return ResourceManager.GetString("ProtipTitle", resourceCulture);
            }
        }
        
        public static string QuestionWatermark {
            get {
                return ResourceManager.GetString("QuestionWatermark", resourceCulture);
            }
        }
        
        public static string RateReview {
            get {
                return ResourceManager.GetString("RateReview", resourceCulture);
            }
        }
        
        public static string RecentPaymentAborted {
            get {
                return ResourceManager.GetString("RecentPaymentAborted", resourceCulture);
            }
        }
        
        public static string RecentPaymentCanceled {
            get {
                return ResourceManager.GetString("RecentPaymentCanceled", resourceCulture);
            }
        }
        
        public static string RecentPaymentCompleted {
            get {
                return ResourceManager.GetString("RecentPaymentCompleted", resourceCulture);
            }
        }
        
        public static string RecentPaymentOnHold {
            get {
                return ResourceManager.GetString("RecentPaymentOnHold", resourceCulture);
            }
        }
        
        public static string RecentPaymentProcessing {
            get {
                return ResourceManager.GetString("RecentPaymentProcessing", resourceCulture);
            }
        }
        
        public static string RecentPaymentScheduled {
            get {
                return ResourceManager.GetString("RecentPaymentScheduled", resourceCulture);
            }
        }
        
        public static string ReminderAmount {
            get {
                return ResourceManager.GetString("ReminderAmount", resourceCulture);
            }
        }
        
        public static string ReminderArchived {
            get {
                return ResourceManager.GetString("ReminderArchived", resourceCulture);
            }
        }
        
        public static string ReminderArchivedDescriptionFormat {
            get {
                return ResourceManager.GetString("ReminderArchivedDescriptionFormat", resourceCulture);
            }
        }
        
        public static string ReminderArchivedNotice {
            get {
                return ResourceManager.GetString("ReminderArchivedNotice", resourceCulture);
            }
        }
        
        public static string ReminderCategory {
            get {
                return ResourceManager.GetString("ReminderCategory", resourceCulture);
            }
        }
        
        public static string ReminderContact {
            get {
                return ResourceManager.GetString("ReminderContact", resourceCulture);
            }
        }
        
        public static string ReminderFrequency {
            get {
                return ResourceManager.GetString("ReminderFrequency", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyBimonthly {
            get {
                return ResourceManager.GetString("ReminderFrequencyBimonthly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyBimonthlyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyBimonthlyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyBiweekly {
            get {
                return ResourceManager.GetString("ReminderFrequencyBiweekly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyBiweeklyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyBiweeklyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyMonthly {
            get {
                return ResourceManager.GetString("ReminderFrequencyMonthly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyMonthlyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyMonthlyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyOneTime {
            get {
                return ResourceManager.GetString("ReminderFrequencyOneTime", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyQuarterly {
            get {
                return ResourceManager.GetString("ReminderFrequencyQuarterly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyQuarterlyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyQuarterlyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencySemiyearly {
            get {
                return ResourceManager.GetString("ReminderFrequencySemiyearly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencySemiyearlyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencySemiyearlyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyWeekly {
            get {
                return ResourceManager.GetString("ReminderFrequencyWeekly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyWeeklyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyWeeklyShort", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyYearly {
            get {
                return ResourceManager.GetString("ReminderFrequencyYearly", resourceCulture);
            }
        }
        
        public static string ReminderFrequencyYearlyShort {
            get {
                return ResourceManager.GetString("ReminderFrequencyYearlyShort", resourceCulture);
            }
        }
        
        public static string ReminderIntervalOneWeek {
            get {
                return ResourceManager.GetString("ReminderIntervalOneWeek", resourceCulture);
            }
        }
        
        public static string ReminderIntervalThreeWeeks {
            get {
                return ResourceManager.GetString("ReminderIntervalThreeWeeks", resourceCulture);
            }
        }
        
        public static string ReminderIntervalTwoWeeks {
            get {
                return ResourceManager.GetString("ReminderIntervalTwoWeeks", resourceCulture);
            }
        }
        
        public static string ReminderNextOccurrence {
            get {
                return ResourceManager.GetString("ReminderNextOccurrence", resourceCulture);
            }
        }
        
        public static string ReminderNextOccurrenceFormat {
            get {
                return ResourceManager.GetString("ReminderNextOccurrenceFormat", resourceCulture);
            }
        }
        
        public static string ReminderNickname {
            get {
                return ResourceManager.GetString("ReminderNickname", resourceCulture);
            }
        }
        
        public static string ReminderNotifyInterval {
            get {
                return ResourceManager.GetString("ReminderNotifyInterval", resourceCulture);
            }
        }
        
        public static string ReminderNotifyIntervalFooter {
            get {
                return ResourceManager.GetString("ReminderNotifyIntervalFooter", resourceCulture);
            }
        }
        
        public static string ReminderNumber {
            get {
                return ResourceManager.GetString("ReminderNumber", resourceCulture);
            }
        }
        
        public static string ReminderNumberShort {
            get {
                return ResourceManager.GetString("ReminderNumberShort", resourceCulture);
            }
        }
        
        public static string ReminderPreviousBills {
            get {
                return ResourceManager.GetString("ReminderPreviousBills", resourceCulture);
            }
        }
        
        public static string ReminderReminderInterval {
            get {
                return ResourceManager.GetString("ReminderReminderInterval", resourceCulture);
            }
        }
        
        public static string ReminderRemoved {
            get {
                return ResourceManager.GetString("ReminderRemoved", resourceCulture);
            }
        }
        
        public static string ReminderRemovedDescriptionFormat {
            get {
                return ResourceManager.GetString("ReminderRemovedDescriptionFormat", resourceCulture);
            }
        }
        
        public static string ReminderTitle {
            get {
                return ResourceManager.GetString("ReminderTitle", resourceCulture);
            }
        }
        
        public static string ReminderUpdateConfirm {
            get {
                return ResourceManager.GetString("ReminderUpdateConfirm", resourceCulture);
            }
        }
        
        public static string ReminderWebsite {
            get {
                return ResourceManager.GetString("ReminderWebsite", resourceCulture);
            }
        }
        
        public static string RemovePinDescription {
            get {
                return ResourceManager.GetString("RemovePinDescription", resourceCulture);
            }
        }
        
        public static string RemovedSubServiceFormat {
            get {
                return ResourceManager.GetString("RemovedSubServiceFormat", resourceCulture);
            }
        }
        
        public static string ReviewAppDescription {
            get {
                return ResourceManager.GetString("ReviewAppDescription", resourceCulture);
            }
        }
        
        public static string ReviewPromptDescription {
            get {
                return ResourceManager.GetString("ReviewPromptDescription", resourceCulture);
            }
        }
        
        public static string ReviewPromptNo {
            get {
                return ResourceManager.GetString("ReviewPromptNo", resourceCulture);
            }
        }
        
        public static string ReviewPromptTitle {
            get {
                return ResourceManager.GetString("ReviewPromptTitle", resourceCulture);
            }
        }
        
        public static string ReviewPromptYes {
            get {
                return ResourceManager.GetString("ReviewPromptYes", resourceCulture);
            }
        }
        
        public static string ReviewSatisfiedDescription {
            get {
                return ResourceManager.GetString("ReviewSatisfiedDescription", resourceCulture);
            }
        }
        
        public static string ReviewSatisfiedTitle {
            get {
                return ResourceManager.GetString("ReviewSatisfiedTitle", resourceCulture);
            }
        }
        
        public static string ReviewSatisfiedYes {
            get {
                return ResourceManager.GetString("ReviewSatisfiedYes", resourceCulture);
            }
        }
        
        public static string ReviewUnsatisfiedDescription {
            get {
                return ResourceManager.GetString("ReviewUnsatisfiedDescription", resourceCulture);
            }
        }
        
        public static string ReviewUnsatisfiedTitle {
            get {
                return ResourceManager.GetString("ReviewUnsatisfiedTitle", resourceCulture);
            }
        }
        
        public static string ScheduledLongFormat {
            get {
                return ResourceManager.GetString("ScheduledLongFormat", resourceCulture);
            }
        }
        
        public static string ScheduledShortFormat {
            get {
                return ResourceManager.GetString("ScheduledShortFormat", resourceCulture);
            }
        }
        
        public static string ScreenshotOptionName {
            get {
                return ResourceManager.GetString("ScreenshotOptionName", resourceCulture);
            }
        }
        
        public static string SearchResults {
            get {
                return ResourceManager.GetString("SearchResults", resourceCulture);
            }
        }
        
        public static string SearchSubtitle {
            get {
                return ResourceManager.GetString("SearchSubtitle", resourceCulture);
            }
        }
        
        public static string SearchWatermark {
            get {
                return ResourceManager.GetString("SearchWatermark", resourceCulture);
            }
        }
        
        public static string SecureAndEncrypted {
            get {
                return ResourceManager.GetString("SecureAndEncrypted", resourceCulture);
            }
        }
        
        public static string SecurityCodeMismatch {
            get {
                return ResourceManager.GetString("SecurityCodeMismatch", resourceCulture);
            }
        }
        
        public static string SecurityConnecting {
            get {
                return ResourceManager.GetString("SecurityConnecting", resourceCulture);
            }
        }
        
        public static string SecurityFetching {
            get {
                return ResourceManager.GetString("SecurityFetching", resourceCulture);
            }
        }
        
        public static string SecurityNotice {
            get {
                return ResourceManager.GetString("SecurityNotice", resourceCulture);
            }
        }
        
        public static string SecuritySecuring {
            get {
                return ResourceManager.GetString("SecuritySecuring", resourceCulture);
            }
        }
        
        public static string ServiceArchived {
            get {
                return ResourceManager.GetString("ServiceArchived", resourceCulture);
            }
        }
        
        public static string ServiceArchivedDescriptionFormat {
            get {
                return ResourceManager.GetString("ServiceArchivedDescriptionFormat", resourceCulture);
            }
        }
        
        public static string ServiceArchivedNotice {
            get {
                return ResourceManager.GetString("ServiceArchivedNotice", resourceCulture);
            }
        }
        
        public static string ServiceBill {
            get {
                return ResourceManager.GetString("ServiceBill", resourceCulture);
            }
        }
        
        public static string ServiceBills {
            get {
                return ResourceManager.GetString("ServiceBills", resourceCulture);
            }
        }
        
        public static string ServiceContact {
            get {
                return ResourceManager.GetString("ServiceContact", resourceCulture);
            }
        }
        
        public static string ServiceNickname {
            get {
                return ResourceManager.GetString("ServiceNickname", resourceCulture);
            }
        }
        
        public static string ServiceNotice {
            get {
                return ResourceManager.GetString("ServiceNotice", resourceCulture);
            }
        }
        
        public static string ServicePayment {
            get {
                return ResourceManager.GetString("ServicePayment", resourceCulture);
            }
        }
        
        public static string ServicePayments {
            get {
                return ResourceManager.GetString("ServicePayments", resourceCulture);
            }
        }
        
        public static string ServicePreviousBills {
            get {
                return ResourceManager.GetString("ServicePreviousBills", resourceCulture);
            }
        }
        
        public static string ServiceRemoved {
            get {
                return ResourceManager.GetString("ServiceRemoved", resourceCulture);
            }
        }
        
        public static string ServiceRemovedDescriptionFormat {
            get {
                return ResourceManager.GetString("ServiceRemovedDescriptionFormat", resourceCulture);
            }
        }
        
        public static string ServiceStatusArchived {
            get {
                return ResourceManager.GetString("ServiceStatusArchived", resourceCulture);
            }
        }
        
        public static string ServiceStatusConfirmed {
            get {
                return ResourceManager.GetString("ServiceStatusConfirmed", resourceCulture);
            }
        }
        
        public static string ServiceStatusConfirmedCategorySuggestion {
            get {
                return ResourceManager.GetString("ServiceStatusConfirmedCategorySuggestion", resourceCulture);
            }
        }
        
        public static string ServiceStatusConfirmedSetup {
            get {
                return ResourceManager.GetString("ServiceStatusConfirmedSetup", resourceCulture);
            }
        }
        
        public static string ServiceStatusConfirmedSetupShort {
            get {
                return ResourceManager.GetString("ServiceStatusConfirmedSetupShort", resourceCulture);
            }
        }
        
        public static string ServiceStatusConfirmedUserSuggestion {
            get {
                return ResourceManager.GetString("ServiceStatusConfirmedUserSuggestion", resourceCulture);
            }
        }
        
        public static string ServiceStatusDeprecated {
            get {
                return ResourceManager.GetString("ServiceStatusDeprecated", resourceCulture);
            }
        }
        
        public static string ServiceStatusDismissed {
            get {
                return ResourceManager.GetString("ServiceStatusDismissed", resourceCulture);
            }
        }
        
        public static string ServiceStatusDismissedSetup {
            get {
                return ResourceManager.GetString("ServiceStatusDismissedSetup", resourceCulture);
            }
        }
        
        public static string ServiceStatusForwarded {
            get {
                return ResourceManager.GetString("ServiceStatusForwarded", resourceCulture);
            }
        }
        
        public static string ServiceStatusLinkedHasBill {
            get {
                return ResourceManager.GetString("ServiceStatusLinkedHasBill", resourceCulture);
            }
        }
        
        public static string ServiceStatusLinkedNoBill {
            get {
                return ResourceManager.GetString("ServiceStatusLinkedNoBill", resourceCulture);
            }
        }
        
        public static string ServiceStatusLocked {
            get {
                return ResourceManager.GetString("ServiceStatusLocked", resourceCulture);
            }
        }
        
        public static string ServiceStatusOutage {
            get {
                return ResourceManager.GetString("ServiceStatusOutage", resourceCulture);
            }
        }
        
        public static string ServiceStatusPending {
            get {
                return ResourceManager.GetString("ServiceStatusPending", resourceCulture);
            }
        }
        
        public static string ServiceStatusProofsNeeded {
            get {
                return ResourceManager.GetString("ServiceStatusProofsNeeded", resourceCulture);
            }
        }
        
        public static string ServiceStatusProofsValid {
            get {
                return ResourceManager.GetString("ServiceStatusProofsValid", resourceCulture);
            }
        }
        
        public static string ServiceStatusReminder {
            get {
                return ResourceManager.GetString("ServiceStatusReminder", resourceCulture);
            }
        }
        
        public static string ServiceStatusReminderNoDate {
            get {
                return ResourceManager.GetString("ServiceStatusReminderNoDate", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedAccountMultiple {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedAccountMultiple", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedAccountNone {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedAccountNone", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedAccountSingle {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedAccountSingle", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedMultiple {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedMultiple", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedNone {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedNone", resourceCulture);
            }
        }
        
        public static string ServiceStatusSyncedSingle {
            get {
                return ResourceManager.GetString("ServiceStatusSyncedSingle", resourceCulture);
            }
        }
        
        public static string ServiceSummaryAvailable {
            get {
                return ResourceManager.GetString("ServiceSummaryAvailable", resourceCulture);
            }
        }
        
        public static string ServiceSummaryBillDescription {
            get {
                return ResourceManager.GetString("ServiceSummaryBillDescription", resourceCulture);
            }
        }
        
        public static string ServiceSummaryBillTitle {
            get {
                return ResourceManager.GetString("ServiceSummaryBillTitle", resourceCulture);
            }
        }
        
        public static string ServiceSummaryDescription {
            get {
                return ResourceManager.GetString("ServiceSummaryDescription", resourceCulture);
            }
        }
        
        public static string ServiceSummaryEmptyBillDescription {
            get {
                return ResourceManager.GetString("ServiceSummaryEmptyBillDescription", resourceCulture);
            }
        }
        
        public static string ServiceSummaryEmptyBillTitle {
            get {
                return ResourceManager.GetString("ServiceSummaryEmptyBillTitle", resourceCulture);
            }
        }
        
        public static string ServiceSummaryOutstanding {
            get {
                return ResourceManager.GetString("ServiceSummaryOutstanding", resourceCulture);
            }
        }
        
        public static string ServiceSummaryPaymentDescription {
            get {
                return ResourceManager.GetString("ServiceSummaryPaymentDescription", resourceCulture);
            }
        }
        
        public static string ServiceSummaryPaymentTitle {
            get {
                return ResourceManager.GetString("ServiceSummaryPaymentTitle", resourceCulture);
            }
        }
        
        public static string ServiceSummaryTitle {
            get {
                return ResourceManager.GetString("ServiceSummaryTitle", resourceCulture);
            }
        }
        
        public static string ServiceTitle {
            get {
                return ResourceManager.GetString("ServiceTitle", resourceCulture);
            }
        }
        
        public static string ServicesError {
            get {
                return ResourceManager.GetString("ServicesError", resourceCulture);
            }
        }
        
        public static string ServicesNone {
            get {
                return ResourceManager.GetString("ServicesNone", resourceCulture);
            }
        }
        
        public static string ServicesNoneSearch {
            get {
                return ResourceManager.GetString("ServicesNoneSearch", resourceCulture);
            }
        }
        
        public static string ServicesToolTip {
            get {
                return ResourceManager.GetString("ServicesToolTip", resourceCulture);
            }
        }
        
        public static string SettingsAbout {
            get {
                return ResourceManager.GetString("SettingsAbout", resourceCulture);
            }
        }
        
        public static string SettingsAccount {
            get {
                return ResourceManager.GetString("SettingsAccount", resourceCulture);
            }
        }
        
        public static string SettingsBillNotificationsDescription {
            get {
                return ResourceManager.GetString("SettingsBillNotificationsDescription", resourceCulture);
            }
        }
        
        public static string SettingsBillNotificationsDetails {
            get {
                return ResourceManager.GetString("SettingsBillNotificationsDetails", resourceCulture);
            }
        }
        
        public static string SettingsDevices {
            get {
                return ResourceManager.GetString("SettingsDevices", resourceCulture);
            }
        }
        
        public static string SettingsDiagnostics {
            get {
                return ResourceManager.GetString("SettingsDiagnostics", resourceCulture);
            }
        }
        
        public static string SettingsEmail {
            get {
                return ResourceManager.GetString("SettingsEmail", resourceCulture);
            }
        }
        
        public static string SettingsEmailDescription {
            get {
                return ResourceManager.GetString("SettingsEmailDescription", resourceCulture);
            }
        }
        
        public static string SettingsManage {
            get {
                return ResourceManager.GetString("SettingsManage", resourceCulture);
            }
        }
        
        public static string SettingsMarketingDescription {
            get {
                return ResourceManager.GetString("SettingsMarketingDescription", resourceCulture);
            }
        }
        
        public static string SettingsNotifications {
            get {
                return ResourceManager.GetString("SettingsNotifications", resourceCulture);
            }
        }
        
        public static string SettingsOffersDescription {
            get {
                return ResourceManager.GetString("SettingsOffersDescription", resourceCulture);
            }
        }
        
        public static string SettingsOffersDetails {
            get {
                return ResourceManager.GetString("SettingsOffersDetails", resourceCulture);
            }
        }
        
        public static string SettingsPaymentConfirmationsDescription {
            get {
                return ResourceManager.GetString("SettingsPaymentConfirmationsDescription", resourceCulture);
            }
        }
        
        public static string SettingsPaymentConfirmationsDetails {
            get {
                return ResourceManager.GetString("SettingsPaymentConfirmationsDetails", resourceCulture);
            }
        }
        
        public static string SettingsPin {
            get {
                return ResourceManager.GetString("SettingsPin", resourceCulture);
            }
        }
        
        public static string SettingsPinBiometrics {
            get {
                return ResourceManager.GetString("SettingsPinBiometrics", resourceCulture);
            }
        }
        
        public static string SettingsPrism {
            get {
                return ResourceManager.GetString("SettingsPrism", resourceCulture);
            }
        }
        
        public static string SettingsProductNewsDescription {
            get {
                return ResourceManager.GetString("SettingsProductNewsDescription", resourceCulture);
            }
        }
        
        public static string SettingsProductNewsDetails {
            get {
                return ResourceManager.GetString("SettingsProductNewsDetails", resourceCulture);
            }
        }
        
        public static string SettingsSignOut {
            get {
                return ResourceManager.GetString("SettingsSignOut", resourceCulture);
            }
        }
        
        public static string SettingsSignOutPrism {
            get {
                return ResourceManager.GetString("SettingsSignOutPrism", resourceCulture);
            }
        }
        
        public static string SettingsSounds {
            get {
                return ResourceManager.GetString("SettingsSounds", resourceCulture);
            }
        }
        
        public static string SettingsSubscription {
            get {
                return ResourceManager.GetString("SettingsSubscription", resourceCulture);
            }
        }
        
        public static string SettingsSubscriptionCanceled {
            get {
                return ResourceManager.GetString("SettingsSubscriptionCanceled", resourceCulture);
            }
        }
        
        public static string SettingsSubscriptionEnrolled {
            get {
                return ResourceManager.GetString("SettingsSubscriptionEnrolled", resourceCulture);
            }
        }
        
        public static string SettingsSubscriptionFree {
            get {
                return ResourceManager.GetString("SettingsSubscriptionFree", resourceCulture);
            }
        }
        
        public static string SettingsSubscriptionUnenrolled {
            get {
                return ResourceManager.GetString("SettingsSubscriptionUnenrolled", resourceCulture);
            }
        }
        
        public static string SettingsTheme {
            get {
                return ResourceManager.GetString("SettingsTheme", resourceCulture);
            }
        }
        
        public static string SettingsTipsDescription {
            get {
                return ResourceManager.GetString("SettingsTipsDescription", resourceCulture);
            }
        }
        
        public static string SettingsTipsDetails {
            get {
                return ResourceManager.GetString("SettingsTipsDetails", resourceCulture);
            }
        }
    }
}
