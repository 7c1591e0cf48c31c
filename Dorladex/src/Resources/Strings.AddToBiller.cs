using Java.Interop;
using Android.Runtime;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Dorladex.Resources
{
	public partial class Strings {
		public static string AddServiceSuggestionOperationPending {
			get {
				return ResourceManager.GetString("AddServiceSuggestionOperationPending", resourceCulture);
			}
		}

		public static string AddServiceSuggestionSearchTitle {
			get {
				return ResourceManager.GetString("AddServiceSuggestionSearchTitle", resourceCulture);
			}
		}

		public static string AddServiceSyncingTimeout {
			get {
				return ResourceManager.GetString("AddServiceSyncingTimeout", resourceCulture);
			}
		}

		public static string AddServiceTitle {
			get {
				return ResourceManager.GetString("AddServiceTitle", resourceCulture);
			}
		}

		public static string AddServiceUserSuggestionDescription {
			get {
				return ResourceManager.GetString("AddServiceUserSuggestionDescription", resourceCulture);
			}
		}

		public static string AddServicesTitle {
			get {
				return ResourceManager.GetString("AddServicesTitle", resourceCulture);
			}
		}

		public static string AddedFormat {
			get {
				return ResourceManager.GetString("AddedFormat", resourceCulture);
			}
		}

		public static string AddedServiceTitle {
			get {
				return ResourceManager.GetString("AddedServiceTitle", resourceCulture);
			}
		}

		public static string AddedShortFormat {
			get {
				return ResourceManager.GetString("AddedShortFormat", resourceCulture);
			}
		}

		public static string AddressAddress1 {
			get {
				return ResourceManager.GetString("AddressAddress1", resourceCulture);
			}
		}

		public static string AddressAddress2 {
			get {
				return ResourceManager.GetString("AddressAddress2", resourceCulture);
			}
		}

		public static string AddressBusinessDescription {
			get {
				return ResourceManager.GetString("AddressBusinessDescription", resourceCulture);
			}
		}

		public static string AddressCity {
			get {
				return ResourceManager.GetString("AddressCity", resourceCulture);
			}
		}

		public static string AddressDescription {
			get {
				return ResourceManager.GetString("AddressDescription", resourceCulture);
			}
		}

		public static string AddressState {
			get {
				return ResourceManager.GetString("AddressState", resourceCulture);
			}
		}

		public static string AddressZipCode {
			get {
				return ResourceManager.GetString("AddressZipCode", resourceCulture);
			}
		}

		public static string AdjustAmountDueTitle {
			get {
				return ResourceManager.GetString("AdjustAmountDueTitle", resourceCulture);
			}
		}

		public static string AdjustDueDateTitle {
			get {
				return ResourceManager.GetString("AdjustDueDateTitle", resourceCulture);
			}
		}

		public static string AdvancedTitle {
			get {
				return ResourceManager.GetString("AdvancedTitle", resourceCulture);
			}
		}

		public static string ArchivePaydayConfirm {
			get {
				return ResourceManager.GetString("ArchivePaydayConfirm", resourceCulture);
			}
		}

		public static string ArchivePaydayDescription {
			get {
				return ResourceManager.GetString("ArchivePaydayDescription", resourceCulture);
			}
		}

		public static string ArchivePaydayTitle {
			get {
				return ResourceManager.GetString("ArchivePaydayTitle", resourceCulture);
			}
		}

		public static string ArchiveReminderConfirm {
			get {
				return ResourceManager.GetString("ArchiveReminderConfirm", resourceCulture);
			}
		}

		public static string ArchiveReminderDescriptionFormat {
			get {
				return ResourceManager.GetString("ArchiveReminderDescriptionFormat", resourceCulture);
			}
		}

		public static string ArchiveReminderTitle {
			get {
				return ResourceManager.GetString("ArchiveReminderTitle", resourceCulture);
			}
		}

		public static string ArchiveServiceConfirm {
			get {
				return ResourceManager.GetString("ArchiveServiceConfirm", resourceCulture);
			}
		}

		public static string ArchiveServiceDescriptionFormat {
			get {
				return ResourceManager.GetString("ArchiveServiceDescriptionFormat", resourceCulture);
			}
		}

		public static string ArchiveServiceTitle {
			get {
				return ResourceManager.GetString("ArchiveServiceTitle", resourceCulture);
			}
		}

		public static string Archived {
			get {
				return ResourceManager.GetString("Archived", resourceCulture);
			}
		}

		public static string AreYouSure {
			get {
				return ResourceManager.GetString("AreYouSure", resourceCulture);
			}
		}

		public static string ArticleTitleFormat {
			get {
				return ResourceManager.GetString("ArticleTitleFormat", resourceCulture);
			}
		}

		public static string ArticlesError {
			get {
				return ResourceManager.GetString("ArticlesError", resourceCulture);
			}
		}

		public static string ArticlesNone {
			get {
				return ResourceManager.GetString("ArticlesNone", resourceCulture);
			}
		}

		public static string AskIntentDescription {
			get {
				return ResourceManager.GetString("AskIntentDescription", resourceCulture);
			}
		}

		public static string AskIntentSubtitle {
			get {
				return ResourceManager.GetString("AskIntentSubtitle", resourceCulture);
			}
		}

		public static string AskIntentTitle {
			get {
				return ResourceManager.GetString("AskIntentTitle", resourceCulture);
			}
		}

		public static string AskPermissionDetectScreenshotDescription {
			get {
				return ResourceManager.GetString("AskPermissionDetectScreenshotDescription", resourceCulture);
			}
		}

		public static string AskPermissionDetectScreenshotUnsupportedAndroidDescription {
			get {
				return ResourceManager.GetString("AskPermissionDetectScreenshotUnsupportedAndroidDescription", resourceCulture);
			}
		}

		public static string AskPermissionTitle {
			get {
				return ResourceManager.GetString("AskPermissionTitle", resourceCulture);
			}
		}

		public static string AskPermissionUnsupportedTitle {
			get {
				return ResourceManager.GetString("AskPermissionUnsupportedTitle", resourceCulture);
			}
		}

		public static string AttentionRequired {
			get {
				return ResourceManager.GetString("AttentionRequired", resourceCulture);
			}
		}

		public static string AutoFillUrl {
			get {
				return ResourceManager.GetString("AutoFillUrl", resourceCulture);
			}
		}

		public static string AutoPayAcceptTermsBankDescription {
			get {
				return ResourceManager.GetString("AutoPayAcceptTermsBankDescription", resourceCulture);
			}
		}

		public static string AutoPayAcceptTermsCardDescription {
			get {
				return ResourceManager.GetString("AutoPayAcceptTermsCardDescription", resourceCulture);
			}
		}

		public static string AutoPayAmountDetailsCurrentFormat {
			get {
				return ResourceManager.GetString("AutoPayAmountDetailsCurrentFormat", resourceCulture);
			}
		}

		public static string AutoPayAmountDetailsNoAmountFormat {
			get {
				return ResourceManager.GetString("AutoPayAmountDetailsNoAmountFormat", resourceCulture);
			}
		}

		public static string AutoPayAmountDetailsNoAmountMarkFormat {
			get {
				return ResourceManager.GetString("AutoPayAmountDetailsNoAmountMarkFormat", resourceCulture);
			}
		}

		public static string AutoPayAmountDetailsPastFormat {
			get {
				return ResourceManager.GetString("AutoPayAmountDetailsPastFormat", resourceCulture);
			}
		}

		public static string AutoPayAmountDetailsReminderFormat {
			get {
				return ResourceManager.GetString("AutoPayAmountDetailsReminderFormat", resourceCulture);
			}
		}

		public static string AutoPayAmountDue {
			get {
				return ResourceManager.GetString("AutoPayAmountDue", resourceCulture);
			}
		}

		public static string AutoPayAmountDueText {
			get {
				return ResourceManager.GetString("AutoPayAmountDueText", resourceCulture);
			}
		}

		public static string AutoPayBalance {
			get {
				return ResourceManager.GetString("AutoPayBalance", resourceCulture);
			}
		}

		public static string AutoPayBalanceText {
			get {
				return ResourceManager.GetString("AutoPayBalanceText", resourceCulture);
			}
		}

		public static string AutoPayBillerAutopay {
			get {
				return ResourceManager.GetString("AutoPayBillerAutopay", resourceCulture);
			}
		}

		public static string AutoPayBillerEnrolledFormat {
			get {
				return ResourceManager.GetString("AutoPayBillerEnrolledFormat", resourceCulture);
			}
		}

		public static string AutoPayBillerGroupTitle {
			get {
				return ResourceManager.GetString("AutoPayBillerGroupTitle", resourceCulture);
			}
		}

		public static string AutoPayBummer {
			get {
				return ResourceManager.GetString("AutoPayBummer", resourceCulture);
			}
		}

		public static string AutoPayCancelBillFormat {
			get {
				return ResourceManager.GetString("AutoPayCancelBillFormat", resourceCulture);
			}
		}

		public static string AutoPayCancelMarkDescription {
			get {
				return ResourceManager.GetString("AutoPayCancelMarkDescription", resourceCulture);
			}
		}

		public static string AutoPayCancelPrismDescription {
			get {
				return ResourceManager.GetString("AutoPayCancelPrismDescription", resourceCulture);
			}
		}

		public static string AutoPayConfigureTitle {
			get {
				return ResourceManager.GetString("AutoPayConfigureTitle", resourceCulture);
			}
		}

		public static string AutoPayConfirmTitle {
			get {
				return ResourceManager.GetString("AutoPayConfirmTitle", resourceCulture);
			}
		}

		public static string AutoPayDateDetailsCurrentFormat {
			get {
				return ResourceManager.GetString("AutoPayDateDetailsCurrentFormat", resourceCulture);
			}
		}

		public static string AutoPayDateDetailsNoAmountFormat {
			get {
				return ResourceManager.GetString("AutoPayDateDetailsNoAmountFormat", resourceCulture);
			}
		}

		public static string AutoPayDateDetailsNoAmountMarkFormat {
			get {
				return ResourceManager.GetString("AutoPayDateDetailsNoAmountMarkFormat", resourceCulture);
			}
		}

		public static string AutoPayDateDetailsPastFormat {
			get {
				return ResourceManager.GetString("AutoPayDateDetailsPastFormat", resourceCulture);
			}
		}

		public static string AutoPayDateHelp {
			get {
				return ResourceManager.GetString("AutoPayDateHelp", resourceCulture);
			}
		}

		public static string AutoPayDisableConfirmation {
			get {
				return ResourceManager.GetString("AutoPayDisableConfirmation", resourceCulture);
			}
		}

		public static string AutoPayDueBillDescription {
			get {
				return ResourceManager.GetString("AutoPayDueBillDescription", resourceCulture);
			}
		}

		public static string AutoPayDueBillTitle {
			get {
				return ResourceManager.GetString("AutoPayDueBillTitle", resourceCulture);
			}
		}

		public static string AutoPayDueDate {
			get {
				return ResourceManager.GetString("AutoPayDueDate", resourceCulture);
			}
		}

		public static string AutoPayDueDateText {
			get {
				return ResourceManager.GetString("AutoPayDueDateText", resourceCulture);
			}
		}

		public static string AutoPayFeesPossibleFormat {
			get {
				return ResourceManager.GetString("AutoPayFeesPossibleFormat", resourceCulture);
			}
		}

		public static string AutoPayMarkAsPaidCompleteDescription {
			get {
				return ResourceManager.GetString("AutoPayMarkAsPaidCompleteDescription", resourceCulture);
			}
		}

		public static string AutoPayMarkAsPaidGroupTitle {
			get {
				return ResourceManager.GetString("AutoPayMarkAsPaidGroupTitle", resourceCulture);
			}
		}

		public static string AutoPayMarkDetailsFormat {
			get {
				return ResourceManager.GetString("AutoPayMarkDetailsFormat", resourceCulture);
			}
		}

		public static string AutoPayMarkDisableConfirmation {
			get {
				return ResourceManager.GetString("AutoPayMarkDisableConfirmation", resourceCulture);
			}
		}

		public static string AutoPayMarkDisabled {
			get {
				return ResourceManager.GetString("AutoPayMarkDisabled", resourceCulture);
			}
		}

		public static string AutoPayMarkEnabled {
			get {
				return ResourceManager.GetString("AutoPayMarkEnabled", resourceCulture);
			}
		}

		public static string AutoPayMarkNoDetails {
			get {
				return ResourceManager.GetString("AutoPayMarkNoDetails", resourceCulture);
			}
		}

		public static string AutoPayMinimumDue {
			get {
				return ResourceManager.GetString("AutoPayMinimumDue", resourceCulture);
			}
		}

		public static string AutoPayMinimumDueText {
			get {
				return ResourceManager.GetString("AutoPayMinimumDueText", resourceCulture);
			}
		}

		public static string AutoPayOneDayText {
			get {
				return ResourceManager.GetString("AutoPayOneDayText", resourceCulture);
			}
		}

		public static string AutoPayOtherFormat {
			get {
				return ResourceManager.GetString("AutoPayOtherFormat", resourceCulture);
			}
		}

		public static string AutoPayOverrideDescription {
			get {
				return ResourceManager.GetString("AutoPayOverrideDescription", resourceCulture);
			}
		}

		public static string AutoPayOverrideTitle {
			get {
				return ResourceManager.GetString("AutoPayOverrideTitle", resourceCulture);
			}
		}

		public static string AutoPayOverrideWarning {
			get {
				return ResourceManager.GetString("AutoPayOverrideWarning", resourceCulture);
			}
		}

		public static string AutoPayPrismDetailsFormat {
			get {
				return ResourceManager.GetString("AutoPayPrismDetailsFormat", resourceCulture);
			}
		}

		public static string AutoPayPrismDisabled {
			get {
				return ResourceManager.GetString("AutoPayPrismDisabled", resourceCulture);
			}
		}

		public static string AutoPayPrismEmptyDetails {
			get {
				return ResourceManager.GetString("AutoPayPrismEmptyDetails", resourceCulture);
			}
		}

		public static string AutoPayPrismEmptyTitle {
			get {
				return ResourceManager.GetString("AutoPayPrismEmptyTitle", resourceCulture);
			}
		}

		public static string AutoPayPrismEnabled {
			get {
				return ResourceManager.GetString("AutoPayPrismEnabled", resourceCulture);
			}
		}

		public static string AutoPaySwitchMark {
			get {
				return ResourceManager.GetString("AutoPaySwitchMark", resourceCulture);
			}
		}

		public static string AutoPaySwitchPrism {
			get {
				return ResourceManager.GetString("AutoPaySwitchPrism", resourceCulture);
			}
		}

		public static string AutoPayThreeDaysText {
			get {
				return ResourceManager.GetString("AutoPayThreeDaysText", resourceCulture);
			}
		}

		public static string AutoPayTurnOff {
			get {
				return ResourceManager.GetString("AutoPayTurnOff", resourceCulture);
			}
		}

		public static string AutoPayTurnOffMark {
			get {
				return ResourceManager.GetString("AutoPayTurnOffMark", resourceCulture);
			}
		}

		public static string AutoPayUnsupportedFormat {
			get {
				return ResourceManager.GetString("AutoPayUnsupportedFormat", resourceCulture);
			}
		}

		public static string AutoPayUpsellTitle {
			get {
				return ResourceManager.GetString("AutoPayUpsellTitle", resourceCulture);
			}
		}

		public static string AutoPayUpsellTitleBillerFormat {
			get {
				return ResourceManager.GetString("AutoPayUpsellTitleBillerFormat", resourceCulture);
			}
		}

		public static string AutoPayUsePrismInstead {
			get {
				return ResourceManager.GetString("AutoPayUsePrismInstead", resourceCulture);
			}
		}

		public static string AutoPayUsePrismInsteadDetails {
			get {
				return ResourceManager.GetString("AutoPayUsePrismInsteadDetails", resourceCulture);
			}
		}

		public static string Available {
			get {
				return ResourceManager.GetString("Available", resourceCulture);
			}
		}

		public static string AvailableLink {
			get {
				return ResourceManager.GetString("AvailableLink", resourceCulture);
			}
		}

		public static string BalanceClosed {
			get {
				return ResourceManager.GetString("BalanceClosed", resourceCulture);
			}
		}

		public static string BalanceCredit {
			get {
				return ResourceManager.GetString("BalanceCredit", resourceCulture);
			}
		}

		public static string BalanceDescriptionProofsValid {
			get {
				return ResourceManager.GetString("BalanceDescriptionProofsValid", resourceCulture);
			}
		}

		public static string BalanceDescriptionServiceSuggestion {
			get {
				return ResourceManager.GetString("BalanceDescriptionServiceSuggestion", resourceCulture);
			}
		}

		public static string BalanceDescriptionUserSuggestion {
			get {
				return ResourceManager.GetString("BalanceDescriptionUserSuggestion", resourceCulture);
			}
		}

		public static string BalanceDetailsProofsValid {
			get {
				return ResourceManager.GetString("BalanceDetailsProofsValid", resourceCulture);
			}
		}

		public static string BalanceDetailsServiceSuggestion {
			get {
				return ResourceManager.GetString("BalanceDetailsServiceSuggestion", resourceCulture);
			}
		}

		public static string BalanceDetailsUserSuggestion {
			get {
				return ResourceManager.GetString("BalanceDetailsUserSuggestion", resourceCulture);
			}
		}

		public static string BalanceLocked {
			get {
				return ResourceManager.GetString("BalanceLocked", resourceCulture);
			}
		}

		public static string BalanceOutage {
			get {
				return ResourceManager.GetString("BalanceOutage", resourceCulture);
			}
		}

		public static string BalanceOutstanding {
			get {
				return ResourceManager.GetString("BalanceOutstanding", resourceCulture);
			}
		}

		public static string BalancePending {
			get {
				return ResourceManager.GetString("BalancePending", resourceCulture);
			}
		}

		public static string BalanceProofsMissingInvalid {
			get {
				return ResourceManager.GetString("BalanceProofsMissingInvalid", resourceCulture);
			}
		}

		public static string BalanceProofsValid {
			get {
				return ResourceManager.GetString("BalanceProofsValid", resourceCulture);
			}
		}

		public static string BalanceShardAvailable {
			get {
				return ResourceManager.GetString("BalanceShardAvailable", resourceCulture);
			}
		}

		public static string BalanceShardOutstanding {
			get {
				return ResourceManager.GetString("BalanceShardOutstanding", resourceCulture);
			}
		}

		public static string BalanceShardSectionBalances {
			get {
				return ResourceManager.GetString("BalanceShardSectionBalances", resourceCulture);
			}
		}

		public static string BalanceShardSectionProofsValid {
			get {
				return ResourceManager.GetString("BalanceShardSectionProofsValid", resourceCulture);
			}
		}

		public static string BalanceShardSectionSuggestions {
			get {
				return ResourceManager.GetString("BalanceShardSectionSuggestions", resourceCulture);
			}
		}

		public static string BalanceTitle {
			get {
				return ResourceManager.GetString("BalanceTitle", resourceCulture);
			}
		}

		public static string BalanceTrend {
			get {
				return ResourceManager.GetString("BalanceTrend", resourceCulture);
			}
		}

		public static string BalanceTypeCash {
			get {
				return ResourceManager.GetString("BalanceTypeCash", resourceCulture);
			}
		}

		public static string BalanceTypeCredit {
			get {
				return ResourceManager.GetString("BalanceTypeCredit", resourceCulture);
			}
		}

		public static string BalanceTypeLoans {
			get {
				return ResourceManager.GetString("BalanceTypeLoans", resourceCulture);
			}
		}

		public static string BalanceTypeOther {
			get {
				return ResourceManager.GetString("BalanceTypeOther", resourceCulture);
			}
		}

		public static string BalancesCashToolTip {
			get {
				return ResourceManager.GetString("BalancesCashToolTip", resourceCulture);
			}
		}

		public static string BalancesCreditToolTip {
			get {
				return ResourceManager.GetString("BalancesCreditToolTip", resourceCulture);
			}
		}

		public static string BalancesEmptyCashDescription {
			get {
				return ResourceManager.GetString("BalancesEmptyCashDescription", resourceCulture);
			}
		}

		public static string BalancesEmptyCreditDescription {
			get {
				return ResourceManager.GetString("BalancesEmptyCreditDescription", resourceCulture);
			}
		}

		public static string BalancesEmptyErrorDescription {
			get {
				return ResourceManager.GetString("BalancesEmptyErrorDescription", resourceCulture);
			}
		}

		public static string BalancesEmptyLoanDescription {
			get {
				return ResourceManager.GetString("BalancesEmptyLoanDescription", resourceCulture);
			}
		}

		public static string BalancesEmptyOtherDescription {
			get {
				return ResourceManager.GetString("BalancesEmptyOtherDescription", resourceCulture);
			}
		}

		public static string BalancesLoanTooltip {
			get {
				return ResourceManager.GetString("BalancesLoanTooltip", resourceCulture);
			}
		}

		public static string BalancesOtherToolTip {
			get {
				return ResourceManager.GetString("BalancesOtherToolTip", resourceCulture);
			}
		}

		public static string BalancesSyncError {
			get {
				return ResourceManager.GetString("BalancesSyncError", resourceCulture);
			}
		}

		public static string BalancesSynced {
			get {
				return ResourceManager.GetString("BalancesSynced", resourceCulture);
			}
		}

		public static string BalancesSyncing {
			get {
				return ResourceManager.GetString("BalancesSyncing", resourceCulture);
			}
		}

		public static string BillAmountDue {
			get {
				return ResourceManager.GetString("BillAmountDue", resourceCulture);
			}
		}

		public static string BillBankAutomaticUpdateFormat {
			get {
				return ResourceManager.GetString("BillBankAutomaticUpdateFormat", resourceCulture);
			}
		}

		public static string BillCanceledDescription {
			get {
				return ResourceManager.GetString("BillCanceledDescription", resourceCulture);
			}
		}

		public static string BillCanceledHoldDescription {
			get {
				return ResourceManager.GetString("BillCanceledHoldDescription", resourceCulture);
			}
		}

		public static string BillDismissedDescription {
			get {
				return ResourceManager.GetString("BillDismissedDescription", resourceCulture);
			}
		}

		public static string BillDismissedFormat {
			get {
				return ResourceManager.GetString("BillDismissedFormat", resourceCulture);
			}
		}

		public static string BillDropped {
			get {
				return ResourceManager.GetString("BillDropped", resourceCulture);
			}
		}

		public static string BillFeesNotice {
			get {
				return ResourceManager.GetString("BillFeesNotice", resourceCulture);
			}
		}

		public static string BillFeesNoticeCard {
			get {
				return ResourceManager.GetString("BillFeesNoticeCard", resourceCulture);
			}
		}

		public static string BillFeesNoticePaid {
			get {
				return ResourceManager.GetString("BillFeesNoticePaid", resourceCulture);
			}
		}

		public static string BillFeesNoticePrism {
			get {
				return ResourceManager.GetString("BillFeesNoticePrism", resourceCulture);
			}
		}

		public static string BillFeesNoticeTitle {
			get {
				return ResourceManager.GetString("BillFeesNoticeTitle", resourceCulture);
			}
		}

		public static string BillFeesPaid {
			get {
				return ResourceManager.GetString("BillFeesPaid", resourceCulture);
			}
		}

		public static string BillMinimumDue {
			get {
				return ResourceManager.GetString("BillMinimumDue", resourceCulture);
			}
		}

		public static string BillOneFee {
			get {
				return ResourceManager.GetString("BillOneFee", resourceCulture);
			}
		}

		public static string BillOperationPending {
			get {
				return ResourceManager.GetString("BillOperationPending", resourceCulture);
			}
		}

		public static string BillPaidCancelScheduled {
			get {
				return ResourceManager.GetString("BillPaidCancelScheduled", resourceCulture);
			}
		}

		public static string BillPaidCancelToday {
			get {
				return ResourceManager.GetString("BillPaidCancelToday", resourceCulture);
			}
		}

		public static string BillPaidDescription {
			get {
				return ResourceManager.GetString("BillPaidDescription", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingDescription {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingDescription", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingDescriptionLong {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingDescriptionLong", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingSettingsDescription {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingSettingsDescription", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingTitle {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingTitle", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingUpdated {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingUpdated", resourceCulture);
			}
		}

		public static string BillPaidPaymentPendingUpdating {
			get {
				return ResourceManager.GetString("BillPaidPaymentPendingUpdating", resourceCulture);
			}
		}

		public static string BillPastDue {
			get {
				return ResourceManager.GetString("BillPastDue", resourceCulture);
			}
		}

		public static string BillPaymentCompletedLong {
			get {
				return ResourceManager.GetString("BillPaymentCompletedLong", resourceCulture);
			}
		}

		public static string BillPaymentCompletedShort {
			get {
				return ResourceManager.GetString("BillPaymentCompletedShort", resourceCulture);
			}
		}

		public static string BillPaymentPendingLong {
			get {
				return ResourceManager.GetString("BillPaymentPendingLong", resourceCulture);
			}
		}

		public static string BillPaymentPendingShort {
			get {
				return ResourceManager.GetString("BillPaymentPendingShort", resourceCulture);
			}
		}

		public static string BillPickerEmptyBills {
			get {
				return ResourceManager.GetString("BillPickerEmptyBills", resourceCulture);
			}
		}

		public static string BillPickerPreviousBills {
			get {
				return ResourceManager.GetString("BillPickerPreviousBills", resourceCulture);
			}
		}

		public static string BillPickerUpcomingBills {
			get {
				return ResourceManager.GetString("BillPickerUpcomingBills", resourceCulture);
			}
		}

		public static string BillRequestPaymentConfirmationDisabled {
			get {
				return ResourceManager.GetString("BillRequestPaymentConfirmationDisabled", resourceCulture);
			}
		}

		public static string BillRequestPaymentConfirmationEnabled {
			get {
				return ResourceManager.GetString("BillRequestPaymentConfirmationEnabled", resourceCulture);
			}
		}

		public static string BillRequestPaymentConfirmationNotificationsDescription {
			get {
				return ResourceManager.GetString("BillRequestPaymentConfirmationNotificationsDescription", resourceCulture);
			}
		}

		public static string BillRequestPaymentConfirmationNotificationsTitle {
			get {
				return ResourceManager.GetString("BillRequestPaymentConfirmationNotificationsTitle", resourceCulture);
			}
		}

		public static string BillScheduledFormat {
			get {
				return ResourceManager.GetString("BillScheduledFormat", resourceCulture);
			}
		}

		public static string BillShardHighlightConnectDescription {
			get {
				return ResourceManager.GetString("BillShardHighlightConnectDescription", resourceCulture);
			}
		}

		public static string BillShardHighlightConnectTitle {
			get {
				return ResourceManager.GetString("BillShardHighlightConnectTitle", resourceCulture);
			}
		}

		public static string BillShardHighlightDescription {
			get {
				return ResourceManager.GetString("BillShardHighlightDescription", resourceCulture);
			}
		}

		public static string BillShardHighlightScheduledDescription {
			get {
				return ResourceManager.GetString("BillShardHighlightScheduledDescription", resourceCulture);
			}
		}

		public static string BillShardHighlightScheduledTitle {
			get {
				return ResourceManager.GetString("BillShardHighlightScheduledTitle", resourceCulture);
			}
		}

		public static string BillShardHighlightScheduledTodayDescription {
			get {
				return ResourceManager.GetString("BillShardHighlightScheduledTodayDescription", resourceCulture);
			}
		}

		public static string BillShardHighlightTitle {
			get {
				return ResourceManager.GetString("BillShardHighlightTitle", resourceCulture);
			}
		}

		public static string BillSkipped {
			get {
				return ResourceManager.GetString("BillSkipped", resourceCulture);
			}
		}

		public static string BillSkippedDescription {
			get {
				return ResourceManager.GetString("BillSkippedDescription", resourceCulture);
			}
		}

		public static string BillSkippedPayAnytimeCompletedDescription {
			get {
				return ResourceManager.GetString("BillSkippedPayAnytimeCompletedDescription", resourceCulture);
			}
		}

		public static string BillSkippedPayAnytimeConfirmDescription {
			get {
				return ResourceManager.GetString("BillSkippedPayAnytimeConfirmDescription", resourceCulture);
			}
		}

		public static string BillSkippedPayAnytimeConfirmTitle {
			get {
				return ResourceManager.GetString("BillSkippedPayAnytimeConfirmTitle", resourceCulture);
			}
		}

		public static string BillSubscription {
			get {
				return ResourceManager.GetString("BillSubscription", resourceCulture);
			}
		}

		public static string BillTrend {
			get {
				return ResourceManager.GetString("BillTrend", resourceCulture);
			}
		}

		public static string BillUndismissedDescription {
			get {
				return ResourceManager.GetString("BillUndismissedDescription", resourceCulture);
			}
		}

		public static string BillUnskippedDescription {
			get {
				return ResourceManager.GetString("BillUnskippedDescription", resourceCulture);
			}
		}

		public static string BillUpdateBankAutomaticAmountFormat {
			get {
				return ResourceManager.GetString("BillUpdateBankAutomaticAmountFormat", resourceCulture);
			}
		}

		public static string BillUpdateBankAutomaticConfirmation {
			get {
				return ResourceManager.GetString("BillUpdateBankAutomaticConfirmation", resourceCulture);
			}
		}

		public static string BillUpdateBankAutomaticDateFormat {
			get {
				return ResourceManager.GetString("BillUpdateBankAutomaticDateFormat", resourceCulture);
			}
		}

		public static string BillUpdateBankAutomaticDescription {
			get {
				return ResourceManager.GetString("BillUpdateBankAutomaticDescription", resourceCulture);
			}
		}

		public static string BillUpdateDateConfirmDescription {
			get {
				return ResourceManager.GetString("BillUpdateDateConfirmDescription", resourceCulture);
			}
		}

		public static string BillUpdateDateConfirmTitle {
			get {
				return ResourceManager.GetString("BillUpdateDateConfirmTitle", resourceCulture);
			}
		}

		public static string BillerCategoryAutoLoan {
			get {
				return ResourceManager.GetString("BillerCategoryAutoLoan", resourceCulture);
			}
		}

		public static string BillerCategoryBalanceCash {
			get {
				return ResourceManager.GetString("BillerCategoryBalanceCash", resourceCulture);
			}
		}

		public static string BillerCategoryBalanceCredit {
			get {
				return ResourceManager.GetString("BillerCategoryBalanceCredit", resourceCulture);
			}
		}

		public static string BillerCategoryBalanceLoan {
			get {
				return ResourceManager.GetString("BillerCategoryBalanceLoan", resourceCulture);
			}
		}

		public static string BillerCategoryBalanceOther {
			get {
				return ResourceManager.GetString("BillerCategoryBalanceOther", resourceCulture);
			}
		}

		public static string BillerCategoryBank {
			get {
				return ResourceManager.GetString("BillerCategoryBank", resourceCulture);
			}
		}

		public static string BillerCategoryCable {
			get {
				return ResourceManager.GetString("BillerCategoryCable", resourceCulture);
			}
		}

		public static string BillerCategoryClub {
			get {
				return ResourceManager.GetString("BillerCategoryClub", resourceCulture);
			}
		}

		public static string BillerCategoryCollections {
			get {
				return ResourceManager.GetString("BillerCategoryCollections", resourceCulture);
			}
		}

		public static string BillerCategoryCredit {
			get {
				return ResourceManager.GetString("BillerCategoryCredit", resourceCulture);
			}
		}

		public static string BillerCategoryElectric {
			get {
				return ResourceManager.GetString("BillerCategoryElectric", resourceCulture);
			}
		}

		public static string BillerCategoryGas {
			get {
				return ResourceManager.GetString("BillerCategoryGas", resourceCulture);
			}
		}
	}
}
