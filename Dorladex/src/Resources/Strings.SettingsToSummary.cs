namespace Dorladex.Resources {
    public partial class Strings {

        public static string SettingsTransactionsDescription {
            get {
                return ResourceManager.GetString("SettingsTransactionsDescription", resourceCulture);
            }
        }

        public static string ShardBarAvailable {
            get {
                return ResourceManager.GetString("ShardBarAvailable", resourceCulture);
            }
        }

        public static string ShardBarExpenses {
            get {
                return ResourceManager.GetString("ShardBarExpenses", resourceCulture);
            }
        }

        public static string ShardBarIncome {
            get {
                return ResourceManager.GetString("ShardBarIncome", resourceCulture);
            }
        }

        public static string ShardBarOutstanding {
            get {
                return ResourceManager.GetString("ShardBarOutstanding", resourceCulture);
            }
        }

        public static string ShardBarRemaining {
            get {
                return ResourceManager.GetString("ShardBarRemaining", resourceCulture);
            }
        }

        public static string ShardBillAmountNoticeDisabled {
            get {
                return ResourceManager.GetString("ShardBillAmountNoticeDisabled", resourceCulture);
            }
        }

        public static string ShardBillAmountNoticeMinimumDue {
            get {
                return ResourceManager.GetString("ShardBillAmountNoticeMinimumDue", resourceCulture);
            }
        }

        public static string ShardBillAmountNoticeReminder {
            get {
                return ResourceManager.GetString("ShardBillAmountNoticeReminder", resourceCulture);
            }
        }

        public static string ShardBillAmountNoticeReminderUpdateCommand {
            get {
                return ResourceManager.GetString("ShardBillAmountNoticeReminderUpdateCommand", resourceCulture);
            }
        }

        public static string ShardBillConfirmation {
            get {
                return ResourceManager.GetString("ShardBillConfirmation", resourceCulture);
            }
        }

        public static string ShardBillDetailsDue {
            get {
                return ResourceManager.GetString("ShardBillDetailsDue", resourceCulture);
            }
        }

        public static string ShardBillDetailsPaid {
            get {
                return ResourceManager.GetString("ShardBillDetailsPaid", resourceCulture);
            }
        }

        public static string ShardBillDetailsPastDue {
            get {
                return ResourceManager.GetString("ShardBillDetailsPastDue", resourceCulture);
            }
        }

        public static string ShardBillDetailsPastDueLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsPastDueLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsPastDueOne {
            get {
                return ResourceManager.GetString("ShardBillDetailsPastDueOne", resourceCulture);
            }
        }

        public static string ShardBillDetailsPastDueOneLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsPastDueOneLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlanned {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlanned", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedPast {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedPast", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedPastLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedPastLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedPastOne {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedPastOne", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedPastOneLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedPastOneLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedToday {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedToday", resourceCulture);
            }
        }

        public static string ShardBillDetailsPlannedTodayLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsPlannedTodayLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsScheduled {
            get {
                return ResourceManager.GetString("ShardBillDetailsScheduled", resourceCulture);
            }
        }

        public static string ShardBillDetailsScheduledTime {
            get {
                return ResourceManager.GetString("ShardBillDetailsScheduledTime", resourceCulture);
            }
        }

        public static string ShardBillDetailsScheduledTimeLong {
            get {
                return ResourceManager.GetString("ShardBillDetailsScheduledTimeLong", resourceCulture);
            }
        }

        public static string ShardBillDetailsSkipped {
            get {
                return ResourceManager.GetString("ShardBillDetailsSkipped", resourceCulture);
            }
        }

        public static string ShardBillDismissedFull {
            get {
                return ResourceManager.GetString("ShardBillDismissedFull", resourceCulture);
            }
        }

        public static string ShardBillDue {
            get {
                return ResourceManager.GetString("ShardBillDue", resourceCulture);
            }
        }

        public static string ShardBillMinimumPaid {
            get {
                return ResourceManager.GetString("ShardBillMinimumPaid", resourceCulture);
            }
        }

        public static string ShardBillPaid {
            get {
                return ResourceManager.GetString("ShardBillPaid", resourceCulture);
            }
        }

        public static string ShardBillSkipped {
            get {
                return ResourceManager.GetString("ShardBillSkipped", resourceCulture);
            }
        }

        public static string ShardBillSkippedFull {
            get {
                return ResourceManager.GetString("ShardBillSkippedFull", resourceCulture);
            }
        }

        public static string ShardDatePickerDue {
            get {
                return ResourceManager.GetString("ShardDatePickerDue", resourceCulture);
            }
        }

        public static string ShardDatePickerPayday {
            get {
                return ResourceManager.GetString("ShardDatePickerPayday", resourceCulture);
            }
        }

        public static string ShardDatePickerToday {
            get {
                return ResourceManager.GetString("ShardDatePickerToday", resourceCulture);
            }
        }

        public static string ShardMonthFuture {
            get {
                return ResourceManager.GetString("ShardMonthFuture", resourceCulture);
            }
        }

        public static string ShardMonthHistoric {
            get {
                return ResourceManager.GetString("ShardMonthHistoric", resourceCulture);
            }
        }

        public static string ShardPaystubDetailsSkipped {
            get {
                return ResourceManager.GetString("ShardPaystubDetailsSkipped", resourceCulture);
            }
        }

        public static string ShardProofsValid {
            get {
                return ResourceManager.GetString("ShardProofsValid", resourceCulture);
            }
        }

        public static string ShardProofsValidServiceDescription {
            get {
                return ResourceManager.GetString("ShardProofsValidServiceDescription", resourceCulture);
            }
        }

        public static string ShardSectionChecklist {
            get {
                return ResourceManager.GetString("ShardSectionChecklist", resourceCulture);
            }
        }

        public static string ShardSectionDayFutureEmpty {
            get {
                return ResourceManager.GetString("ShardSectionDayFutureEmpty", resourceCulture);
            }
        }

        public static string ShardSectionDayPastEmpty {
            get {
                return ResourceManager.GetString("ShardSectionDayPastEmpty", resourceCulture);
            }
        }

        public static string ShardSectionEarlierLastWeek {
            get {
                return ResourceManager.GetString("ShardSectionEarlierLastWeek", resourceCulture);
            }
        }

        public static string ShardSectionEarlierMonth {
            get {
                return ResourceManager.GetString("ShardSectionEarlierMonth", resourceCulture);
            }
        }

        public static string ShardSectionEarlierToday {
            get {
                return ResourceManager.GetString("ShardSectionEarlierToday", resourceCulture);
            }
        }

        public static string ShardSectionEarlierWeek {
            get {
                return ResourceManager.GetString("ShardSectionEarlierWeek", resourceCulture);
            }
        }

        public static string ShardSectionLaterThisWeek {
            get {
                return ResourceManager.GetString("ShardSectionLaterThisWeek", resourceCulture);
            }
        }

        public static string ShardSectionNextMonth {
            get {
                return ResourceManager.GetString("ShardSectionNextMonth", resourceCulture);
            }
        }

        public static string ShardSectionNextWeek {
            get {
                return ResourceManager.GetString("ShardSectionNextWeek", resourceCulture);
            }
        }

        public static string ShardSectionProofsValid {
            get {
                return ResourceManager.GetString("ShardSectionProofsValid", resourceCulture);
            }
        }

        public static string ShardSectionSuggestions {
            get {
                return ResourceManager.GetString("ShardSectionSuggestions", resourceCulture);
            }
        }

        public static string ShardSectionThisMonth {
            get {
                return ResourceManager.GetString("ShardSectionThisMonth", resourceCulture);
            }
        }

        public static string ShardSectionThisWeek {
            get {
                return ResourceManager.GetString("ShardSectionThisWeek", resourceCulture);
            }
        }

        public static string ShardSectionToday {
            get {
                return ResourceManager.GetString("ShardSectionToday", resourceCulture);
            }
        }

        public static string ShardSectionTodayEmpty {
            get {
                return ResourceManager.GetString("ShardSectionTodayEmpty", resourceCulture);
            }
        }

        public static string ShardSliderMaximum {
            get {
                return ResourceManager.GetString("ShardSliderMaximum", resourceCulture);
            }
        }

        public static string ShardSliderMinimum {
            get {
                return ResourceManager.GetString("ShardSliderMinimum", resourceCulture);
            }
        }

        public static string ShardSliderMinimumDue {
            get {
                return ResourceManager.GetString("ShardSliderMinimumDue", resourceCulture);
            }
        }

        public static string ShardSuggestionCategoryDescription {
            get {
                return ResourceManager.GetString("ShardSuggestionCategoryDescription", resourceCulture);
            }
        }

        public static string ShardSuggestionReminderDescription {
            get {
                return ResourceManager.GetString("ShardSuggestionReminderDescription", resourceCulture);
            }
        }

        public static string ShardSuggestionServiceDescription {
            get {
                return ResourceManager.GetString("ShardSuggestionServiceDescription", resourceCulture);
            }
        }

        public static string ShardSuggestionUserDescription {
            get {
                return ResourceManager.GetString("ShardSuggestionUserDescription", resourceCulture);
            }
        }

        public static string ShardSynced {
            get {
                return ResourceManager.GetString("ShardSynced", resourceCulture);
            }
        }

        public static string ShardSyncedDescription {
            get {
                return ResourceManager.GetString("ShardSyncedDescription", resourceCulture);
            }
        }

        public static string ShardSyncing {
            get {
                return ResourceManager.GetString("ShardSyncing", resourceCulture);
            }
        }

        public static string ShardSyncingCompleted {
            get {
                return ResourceManager.GetString("ShardSyncingCompleted", resourceCulture);
            }
        }

        public static string ShardSyncingCompletedError {
            get {
                return ResourceManager.GetString("ShardSyncingCompletedError", resourceCulture);
            }
        }

        public static string ShardSyncingServiceCompletedDescription {
            get {
                return ResourceManager.GetString("ShardSyncingServiceCompletedDescription", resourceCulture);
            }
        }

        public static string ShardSyncingServiceDescription {
            get {
                return ResourceManager.GetString("ShardSyncingServiceDescription", resourceCulture);
            }
        }

        public static string ShardUnsynced {
            get {
                return ResourceManager.GetString("ShardUnsynced", resourceCulture);
            }
        }

        public static string ShardUnsyncedServiceDescription {
            get {
                return ResourceManager.GetString("ShardUnsyncedServiceDescription", resourceCulture);
            }
        }

        public static string ShardsDatePickerWarning {
            get {
                return ResourceManager.GetString("ShardsDatePickerWarning", resourceCulture);
            }
        }

        public static string ShardsEmptyDescription {
            get {
                return ResourceManager.GetString("ShardsEmptyDescription", resourceCulture);
            }
        }

        public static string ShardsEmptyErrorDescription {
            get {
                return ResourceManager.GetString("ShardsEmptyErrorDescription", resourceCulture);
            }
        }

        public static string ShardsEmptyFutureDescription {
            get {
                return ResourceManager.GetString("ShardsEmptyFutureDescription", resourceCulture);
            }
        }

        public static string ShardsEmptyHistoricDescription {
            get {
                return ResourceManager.GetString("ShardsEmptyHistoricDescription", resourceCulture);
            }
        }

        public static string ShardsFutureToolTip {
            get {
                return ResourceManager.GetString("ShardsFutureToolTip", resourceCulture);
            }
        }

        public static string ShardsHistoricToolTip {
            get {
                return ResourceManager.GetString("ShardsHistoricToolTip", resourceCulture);
            }
        }

        public static string ShardsSliderMinimumWarning {
            get {
                return ResourceManager.GetString("ShardsSliderMinimumWarning", resourceCulture);
            }
        }

        public static string ShardsToolTip {
            get {
                return ResourceManager.GetString("ShardsToolTip", resourceCulture);
            }
        }

        public static string ShareArticleTitleFormat {
            get {
                return ResourceManager.GetString("ShareArticleTitleFormat", resourceCulture);
            }
        }

        public static string ShareEmail {
            get {
                return ResourceManager.GetString("ShareEmail", resourceCulture);
            }
        }

        public static string ShareFacebook {
            get {
                return ResourceManager.GetString("ShareFacebook", resourceCulture);
            }
        }

        public static string ShareMore {
            get {
                return ResourceManager.GetString("ShareMore", resourceCulture);
            }
        }

        public static string ShareSendStatement {
            get {
                return ResourceManager.GetString("ShareSendStatement", resourceCulture);
            }
        }

        public static string ShareText {
            get {
                return ResourceManager.GetString("ShareText", resourceCulture);
            }
        }

        public static string ShareTwitter {
            get {
                return ResourceManager.GetString("ShareTwitter", resourceCulture);
            }
        }

        public static string ShareViewStatementInOtherApp {
            get {
                return ResourceManager.GetString("ShareViewStatementInOtherApp", resourceCulture);
            }
        }

        public static string SignInPassword {
            get {
                return ResourceManager.GetString("SignInPassword", resourceCulture);
            }
        }

        public static string SignInResetPassword {
            get {
                return ResourceManager.GetString("SignInResetPassword", resourceCulture);
            }
        }

        public static string SignInResetPasswordConfirm {
            get {
                return ResourceManager.GetString("SignInResetPasswordConfirm", resourceCulture);
            }
        }

        public static string SignInResetPasswordDescription {
            get {
                return ResourceManager.GetString("SignInResetPasswordDescription", resourceCulture);
            }
        }

        public static string SignInResetPasswordTitle {
            get {
                return ResourceManager.GetString("SignInResetPasswordTitle", resourceCulture);
            }
        }

        public static string SignInTitle {
            get {
                return ResourceManager.GetString("SignInTitle", resourceCulture);
            }
        }

        public static string SignInUsername {
            get {
                return ResourceManager.GetString("SignInUsername", resourceCulture);
            }
        }

        public static string SignOutConfirm {
            get {
                return ResourceManager.GetString("SignOutConfirm", resourceCulture);
            }
        }

        public static string SignOutDescription {
            get {
                return ResourceManager.GetString("SignOutDescription", resourceCulture);
            }
        }

        public static string SignOutDeviceConfirm {
            get {
                return ResourceManager.GetString("SignOutDeviceConfirm", resourceCulture);
            }
        }

        public static string SignOutDeviceDescription {
            get {
                return ResourceManager.GetString("SignOutDeviceDescription", resourceCulture);
            }
        }

        public static string SignOutDeviceLocalDescription {
            get {
                return ResourceManager.GetString("SignOutDeviceLocalDescription", resourceCulture);
            }
        }

        public static string SignOutDeviceTitle {
            get {
                return ResourceManager.GetString("SignOutDeviceTitle", resourceCulture);
            }
        }

        public static string SignOutTitle {
            get {
                return ResourceManager.GetString("SignOutTitle", resourceCulture);
            }
        }

        public static string SignUpDescription {
            get {
                return ResourceManager.GetString("SignUpDescription", resourceCulture);
            }
        }

        public static string SignUpDescriptionAnonymous {
            get {
                return ResourceManager.GetString("SignUpDescriptionAnonymous", resourceCulture);
            }
        }

        public static string SignUpDescriptionPrompt {
            get {
                return ResourceManager.GetString("SignUpDescriptionPrompt", resourceCulture);
            }
        }

        public static string SignUpDescriptionUpdate {
            get {
                return ResourceManager.GetString("SignUpDescriptionUpdate", resourceCulture);
            }
        }

        public static string SignUpEnableNotifications {
            get {
                return ResourceManager.GetString("SignUpEnableNotifications", resourceCulture);
            }
        }

        public static string SignUpPassword {
            get {
                return ResourceManager.GetString("SignUpPassword", resourceCulture);
            }
        }

        public static string SignUpPendingDescription {
            get {
                return ResourceManager.GetString("SignUpPendingDescription", resourceCulture);
            }
        }

        public static string SignUpTerms {
            get {
                return ResourceManager.GetString("SignUpTerms", resourceCulture);
            }
        }

        public static string SignUpTitle {
            get {
                return ResourceManager.GetString("SignUpTitle", resourceCulture);
            }
        }

        public static string SignUpTitleUpdate {
            get {
                return ResourceManager.GetString("SignUpTitleUpdate", resourceCulture);
            }
        }

        public static string SignUpUsername {
            get {
                return ResourceManager.GetString("SignUpUsername", resourceCulture);
            }
        }

        public static string SignUpZipCode {
            get {
                return ResourceManager.GetString("SignUpZipCode", resourceCulture);
            }
        }

        public static string SigningOut {
            get {
                return ResourceManager.GetString("SigningOut", resourceCulture);
            }
        }

        public static string SkipConfirm {
            get {
                return ResourceManager.GetString("SkipConfirm", resourceCulture);
            }
        }

        public static string SkipDescription {
            get {
                return ResourceManager.GetString("SkipDescription", resourceCulture);
            }
        }

        public static string SkipTitle {
            get {
                return ResourceManager.GetString("SkipTitle", resourceCulture);
            }
        }

        public static string SkipUnknownDescription {
            get {
                return ResourceManager.GetString("SkipUnknownDescription", resourceCulture);
            }
        }

        public static string Skipped {
            get {
                return ResourceManager.GetString("Skipped", resourceCulture);
            }
        }

        public static string SortAccountsName {
            get {
                return ResourceManager.GetString("SortAccountsName", resourceCulture);
            }
        }

        public static string SortAccountsType {
            get {
                return ResourceManager.GetString("SortAccountsType", resourceCulture);
            }
        }

        public static string SortBillersName {
            get {
                return ResourceManager.GetString("SortBillersName", resourceCulture);
            }
        }

        public static string SortBillersType {
            get {
                return ResourceManager.GetString("SortBillersType", resourceCulture);
            }
        }

        public static string SoundsDescription {
            get {
                return ResourceManager.GetString("SoundsDescription", resourceCulture);
            }
        }

        public static string SoundsOptionName {
            get {
                return ResourceManager.GetString("SoundsOptionName", resourceCulture);
            }
        }

        public static string SoundsTitle {
            get {
                return ResourceManager.GetString("SoundsTitle", resourceCulture);
            }
        }

        public static string StartAlreadyHaveAnAccount {
            get {
                return ResourceManager.GetString("StartAlreadyHaveAnAccount", resourceCulture);
            }
        }

        public static string StartDescription {
            get {
                return ResourceManager.GetString("StartDescription", resourceCulture);
            }
        }

        public static string StartZipCodeDescription {
            get {
                return ResourceManager.GetString("StartZipCodeDescription", resourceCulture);
            }
        }

        public static string StatementDownloadedMessage {
            get {
                return ResourceManager.GetString("StatementDownloadedMessage", resourceCulture);
            }
        }

        public static string StatementDownloadingMessage {
            get {
                return ResourceManager.GetString("StatementDownloadingMessage", resourceCulture);
            }
        }

        public static string StatementError {
            get {
                return ResourceManager.GetString("StatementError", resourceCulture);
            }
        }

        public static string StatementShareTitle {
            get {
                return ResourceManager.GetString("StatementShareTitle", resourceCulture);
            }
        }

        public static string StatementsEmptyMainText {
            get {
                return ResourceManager.GetString("StatementsEmptyMainText", resourceCulture);
            }
        }

        public static string StatementsEmptyText {
            get {
                return ResourceManager.GetString("StatementsEmptyText", resourceCulture);
            }
        }

        public static string StatementsEnrollButtonText {
            get {
                return ResourceManager.GetString("StatementsEnrollButtonText", resourceCulture);
            }
        }

        public static string StatementsEnrollMainText {
            get {
                return ResourceManager.GetString("StatementsEnrollMainText", resourceCulture);
            }
        }

        public static string StatementsEnrollSubText {
            get {
                return ResourceManager.GetString("StatementsEnrollSubText", resourceCulture);
            }
        }

        public static string StatementsHeader {
            get {
                return ResourceManager.GetString("StatementsHeader", resourceCulture);
            }
        }

        public static string StatementsNotFoundHeader {
            get {
                return ResourceManager.GetString("StatementsNotFoundHeader", resourceCulture);
            }
        }

        public static string StatementsNotFoundMessage {
            get {
                return ResourceManager.GetString("StatementsNotFoundMessage", resourceCulture);
            }
        }

        public static string StatementsSyncingHeader {
            get {
                return ResourceManager.GetString("StatementsSyncingHeader", resourceCulture);
            }
        }

        public static string StatementsSyncingMessage {
            get {
                return ResourceManager.GetString("StatementsSyncingMessage", resourceCulture);
            }
        }

        public static string StayUpToDate {
            get {
                return ResourceManager.GetString("StayUpToDate", resourceCulture);
            }
        }

        public static string SubServiceAdvancedSettingsUpdated {
            get {
                return ResourceManager.GetString("SubServiceAdvancedSettingsUpdated", resourceCulture);
            }
        }

        public static string SubServiceAdvancedSettingsUpdatedTitle {
            get {
                return ResourceManager.GetString("SubServiceAdvancedSettingsUpdatedTitle", resourceCulture);
            }
        }

        public static string SubServiceBalancesHidden {
            get {
                return ResourceManager.GetString("SubServiceBalancesHidden", resourceCulture);
            }
        }

        public static string SubServiceBankAutomaticPayment {
            get {
                return ResourceManager.GetString("SubServiceBankAutomaticPayment", resourceCulture);
            }
        }

        public static string SubServiceBankAutomaticPaymentConfirm {
            get {
                return ResourceManager.GetString("SubServiceBankAutomaticPaymentConfirm", resourceCulture);
            }
        }

        public static string SubServiceBankAutomaticPaymentDescription {
            get {
                return ResourceManager.GetString("SubServiceBankAutomaticPaymentDescription", resourceCulture);
            }
        }

        public static string SubServiceBillsBalancesHidden {
            get {
                return ResourceManager.GetString("SubServiceBillsBalancesHidden", resourceCulture);
            }
        }

        public static string SubServiceBillsHidden {
            get {
                return ResourceManager.GetString("SubServiceBillsHidden", resourceCulture);
            }
        }

        public static string SubServiceLastPaidFormat {
            get {
                return ResourceManager.GetString("SubServiceLastPaidFormat", resourceCulture);
            }
        }

        public static string SubServiceListTitle {
            get {
                return ResourceManager.GetString("SubServiceListTitle", resourceCulture);
            }
        }

        public static string SubServicePaidBillNotifications {
            get {
                return ResourceManager.GetString("SubServicePaidBillNotifications", resourceCulture);
            }
        }

        public static string SubServicePaidBillNotificationsDescription {
            get {
                return ResourceManager.GetString("SubServicePaidBillNotificationsDescription", resourceCulture);
            }
        }

        public static string SubServiceRemoved {
            get {
                return ResourceManager.GetString("SubServiceRemoved", resourceCulture);
            }
        }

        public static string SubServiceTitle {
            get {
                return ResourceManager.GetString("SubServiceTitle", resourceCulture);
            }
        }

        public static string SubServicesHiddenMultiple {
            get {
                return ResourceManager.GetString("SubServicesHiddenMultiple", resourceCulture);
            }
        }

        public static string SubServicesHiddenSingle {
            get {
                return ResourceManager.GetString("SubServicesHiddenSingle", resourceCulture);
            }
        }

        public static string SubServicesHideBalanceConfirmation {
            get {
                return ResourceManager.GetString("SubServicesHideBalanceConfirmation", resourceCulture);
            }
        }

        public static string SubServicesHideBillConfirmation {
            get {
                return ResourceManager.GetString("SubServicesHideBillConfirmation", resourceCulture);
            }
        }

        public static string SubServicesHideConfirmationTitle {
            get {
                return ResourceManager.GetString("SubServicesHideConfirmationTitle", resourceCulture);
            }
        }

        public static string SubscribeConfirmDescription {
            get {
                return ResourceManager.GetString("SubscribeConfirmDescription", resourceCulture);
            }
        }

        public static string SubscribeConfirmTitle {
            get {
                return ResourceManager.GetString("SubscribeConfirmTitle", resourceCulture);
            }
        }

        public static string SubscribedDescription {
            get {
                return ResourceManager.GetString("SubscribedDescription", resourceCulture);
            }
        }

        public static string SubscribedTitle {
            get {
                return ResourceManager.GetString("SubscribedTitle", resourceCulture);
            }
        }

        public static string SubscriptionAccountUpdated {
            get {
                return ResourceManager.GetString("SubscriptionAccountUpdated", resourceCulture);
            }
        }

        public static string SubscriptionAmountMonthFormat {
            get {
                return ResourceManager.GetString("SubscriptionAmountMonthFormat", resourceCulture);
            }
        }

        public static string SubscriptionAmountYearFormat {
            get {
                return ResourceManager.GetString("SubscriptionAmountYearFormat", resourceCulture);
            }
        }

        public static string SubscriptionChargeError {
            get {
                return ResourceManager.GetString("SubscriptionChargeError", resourceCulture);
            }
        }

        public static string SubscriptionDescription {
            get {
                return ResourceManager.GetString("SubscriptionDescription", resourceCulture);
            }
        }

        public static string SubscriptionDisabledDescription {
            get {
                return ResourceManager.GetString("SubscriptionDisabledDescription", resourceCulture);
            }
        }

        public static string SubscriptionDueDateActiveSubtitle {
            get {
                return ResourceManager.GetString("SubscriptionDueDateActiveSubtitle", resourceCulture);
            }
        }

        public static string SubscriptionDueDateNextSubtitle {
            get {
                return ResourceManager.GetString("SubscriptionDueDateNextSubtitle", resourceCulture);
            }
        }

        public static string SubscriptionExpires {
            get {
                return ResourceManager.GetString("SubscriptionExpires", resourceCulture);
            }
        }

        public static string SubscriptionNotActive {
            get {
                return ResourceManager.GetString("SubscriptionNotActive", resourceCulture);
            }
        }

        public static string SubscriptionPaymentAccount {
            get {
                return ResourceManager.GetString("SubscriptionPaymentAccount", resourceCulture);
            }
        }

        public static string SubscriptionRenewalNoAccount {
            get {
                return ResourceManager.GetString("SubscriptionRenewalNoAccount", resourceCulture);
            }
        }

        public static string SubscriptionStatus {
            get {
                return ResourceManager.GetString("SubscriptionStatus", resourceCulture);
            }
        }

        public static string SubscriptionTitle {
            get {
                return ResourceManager.GetString("SubscriptionTitle", resourceCulture);
            }
        }

        public static string SubtypeAmericanExpress {
            get {
                return ResourceManager.GetString("SubtypeAmericanExpress", resourceCulture);
            }
        }

        public static string SubtypeApplePay {
            get {
                return ResourceManager.GetString("SubtypeApplePay", resourceCulture);
            }
        }

        public static string SubtypeApplePaySubtitle {
            get {
                return ResourceManager.GetString("SubtypeApplePaySubtitle", resourceCulture);
            }
        }

        public static string SubtypeChecking {
            get {
                return ResourceManager.GetString("SubtypeChecking", resourceCulture);
            }
        }

        public static string SubtypeCheckingOrSavings {
            get {
                return ResourceManager.GetString("SubtypeCheckingOrSavings", resourceCulture);
            }
        }

        public static string SubtypeDiscover {
            get {
                return ResourceManager.GetString("SubtypeDiscover", resourceCulture);
            }
        }

        public static string SubtypeGooglePay {
            get {
                return ResourceManager.GetString("SubtypeGooglePay", resourceCulture);
            }
        }

        public static string SubtypeGooglePaySubtitle {
            get {
                return ResourceManager.GetString("SubtypeGooglePaySubtitle", resourceCulture);
            }
        }

        public static string SubtypeMasterCard {
            get {
                return ResourceManager.GetString("SubtypeMasterCard", resourceCulture);
            }
        }

        public static string SubtypeNewAmericanExpress {
            get {
                return ResourceManager.GetString("SubtypeNewAmericanExpress", resourceCulture);
            }
        }

        public static string SubtypeNewAmericanExpressSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewAmericanExpressSubtitle", resourceCulture);
            }
        }

        public static string SubtypeNewChecking {
            get {
                return ResourceManager.GetString("SubtypeNewChecking", resourceCulture);
            }
        }

        public static string SubtypeNewCheckingSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewCheckingSubtitle", resourceCulture);
            }
        }

        public static string SubtypeNewDiscover {
            get {
                return ResourceManager.GetString("SubtypeNewDiscover", resourceCulture);
            }
        }

        public static string SubtypeNewDiscoverSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewDiscoverSubtitle", resourceCulture);
            }
        }

        public static string SubtypeNewMasterCard {
            get {
                return ResourceManager.GetString("SubtypeNewMasterCard", resourceCulture);
            }
        }

        public static string SubtypeNewMasterCardSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewMasterCardSubtitle", resourceCulture);
            }
        }

        public static string SubtypeNewSavings {
            get {
                return ResourceManager.GetString("SubtypeNewSavings", resourceCulture);
            }
        }

        public static string SubtypeNewSavingsSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewSavingsSubtitle", resourceCulture);
            }
        }

        public static string SubtypeNewVisa {
            get {
                return ResourceManager.GetString("SubtypeNewVisa", resourceCulture);
            }
        }

        public static string SubtypeNewVisaSubtitle {
            get {
                return ResourceManager.GetString("SubtypeNewVisaSubtitle", resourceCulture);
            }
        }

        public static string SubtypePayPal {
            get {
                return ResourceManager.GetString("SubtypePayPal", resourceCulture);
            }
        }

        public static string SubtypePayPalSubtitle {
            get {
                return ResourceManager.GetString("SubtypePayPalSubtitle", resourceCulture);
            }
        }

        public static string SubtypeSavings {
            get {
                return ResourceManager.GetString("SubtypeSavings", resourceCulture);
            }
        }

        public static string SubtypeVisa {
            get {
                return ResourceManager.GetString("SubtypeVisa", resourceCulture);
            }
        }

        public static string SubtypeVisaOrMasterCard {
            get {
                return ResourceManager.GetString("SubtypeVisaOrMasterCard", resourceCulture);
            }
        }

        public static string SubtypeVisaOrMasterCardOrDiscoverOrAmericanExpress {
            get {
                return ResourceManager.GetString("SubtypeVisaOrMasterCardOrDiscoverOrAmericanExpress", resourceCulture);
            }
        }

        public static string SuggestNewServiceTitle {
            get {
                return ResourceManager.GetString("SuggestNewServiceTitle", resourceCulture);
            }
        }

        public static string Suggestions {
            get {
                return ResourceManager.GetString("Suggestions", resourceCulture);
            }
        }

        public static string SuggestionsTitle {
            get {
                return ResourceManager.GetString("SuggestionsTitle", resourceCulture);
            }
        }

        public static string SummaryAccessed {
            get {
                return ResourceManager.GetString("SummaryAccessed", resourceCulture);
            }
        }
    }
}
