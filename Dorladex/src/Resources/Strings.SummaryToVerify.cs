using System.Text;

namespace Dorladex.Resources
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings
    {
		public static string SummaryAccountBalanceOutOfDate {
            get {
                return ResourceManager.GetString("SummaryAccountBalanceOutOfDate", resourceCulture);
            }
        }

		public static string SummaryAccountClosedFormat {
            get {
                return ResourceManager.GetString("SummaryAccountClosedFormat", resourceCulture);
            }
        }

		public static string SummaryAccountLockedFormat {
            get {
                return ResourceManager.GetString("SummaryAccountLockedFormat", resourceCulture);
            }
        }

		public static string SummaryAccountOutageFormat {
            get {
                return ResourceManager.GetString("SummaryAccountOutageFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncAvailableFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncAvailableFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncPendingFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncPendingFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncProofsValidFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncProofsValidFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncProofsValidMultiFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncProofsValidMultiFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncProofsValidSingleFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncProofsValidSingleFormat", resourceCulture);
            }
        }

		public static string SummaryAccountSyncSyncingFormat {
            get {
                return ResourceManager.GetString("SummaryAccountSyncSyncingFormat", resourceCulture);
            }
        }

		public static string SummaryAdded {
            get {
                return ResourceManager.GetString("SummaryAdded", resourceCulture);
            }
        }

		public static string SummaryCredit {
            get {
                return ResourceManager.GetString("SummaryCredit", resourceCulture);
            }
        }

		public static string SummaryCreditShort {
            get {
                return ResourceManager.GetString("SummaryCreditShort", resourceCulture);
            }
        }

		public static string SummaryCreditShort2 {
            get {
                return ResourceManager.GetString("SummaryCreditShort2", resourceCulture);
            }
        }

		public static string SummaryFutureBills {
            get {
                return ResourceManager.GetString("SummaryFutureBills", resourceCulture);
            }
        }

		public static string SummaryInvalidProofsFormat {
            get {
                return ResourceManager.GetString("SummaryInvalidProofsFormat", resourceCulture);
            }
        }

		public static string SummaryInviteAccountDescription {
            get {
                return ResourceManager.GetString("SummaryInviteAccountDescription", resourceCulture);
            }
        }

		public static string SummaryInviteBankDescription {
            get {
                return ResourceManager.GetString("SummaryInviteBankDescription", resourceCulture);
            }
        }

		public static string SummaryInviteDescription {
            get {
                return ResourceManager.GetString("SummaryInviteDescription", resourceCulture);
            }
        }

		public static string SummaryLockedFormat {
            get {
                return ResourceManager.GetString("SummaryLockedFormat", resourceCulture);
            }
        }

		public static string SummaryMissingProofsFormat {
            get {
                return ResourceManager.GetString("SummaryMissingProofsFormat", resourceCulture);
            }
        }

		public static string SummaryName {
            get {
                return ResourceManager.GetString("SummaryName", resourceCulture);
            }
        }

		public static string SummaryNoBillsFormat {
            get {
                return ResourceManager.GetString("SummaryNoBillsFormat", resourceCulture);
            }
        }

		public static string SummaryOutageFormat {
            get {
                return ResourceManager.GetString("SummaryOutageFormat", resourceCulture);
            }
        }

		public static string SummaryOutstanding {
            get {
                return ResourceManager.GetString("SummaryOutstanding", resourceCulture);
            }
        }

		public static string SummaryOutstandingShort {
            get {
                return ResourceManager.GetString("SummaryOutstandingShort", resourceCulture);
            }
        }

		public static string SummaryPayableDisabledDescription {
            get {
                return ResourceManager.GetString("SummaryPayableDisabledDescription", resourceCulture);
            }
        }

		public static string SummaryPayableDisabledTitle {
            get {
                return ResourceManager.GetString("SummaryPayableDisabledTitle", resourceCulture);
            }
        }

		public static string SummaryPayableDismissed {
            get {
                return ResourceManager.GetString("SummaryPayableDismissed", resourceCulture);
            }
        }

		public static string SummaryPayableEmpty {
            get {
                return ResourceManager.GetString("SummaryPayableEmpty", resourceCulture);
            }
        }

		public static string SummaryPayableEmptyDisabled {
            get {
                return ResourceManager.GetString("SummaryPayableEmptyDisabled", resourceCulture);
            }
        }

		public static string SummaryPayableRemainingAmountDue {
            get {
                return ResourceManager.GetString("SummaryPayableRemainingAmountDue", resourceCulture);
            }
        }

		public static string SummaryPayableRemainingMinimumDue {
            get {
                return ResourceManager.GetString("SummaryPayableRemainingMinimumDue", resourceCulture);
            }
        }

		public static string SummaryPayableSkipped {
            get {
                return ResourceManager.GetString("SummaryPayableSkipped", resourceCulture);
            }
        }

		public static string SummaryReminderNoBillsFormat {
            get {
                return ResourceManager.GetString("SummaryReminderNoBillsFormat", resourceCulture);
            }
        }

		public static string SummarySubServiceNoBillsFormat {
            get {
                return ResourceManager.GetString("SummarySubServiceNoBillsFormat", resourceCulture);
            }
        }

		public static string SummaryType {
            get {
                return ResourceManager.GetString("SummaryType", resourceCulture);
            }
        }

		public static string SummaryUpcomingBill {
            get {
                return ResourceManager.GetString("SummaryUpcomingBill", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillAutomaticFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillAutomaticFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillAutomaticNoAmountFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillAutomaticNoAmountFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillBankAutomaticFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillBankAutomaticFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillMinimumFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillMinimumFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillMinimumPastFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillMinimumPastFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillMinimumShortFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillMinimumShortFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillNoAmountFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillNoAmountFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillNoAmountShortFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillNoAmountShortFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillPastFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillPastFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillPastNoAmountFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillPastNoAmountFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillScheduledFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillScheduledFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillScheduledNoAmountFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillScheduledNoAmountFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBillShortFormat {
            get {
                return ResourceManager.GetString("SummaryUpcomingBillShortFormat", resourceCulture);
            }
        }

		public static string SummaryUpcomingBills {
            get {
                return ResourceManager.GetString("SummaryUpcomingBills", resourceCulture);
            }
        }

		public static string SupportAddMessage {
            get {
                return ResourceManager.GetString("SupportAddMessage", resourceCulture);
            }
        }

		public static string SupportAutomated {
            get {
                return ResourceManager.GetString("SupportAutomated", resourceCulture);
            }
        }

		public static string SupportCaseDefaultTitle {
            get {
                return ResourceManager.GetString("SupportCaseDefaultTitle", resourceCulture);
            }
        }

		public static string SupportCaseStatusInvestigating {
            get {
                return ResourceManager.GetString("SupportCaseStatusInvestigating", resourceCulture);
            }
        }

		public static string SupportCaseStatusOpen {
            get {
                return ResourceManager.GetString("SupportCaseStatusOpen", resourceCulture);
            }
        }

		public static string SupportCaseStatusResolved {
            get {
                return ResourceManager.GetString("SupportCaseStatusResolved", resourceCulture);
            }
        }

		public static string SupportCaseStatusResponseNeeded {
            get {
                return ResourceManager.GetString("SupportCaseStatusResponseNeeded", resourceCulture);
            }
        }

		public static string SupportCaseStatusWontFix {
            get {
                return ResourceManager.GetString("SupportCaseStatusWontFix", resourceCulture);
            }
        }

		public static string SupportCasesEmptyDescription {
            get {
                return ResourceManager.GetString("SupportCasesEmptyDescription", resourceCulture);
            }
        }

		public static string SupportCasesSection {
            get {
                return ResourceManager.GetString("SupportCasesSection", resourceCulture);
            }
        }

		public static string SupportCasesTitle {
            get {
                return ResourceManager.GetString("SupportCasesTitle", resourceCulture);
            }
        }

		public static string SupportDescription {
            get {
                return ResourceManager.GetString("SupportDescription", resourceCulture);
            }
        }

		public static string SupportError {
            get {
                return ResourceManager.GetString("SupportError", resourceCulture);
            }
        }

		public static string SupportInputTitle {
            get {
                return ResourceManager.GetString("SupportInputTitle", resourceCulture);
            }
        }

		public static string SupportDorladex {
            get {
                return ResourceManager.GetString("SupportDorladex", resourceCulture);
            }
        }

		public static string SupportDorladexDefaultName {
            get {
                return ResourceManager.GetString("SupportDorladexDefaultName", resourceCulture);
            }
        }

		public static string SupportNone {
            get {
                return ResourceManager.GetString("SupportNone", resourceCulture);
            }
        }

		public static string SupportProblemCancelDescription {
            get {
                return ResourceManager.GetString("SupportProblemCancelDescription", resourceCulture);
            }
        }

		public static string SupportProblemCancelTitle {
            get {
                return ResourceManager.GetString("SupportProblemCancelTitle", resourceCulture);
            }
        }

		public static string SupportSaid {
            get {
                return ResourceManager.GetString("SupportSaid", resourceCulture);
            }
        }

		public static string SupportScreenshotDescription {
            get {
                return ResourceManager.GetString("SupportScreenshotDescription", resourceCulture);
            }
        }

		public static string SupportScreenshotProblem {
            get {
                return ResourceManager.GetString("SupportScreenshotProblem", resourceCulture);
            }
        }

		public static string SupportScreenshotTitle {
            get {
                return ResourceManager.GetString("SupportScreenshotTitle", resourceCulture);
            }
        }

		public static string SupportTitle {
            get {
                return ResourceManager.GetString("SupportTitle", resourceCulture);
            }
        }

		public static string SupportYou {
            get {
                return ResourceManager.GetString("SupportYou", resourceCulture);
            }
        }

		public static string SyncingAccount {
            get {
                return ResourceManager.GetString("SyncingAccount", resourceCulture);
            }
        }

		public static string SyncingBiller {
            get {
                return ResourceManager.GetString("SyncingBiller", resourceCulture);
            }
        }

		public static string SyncingBillsFormat {
            get {
                return ResourceManager.GetString("SyncingBillsFormat", resourceCulture);
            }
        }

		public static string SyncingPaymentsFormat {
            get {
                return ResourceManager.GetString("SyncingPaymentsFormat", resourceCulture);
            }
        }

		public static string TermsUpdatedAcceptDescription {
            get {
                return ResourceManager.GetString("TermsUpdatedAcceptDescription", resourceCulture);
            }
        }

		public static string TermsUpdatedAcceptTitle {
            get {
                return ResourceManager.GetString("TermsUpdatedAcceptTitle", resourceCulture);
            }
        }

		public static string ThankYou {
            get {
                return ResourceManager.GetString("ThankYou", resourceCulture);
            }
        }

		public static string ThemeDescription {
            get {
                return ResourceManager.GetString("ThemeDescription", resourceCulture);
            }
        }

		public static string ThemeDisabledDescription {
            get {
                return ResourceManager.GetString("ThemeDisabledDescription", resourceCulture);
            }
        }

		public static string ThemeShareDescription {
            get {
                return ResourceManager.GetString("ThemeShareDescription", resourceCulture);
            }
        }

		public static string ThemeShareTitle {
            get {
                return ResourceManager.GetString("ThemeShareTitle", resourceCulture);
            }
        }

		public static string ThemeTitle {
            get {
                return ResourceManager.GetString("ThemeTitle", resourceCulture);
            }
        }

		public static string TipShardCharityDetails {
            get {
                return ResourceManager.GetString("TipShardCharityDetails", resourceCulture);
            }
        }

		public static string TipShardDetails {
            get {
                return ResourceManager.GetString("TipShardDetails", resourceCulture);
            }
        }

		public static string TipUpsellAnimalDetails {
            get {
                return ResourceManager.GetString("TipUpsellAnimalDetails", resourceCulture);
            }
        }

		public static string TipUpsellCharityDetails {
            get {
                return ResourceManager.GetString("TipUpsellCharityDetails", resourceCulture);
            }
        }

		public static string TipUpsellDetails {
            get {
                return ResourceManager.GetString("TipUpsellDetails", resourceCulture);
            }
        }

		public static string TipUpsellTitle {
            get {
                return ResourceManager.GetString("TipUpsellTitle", resourceCulture);
            }
        }

		public static string TippingAnimalHeaderTitle {
            get {
                return ResourceManager.GetString("TippingAnimalHeaderTitle", resourceCulture);
            }
        }

		public static string TippingAnimalTitle {
            get {
                return ResourceManager.GetString("TippingAnimalTitle", resourceCulture);
            }
        }

		public static string TippingBillUpsell {
            get {
                return ResourceManager.GetString("TippingBillUpsell", resourceCulture);
            }
        }

		public static string TippingCharityDetails {
            get {
                return ResourceManager.GetString("TippingCharityDetails", resourceCulture);
            }
        }

		public static string TippingCharityTitle {
            get {
                return ResourceManager.GetString("TippingCharityTitle", resourceCulture);
            }
        }

		public static string TippingDetails {
            get {
                return ResourceManager.GetString("TippingDetails", resourceCulture);
            }
        }

		public static string TippingError {
            get {
                return ResourceManager.GetString("TippingError", resourceCulture);
            }
        }

		public static string TippingHeaderDetails {
            get {
                return ResourceManager.GetString("TippingHeaderDetails", resourceCulture);
            }
        }

		public static string TippingMessageTitle {
            get {
                return ResourceManager.GetString("TippingMessageTitle", resourceCulture);
            }
        }

		public static string TippingSelectAccount {
            get {
                return ResourceManager.GetString("TippingSelectAccount", resourceCulture);
            }
        }

		public static string TippingTextFormat {
            get {
                return ResourceManager.GetString("TippingTextFormat", resourceCulture);
            }
        }

		public static string TippingTipped {
            get {
                return ResourceManager.GetString("TippingTipped", resourceCulture);
            }
        }

		public static string TippingTitle {
            get {
                return ResourceManager.GetString("TippingTitle", resourceCulture);
            }
        }

		public static string TwitterDescription {
            get {
                return ResourceManager.GetString("TwitterDescription", resourceCulture);
            }
        }

		public static string TwitterFollow {
            get {
                return ResourceManager.GetString("TwitterFollow", resourceCulture);
            }
        }

		public static string TypeAMessage {
            get {
                return ResourceManager.GetString("TypeAMessage", resourceCulture);
            }
        }

		public static string TypeAMessageOptional {
            get {
                return ResourceManager.GetString("TypeAMessageOptional", resourceCulture);
            }
        }

		public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

		public static string UnlinkedBillsTitle {
            get {
                return ResourceManager.GetString("UnlinkedBillsTitle", resourceCulture);
            }
        }

		public static string UnregisteredDeleteDeviceDescription {
            get {
                return ResourceManager.GetString("UnregisteredDeleteDeviceDescription", resourceCulture);
            }
        }

		public static string UnregisteredDescription1 {
            get {
                return ResourceManager.GetString("UnregisteredDescription1", resourceCulture);
            }
        }

		public static string UnregisteredDescription2 {
            get {
                return ResourceManager.GetString("UnregisteredDescription2", resourceCulture);
            }
        }

		public static string UnregisteredTitle2 {
            get {
                return ResourceManager.GetString("UnregisteredTitle2", resourceCulture);
            }
        }

		public static string UnsubscribeConfirmDescription {
            get {
                return ResourceManager.GetString("UnsubscribeConfirmDescription", resourceCulture);
            }
        }

		public static string UnsubscribeConfirmTitle {
            get {
                return ResourceManager.GetString("UnsubscribeConfirmTitle", resourceCulture);
            }
        }

		public static string UnsubscribedDescription {
            get {
                return ResourceManager.GetString("UnsubscribedDescription", resourceCulture);
            }
        }

		public static string UnsubscribedTitle {
            get {
                return ResourceManager.GetString("UnsubscribedTitle", resourceCulture);
            }
        }

		public static string UpdateAddressAll {
            get {
                return ResourceManager.GetString("UpdateAddressAll", resourceCulture);
            }
        }

		public static string UpdateAddressDescription {
            get {
                return ResourceManager.GetString("UpdateAddressDescription", resourceCulture);
            }
        }

		public static string UpdateAddressTitle {
            get {
                return ResourceManager.GetString("UpdateAddressTitle", resourceCulture);
            }
        }

		public static string UpdateBankAccountAccountHoldersNameDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountAccountHoldersNameDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountAccountHoldersNameTitle {
            get {
                return ResourceManager.GetString("UpdateBankAccountAccountHoldersNameTitle", resourceCulture);
            }
        }

		public static string UpdateBankAccountDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountLinkableDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountLinkableDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountLinkablePayBillDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountLinkablePayBillDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountPayBillDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountPayBillDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountPendingDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountPendingDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountRegistrationDescription {
            get {
                return ResourceManager.GetString("UpdateBankAccountRegistrationDescription", resourceCulture);
            }
        }

		public static string UpdateBankAccountShortTitle {
            get {
                return ResourceManager.GetString("UpdateBankAccountShortTitle", resourceCulture);
            }
        }

		public static string UpdateBankAccountTermsOfSevice {
            get {
                return ResourceManager.GetString("UpdateBankAccountTermsOfSevice", resourceCulture);
            }
        }

		public static string UpdateBankCardAccountExisting {
            get {
                return ResourceManager.GetString("UpdateBankCardAccountExisting", resourceCulture);
            }
        }

		public static string UpdateBankCardAccountExistingMultiple {
            get {
                return ResourceManager.GetString("UpdateBankCardAccountExistingMultiple", resourceCulture);
            }
        }

		public static string UpdateBankCardAccountNew {
            get {
                return ResourceManager.GetString("UpdateBankCardAccountNew", resourceCulture);
            }
        }

		public static string UpdateBillCompletedDescription {
            get {
                return ResourceManager.GetString("UpdateBillCompletedDescription", resourceCulture);
            }
        }

		public static string UpdateBillCompletedTitle {
            get {
                return ResourceManager.GetString("UpdateBillCompletedTitle", resourceCulture);
            }
        }

		public static string UpdateBillerProofsMissingDescription {
            get {
                return ResourceManager.GetString("UpdateBillerProofsMissingDescription", resourceCulture);
            }
        }

		public static string UpdateBillerProofsMissingTitle {
            get {
                return ResourceManager.GetString("UpdateBillerProofsMissingTitle", resourceCulture);
            }
        }

		public static string UpdateBillerProofsValidDescription {
            get {
                return ResourceManager.GetString("UpdateBillerProofsValidDescription", resourceCulture);
            }
        }

		public static string UpdateBillerProofsValidDismiss {
            get {
                return ResourceManager.GetString("UpdateBillerProofsValidDismiss", resourceCulture);
            }
        }

		public static string UpdateCardAccountDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountLinkableDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountLinkableDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountLinkablePayBillDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountLinkablePayBillDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountPayBillDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountPayBillDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountPendingDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountPendingDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountRegistrationDescription {
            get {
                return ResourceManager.GetString("UpdateCardAccountRegistrationDescription", resourceCulture);
            }
        }

		public static string UpdateCardAccountShortTitle {
            get {
                return ResourceManager.GetString("UpdateCardAccountShortTitle", resourceCulture);
            }
        }

		public static string UpdateCardAccountTermsOfSevice {
            get {
                return ResourceManager.GetString("UpdateCardAccountTermsOfSevice", resourceCulture);
            }
        }

		public static string UpdateCardSecurityCodeDescriptionAmexFormat {
            get {
                return ResourceManager.GetString("UpdateCardSecurityCodeDescriptionAmexFormat", resourceCulture);
            }
        }

		public static string UpdateCardSecurityCodeDescriptionFormat {
            get {
                return ResourceManager.GetString("UpdateCardSecurityCodeDescriptionFormat", resourceCulture);
            }
        }

		public static string UpdateCardSecurityCodeTitle {
            get {
                return ResourceManager.GetString("UpdateCardSecurityCodeTitle", resourceCulture);
            }
        }

		public static string UpdateDescription {
            get {
                return ResourceManager.GetString("UpdateDescription", resourceCulture);
            }
        }

		public static string UpdateFuturePaystubsCancel {
            get {
                return ResourceManager.GetString("UpdateFuturePaystubsCancel", resourceCulture);
            }
        }

		public static string UpdateFuturePaystubsConfirm {
            get {
                return ResourceManager.GetString("UpdateFuturePaystubsConfirm", resourceCulture);
            }
        }

		public static string UpdateFuturePaystubsDescription {
            get {
                return ResourceManager.GetString("UpdateFuturePaystubsDescription", resourceCulture);
            }
        }

		public static string UpdateFuturePaystubsTitle {
            get {
                return ResourceManager.GetString("UpdateFuturePaystubsTitle", resourceCulture);
            }
        }

		public static string UpdateFutureReminderCancel {
            get {
                return ResourceManager.GetString("UpdateFutureReminderCancel", resourceCulture);
            }
        }

		public static string UpdateFutureReminderConfirm {
            get {
                return ResourceManager.GetString("UpdateFutureReminderConfirm", resourceCulture);
            }
        }

		public static string UpdateFutureReminderDescription {
            get {
                return ResourceManager.GetString("UpdateFutureReminderDescription", resourceCulture);
            }
        }

		public static string UpdateFutureReminderTitle {
            get {
                return ResourceManager.GetString("UpdateFutureReminderTitle", resourceCulture);
            }
        }

		public static string UpdatePaydayCompletedDescription {
            get {
                return ResourceManager.GetString("UpdatePaydayCompletedDescription", resourceCulture);
            }
        }

		public static string UpdatePaydayCompletedTitle {
            get {
                return ResourceManager.GetString("UpdatePaydayCompletedTitle", resourceCulture);
            }
        }

		public static string UpdatePaydayDescription {
            get {
                return ResourceManager.GetString("UpdatePaydayDescription", resourceCulture);
            }
        }

		public static string UpdatePaydayTitle {
            get {
                return ResourceManager.GetString("UpdatePaydayTitle", resourceCulture);
            }
        }

		public static string UpdatePaystubAmountDescription {
            get {
                return ResourceManager.GetString("UpdatePaystubAmountDescription", resourceCulture);
            }
        }

		public static string UpdatePaystubAmountTitle {
            get {
                return ResourceManager.GetString("UpdatePaystubAmountTitle", resourceCulture);
            }
        }

		public static string UpdatePaystubDateTitle {
            get {
                return ResourceManager.GetString("UpdatePaystubDateTitle", resourceCulture);
            }
        }

		public static string UpdateReminderCompletedDescription {
            get {
                return ResourceManager.GetString("UpdateReminderCompletedDescription", resourceCulture);
            }
        }

		public static string UpdateReminderCompletedTitle {
            get {
                return ResourceManager.GetString("UpdateReminderCompletedTitle", resourceCulture);
            }
        }

		public static string UpdateReminderDescription {
            get {
                return ResourceManager.GetString("UpdateReminderDescription", resourceCulture);
            }
        }

		public static string UpdateReminderTitle {
            get {
                return ResourceManager.GetString("UpdateReminderTitle", resourceCulture);
            }
        }

		public static string UpdateServiceCompleted {
            get {
                return ResourceManager.GetString("UpdateServiceCompleted", resourceCulture);
            }
        }

		public static string UpdateServiceCompletedPending {
            get {
                return ResourceManager.GetString("UpdateServiceCompletedPending", resourceCulture);
            }
        }

		public static string UpdateServiceCompletedSummary {
            get {
                return ResourceManager.GetString("UpdateServiceCompletedSummary", resourceCulture);
            }
        }

		public static string UpdateServiceError {
            get {
                return ResourceManager.GetString("UpdateServiceError", resourceCulture);
            }
        }

		public static string UpdateServiceLinkingDescription {
            get {
                return ResourceManager.GetString("UpdateServiceLinkingDescription", resourceCulture);
            }
        }

		public static string UpdateServiceLinkingTitle {
            get {
                return ResourceManager.GetString("UpdateServiceLinkingTitle", resourceCulture);
            }
        }

		public static string UpdateServiceOperationPending {
            get {
                return ResourceManager.GetString("UpdateServiceOperationPending", resourceCulture);
            }
        }

		public static string UpdateServiceOperationPendingTitle {
            get {
                return ResourceManager.GetString("UpdateServiceOperationPendingTitle", resourceCulture);
            }
        }

		public static string UpdateServiceProofsInvalidDescription {
            get {
                return ResourceManager.GetString("UpdateServiceProofsInvalidDescription", resourceCulture);
            }
        }

		public static string UpdateServiceServicesBillerTitle {
            get {
                return ResourceManager.GetString("UpdateServiceServicesBillerTitle", resourceCulture);
            }
        }

		public static string UpdateServiceServicesLoginDetailsTitle {
            get {
                return ResourceManager.GetString("UpdateServiceServicesLoginDetailsTitle", resourceCulture);
            }
        }

		public static string UpdateServiceTitle {
            get {
                return ResourceManager.GetString("UpdateServiceTitle", resourceCulture);
            }
        }

		public static string UpdatedDescription {
            get {
                return ResourceManager.GetString("UpdatedDescription", resourceCulture);
            }
        }

		public static string UploadLogsDescription {
            get {
                return ResourceManager.GetString("UploadLogsDescription", resourceCulture);
            }
        }

		public static string UploadLogsTitle {
            get {
                return ResourceManager.GetString("UploadLogsTitle", resourceCulture);
            }
        }

		public static string UrlWebsite {
            get {
                return ResourceManager.GetString("UrlWebsite", resourceCulture);
            }
        }

		public static string ValidatePaymentErrorTitle {
            get {
                return ResourceManager.GetString("ValidatePaymentErrorTitle", resourceCulture);
            }
        }

		public static string VerifyCodeChangeNumber {
            get {
                return ResourceManager.GetString("VerifyCodeChangeNumber", resourceCulture);
            }
        }

		public static string VerifyCodeCompletedDescription {
            get {
                return ResourceManager.GetString("VerifyCodeCompletedDescription", resourceCulture);
            }
        }

		public static string VerifyCodeCompletedTitle {
            get {
                return ResourceManager.GetString("VerifyCodeCompletedTitle", resourceCulture);
            }
        }

		public static string VerifyCodeDescription {
            get {
                return ResourceManager.GetString("VerifyCodeDescription", resourceCulture);
            }
        }

		public static string VerifyCodeName {
            get {
                return ResourceManager.GetString("VerifyCodeName", resourceCulture);
            }
        }

		public static string VerifyCodePendingDescription {
            get {
                return ResourceManager.GetString("VerifyCodePendingDescription", resourceCulture);
            }
        }

		public static string VerifyCodeResend {
            get {
                return ResourceManager.GetString("VerifyCodeResend", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodeCompletedDescription {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodeCompletedDescription", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodeCompletedTitle {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodeCompletedTitle", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodePendingDescription {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodePendingDescription", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodeViaVoiceCompletedDescription {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodeViaVoiceCompletedDescription", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodeViaVoiceCompletedTitle {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodeViaVoiceCompletedTitle", resourceCulture);
            }
        }

		public static string VerifyCodeResendCodeViaVoicePendingDescription {
            get {
                return ResourceManager.GetString("VerifyCodeResendCodeViaVoicePendingDescription", resourceCulture);
            }
        }

		public static string VerifyCodeResendViaVoice {
            get {
                return ResourceManager.GetString("VerifyCodeResendViaVoice", resourceCulture);
            }
        }

		public static string VerifyCodeTitle {
            get {
                return ResourceManager.GetString("VerifyCodeTitle", resourceCulture);
            }
        }
    }
}
