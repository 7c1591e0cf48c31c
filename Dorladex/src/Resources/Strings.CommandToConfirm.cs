#pragma warning disable 1591

namespace Dorladex.Resources {
	
	public partial class Strings {
		
		public static string CommandChangeZipCode {
			get {
				return ResourceManager.GetString("CommandChangeZipCode", resourceCulture);
			}
		}
		
		public static string CommandCheckItOutNow {
			get {
				return ResourceManager.GetString("CommandCheckItOutNow", resourceCulture);
			}
		}
		
		public static string CommandClear {
			get {
				return ResourceManager.GetString("CommandClear", resourceCulture);
			}
		}
		
		public static string CommandClearMessages {
			get {
				return ResourceManager.GetString("CommandClearMessages", resourceCulture);
			}
		}
		
		public static string CommandComment {
			get {
				return ResourceManager.GetString("CommandComment", resourceCulture);
			}
		}
		
		public static string CommandCommentOnWebsite {
			get {
				return ResourceManager.GetString("CommandCommentOnWebsite", resourceCulture);
			}
		}
		
		public static string CommandConfirm {
			get {
				return ResourceManager.GetString("CommandConfirm", resourceCulture);
			}
		}
		
		public static string CommandConfirmBillerMortgageRent {
			get {
				return ResourceManager.GetString("CommandConfirmBillerMortgageRent", resourceCulture);
			}
		}
		
		public static string CommandConnect {
			get {
				return ResourceManager.GetString("CommandConnect", resourceCulture);
			}
		}
		
		public static string CommandConnectAccount {
			get {
				return ResourceManager.GetString("CommandConnectAccount", resourceCulture);
			}
		}
		
		public static string CommandConnectAccountShort {
			get {
				return ResourceManager.GetString("CommandConnectAccountShort", resourceCulture);
			}
		}
		
		public static string CommandConnectNow {
			get {
				return ResourceManager.GetString("CommandConnectNow", resourceCulture);
			}
		}
		
		public static string CommandConnectivityHelp {
			get {
				return ResourceManager.GetString("CommandConnectivityHelp", resourceCulture);
			}
		}
		
		public static string CommandContinue {
			get {
				return ResourceManager.GetString("CommandContinue", resourceCulture);
			}
		}
		
		public static string CommandCreateAccount {
			get {
				return ResourceManager.GetString("CommandCreateAccount", resourceCulture);
			}
		}
		
		public static string CommandCreateMigratedAccount {
			get {
				return ResourceManager.GetString("CommandCreateMigratedAccount", resourceCulture);
			}
		}
		
		public static string CommandCreatePayday {
			get {
				return ResourceManager.GetString("CommandCreatePayday", resourceCulture);
			}
		}
		
		public static string CommandCreateReminder {
			get {
				return ResourceManager.GetString("CommandCreateReminder", resourceCulture);
			}
		}
		
		public static string CommandDelete {
			get {
				return ResourceManager.GetString("CommandDelete", resourceCulture);
			}
		}
		
		public static string CommandDeleteAccount {
			get {
				return ResourceManager.GetString("CommandDeleteAccount", resourceCulture);
			}
		}
		
		public static string CommandDeletePayday {
			get {
				return ResourceManager.GetString("CommandDeletePayday", resourceCulture);
			}
		}

		public static string CommandDeletePrismAccount {
			get {
				return ResourceManager.GetString("CommandDeletePrismAccount", resourceCulture);
			}
		}

		public static string CommandDeleteReminder {
			get {
				return ResourceManager.GetString("CommandDeleteReminder", resourceCulture);
			}
		}
		
		public static string CommandDeleteService {
			get {
				return ResourceManager.GetString("CommandDeleteService", resourceCulture);
			}
		}
		
		public static string CommandDisabledBillerAutopay {
			get {
				return ResourceManager.GetString("CommandDisabledBillerAutopay", resourceCulture);
			}
		}
		
		public static string CommandDismiss {
			get {
				return ResourceManager.GetString("CommandDismiss", resourceCulture);
			}
		}
		
		public static string CommandDismissRemaining {
			get {
				return ResourceManager.GetString("CommandDismissRemaining", resourceCulture);
			}
		}
		
		public static string CommandDismissShort {
			get {
				return ResourceManager.GetString("CommandDismissShort", resourceCulture);
			}
		}
		
		public static string CommandDoItLater {
			get {
				return ResourceManager.GetString("CommandDoItLater", resourceCulture);
			}
		}
		
		public static string CommandDone {
			get {
				return ResourceManager.GetString("CommandDone", resourceCulture);
			}
		}
		
		public static string CommandDontHave {
			get {
				return ResourceManager.GetString("CommandDontHave", resourceCulture);
			}
		}
		
		public static string CommandDontHaveOne {
			get {
				return ResourceManager.GetString("CommandDontHaveOne", resourceCulture);
			}
		}
		
		public static string CommandDontNeedThisAnymore {
			get {
				return ResourceManager.GetString("CommandDontNeedThisAnymore", resourceCulture);
			}
		}
		
		public static string CommandDontNotifyMe {
			get {
				return ResourceManager.GetString("CommandDontNotifyMe", resourceCulture);
			}
		}
		
		public static string CommandDontPlanToPay {
			get {
				return ResourceManager.GetString("CommandDontPlanToPay", resourceCulture);
			}
		}
		
		public static string CommandEnable {
			get {
				return ResourceManager.GetString("CommandEnable", resourceCulture);
			}
		}
		
		public static string CommandExpectToSeeOne {
			get {
				return ResourceManager.GetString("CommandExpectToSeeOne", resourceCulture);
			}
		}
		
		public static string CommandExpiresLearnMore {
			get {
				return ResourceManager.GetString("CommandExpiresLearnMore", resourceCulture);
			}
		}
		
		public static string CommandFindMoreBillers {
			get {
				return ResourceManager.GetString("CommandFindMoreBillers", resourceCulture);
			}
		}
		
		public static string CommandFindYourBillers {
			get {
				return ResourceManager.GetString("CommandFindYourBillers", resourceCulture);
			}
		}
		
		public static string CommandFinish {
			get {
				return ResourceManager.GetString("CommandFinish", resourceCulture);
			}
		}
		
		public static string CommandFinishLater {
			get {
				return ResourceManager.GetString("CommandFinishLater", resourceCulture);
			}
		}
		
		public static string CommandFollowUs {
			get {
				return ResourceManager.GetString("CommandFollowUs", resourceCulture);
			}
		}
		
		public static string CommandForgotMyPassword {
			get {
				return ResourceManager.GetString("CommandForgotMyPassword", resourceCulture);
			}
		}
		
		public static string CommandGetMyBalance {
			get {
				return ResourceManager.GetString("CommandGetMyBalance", resourceCulture);
			}
		}
		
		public static string CommandGetMyBalances {
			get {
				return ResourceManager.GetString("CommandGetMyBalances", resourceCulture);
			}
		}
		
		public static string CommandGetMyBills {
			get {
				return ResourceManager.GetString("CommandGetMyBills", resourceCulture);
			}
		}
		
		public static string CommandGetNetflixFree {
			get {
				return ResourceManager.GetString("CommandGetNetflixFree", resourceCulture);
			}
		}
		
		public static string CommandGetNew {
			get {
				return ResourceManager.GetString("CommandGetNew", resourceCulture);
			}
		}
		
		public static string CommandGetStarted {
			get {
				return ResourceManager.GetString("CommandGetStarted", resourceCulture);
			}
		}
		
		public static string CommandGoToNextBiller {
			get {
				return ResourceManager.GetString("CommandGoToNextBiller", resourceCulture);
			}
		}
		
		public static string CommandGotIt {
			get {
				return ResourceManager.GetString("CommandGotIt", resourceCulture);
			}
		}
		
		public static string CommandHelp {
			get {
				return ResourceManager.GetString("CommandHelp", resourceCulture);
			}
		}
		
		public static string CommandHide {
			get {
				return ResourceManager.GetString("CommandHide", resourceCulture);
			}
		}
		
		public static string CommandHideAccount {
			get {
				return ResourceManager.GetString("CommandHideAccount", resourceCulture);
			}
		}
		
		public static string CommandHideHiddenAccounts {
			get {
				return ResourceManager.GetString("CommandHideHiddenAccounts", resourceCulture);
			}
		}
		
		public static string CommandHideHiddenBillers {
			get {
				return ResourceManager.GetString("CommandHideHiddenBillers", resourceCulture);
			}
		}
		
		public static string CommandHideHiddenPaydays {
			get {
				return ResourceManager.GetString("CommandHideHiddenPaydays", resourceCulture);
			}
		}
		
		public static string CommandHideHiddenSubServices {
			get {
				return ResourceManager.GetString("CommandHideHiddenSubServices", resourceCulture);
			}
		}
		
		public static string CommandHideSubService {
			get {
				return ResourceManager.GetString("CommandHideSubService", resourceCulture);
			}
		}
		
		public static string CommandHideSubServiceBalance {
			get {
				return ResourceManager.GetString("CommandHideSubServiceBalance", resourceCulture);
			}
		}
		
		public static string CommandHideSubServiceBill {
			get {
				return ResourceManager.GetString("CommandHideSubServiceBill", resourceCulture);
			}
		}
		
		public static string CommandHowSyncingWorks {
			get {
				return ResourceManager.GetString("CommandHowSyncingWorks", resourceCulture);
			}
		}
		
		public static string CommandIDidMakeAPayment {
			get {
				return ResourceManager.GetString("CommandIDidMakeAPayment", resourceCulture);
			}
		}
		
		public static string CommandIDidntMakeAPayment {
			get {
				return ResourceManager.GetString("CommandIDidntMakeAPayment", resourceCulture);
			}
		}
		
		public static string CommandIHaveAQuestionPayment {
			get {
				return ResourceManager.GetString("CommandIHaveAQuestionPayment", resourceCulture);
			}
		}
		
		public static string CommandIHaveAQuestionPaymentShort {
			get {
				return ResourceManager.GetString("CommandIHaveAQuestionPaymentShort", resourceCulture);
			}
		}
		
		public static string CommandInviteFriends {
			get {
				return ResourceManager.GetString("CommandInviteFriends", resourceCulture);
			}
		}
		
		public static string CommandKeepAccount {
			get {
				return ResourceManager.GetString("CommandKeepAccount", resourceCulture);
			}
		}
		
		public static string CommandLearn {
			get {
				return ResourceManager.GetString("CommandLearn", resourceCulture);
			}
		}
		
		public static string CommandLearnAboutLinking {
			get {
				return ResourceManager.GetString("CommandLearnAboutLinking", resourceCulture);
			}
		}
		
		public static string CommandLearnMore {
			get {
				return ResourceManager.GetString("CommandLearnMore", resourceCulture);
			}
		}
		
		public static string CommandLearnMoreSentence {
			get {
				return ResourceManager.GetString("CommandLearnMoreSentence", resourceCulture);
			}
		}
		
		public static string CommandLetUsKnow {
			get {
				return ResourceManager.GetString("CommandLetUsKnow", resourceCulture);
			}
		}
		
		public static string CommandLetUsKnowWhatYouThink {
			get {
				return ResourceManager.GetString("CommandLetUsKnowWhatYouThink", resourceCulture);
			}
		}
		
		public static string CommandLinkBillNow {
			get {
				return ResourceManager.GetString("CommandLinkBillNow", resourceCulture);
			}
		}
		
		public static string CommandLinkBillToday {
			get {
				return ResourceManager.GetString("CommandLinkBillToday", resourceCulture);
			}
		}
		
		public static string CommandLinkNextBill {
			get {
				return ResourceManager.GetString("CommandLinkNextBill", resourceCulture);
			}
		}
		
		public static string CommandMakeAPayment {
			get {
				return ResourceManager.GetString("CommandMakeAPayment", resourceCulture);
			}
		}
		
		public static string CommandMarkAllAsRead {
			get {
				return ResourceManager.GetString("CommandMarkAllAsRead", resourceCulture);
			}
		}
		
		public static string CommandMarkAsPaid {
			get {
				return ResourceManager.GetString("CommandMarkAsPaid", resourceCulture);
			}
		}
		
		public static string CommandMaybeLater {
			get {
				return ResourceManager.GetString("CommandMaybeLater", resourceCulture);
			}
		}
		
		public static string CommandMessageUs {
			get {
				return ResourceManager.GetString("CommandMessageUs", resourceCulture);
			}
		}
		
		public static string CommandMoreOptions {
			get {
				return ResourceManager.GetString("CommandMoreOptions", resourceCulture);
			}
		}
		
		public static string CommandNeedHelp {
			get {
				return ResourceManager.GetString("CommandNeedHelp", resourceCulture);
			}
		}
		
		public static string CommandNetflixClose {
			get {
				return ResourceManager.GetString("CommandNetflixClose", resourceCulture);
			}
		}
		
		public static string CommandNext {
			get {
				return ResourceManager.GetString("CommandNext", resourceCulture);
			}
		}
		
		public static string CommandNickname {
			get {
				return ResourceManager.GetString("CommandNickname", resourceCulture);
			}
		}
		
		public static string CommandNo {
			get {
				return ResourceManager.GetString("CommandNo", resourceCulture);
			}
		}
		
		public static string CommandNoThanks {
			get {
				return ResourceManager.GetString("CommandNoThanks", resourceCulture);
			}
		}
		
		public static string CommandNotNow {
			get {
				return ResourceManager.GetString("CommandNotNow", resourceCulture);
			}
		}
		
		public static string CommandNotifyMe {
			get {
				return ResourceManager.GetString("CommandNotifyMe", resourceCulture);
			}
		}
		
		public static string CommandOKGotIt {
			get {
				return ResourceManager.GetString("CommandOKGotIt", resourceCulture);
			}
		}
		
		public static string CommandOkay {
			get {
				return ResourceManager.GetString("CommandOkay", resourceCulture);
			}
		}
		
		public static string CommandOrYouCanSkip {
			get {
				return ResourceManager.GetString("CommandOrYouCanSkip", resourceCulture);
			}
		}
		
		public static string CommandPayAnotherBill {
			get {
				return ResourceManager.GetString("CommandPayAnotherBill", resourceCulture);
			}
		}
		
		public static string CommandPayBill {
			get {
				return ResourceManager.GetString("CommandPayBill", resourceCulture);
			}
		}
		
		public static string CommandPayBillFormatted {
			get {
				return ResourceManager.GetString("CommandPayBillFormatted", resourceCulture);
			}
		}
		
		public static string CommandPayBillFormattedRelativeDay {
			get {
				return ResourceManager.GetString("CommandPayBillFormattedRelativeDay", resourceCulture);
			}
		}
		
		public static string CommandPayBillFormattedRelativeOn {
			get {
				return ResourceManager.GetString("CommandPayBillFormattedRelativeOn", resourceCulture);
			}
		}
		
		public static string CommandPayBillFormattedRelativeTerm {
			get {
				return ResourceManager.GetString("CommandPayBillFormattedRelativeTerm", resourceCulture);
			}
		}
		
		public static string CommandPayBillFree {
			get {
				return ResourceManager.GetString("CommandPayBillFree", resourceCulture);
			}
		}
		
		public static string CommandPayBillInstead {
			get {
				return ResourceManager.GetString("CommandPayBillInstead", resourceCulture);
			}
		}
		
		public static string CommandPayBillReviewAbsolute {
			get {
				return ResourceManager.GetString("CommandPayBillReviewAbsolute", resourceCulture);
			}
		}
		
		public static string CommandPayBillReviewNow {
			get {
				return ResourceManager.GetString("CommandPayBillReviewNow", resourceCulture);
			}
		}
		
		public static string CommandPayBillReviewRelative {
			get {
				return ResourceManager.GetString("CommandPayBillReviewRelative", resourceCulture);
			}
		}
		
		public static string CommandPayBillReviewTomorrow {
			get {
				return ResourceManager.GetString("CommandPayBillReviewTomorrow", resourceCulture);
			}
		}
		
		public static string CommandPayMonthlyFormat {
			get {
				return ResourceManager.GetString("CommandPayMonthlyFormat", resourceCulture);
			}
		}
		
		public static string CommandPayToday {
			get {
				return ResourceManager.GetString("CommandPayToday", resourceCulture);
			}
		}
		
		public static string CommandPayWithPrism {
			get {
				return ResourceManager.GetString("CommandPayWithPrism", resourceCulture);
			}
		}
		
		public static string CommandPayYearlyFormat {
			get {
				return ResourceManager.GetString("CommandPayYearlyFormat", resourceCulture);
			}
		}
		
		public static string CommandPayingBillNow {
			get {
				return ResourceManager.GetString("CommandPayingBillNow", resourceCulture);
			}
		}
		
		public static string CommandQuestionsMessageUs {
			get {
				return ResourceManager.GetString("CommandQuestionsMessageUs", resourceCulture);
			}
		}
		
		public static string CommandReadMore {
			get {
				return ResourceManager.GetString("CommandReadMore", resourceCulture);
			}
		}
		
		public static string CommandRefresh {
			get {
				return ResourceManager.GetString("CommandRefresh", resourceCulture);
			}
		}
		
		public static string CommandRefreshAccount {
			get {
				return ResourceManager.GetString("CommandRefreshAccount", resourceCulture);
			}
		}
		
		public static string CommandRefreshBiller {
			get {
				return ResourceManager.GetString("CommandRefreshBiller", resourceCulture);
			}
		}
		
		public static string CommandRefreshPayday {
			get {
				return ResourceManager.GetString("CommandRefreshPayday", resourceCulture);
			}
		}
		
		public static string CommandRegister {
			get {
				return ResourceManager.GetString("CommandRegister", resourceCulture);
			}
		}
		
		public static string CommandRemindMeLater {
			get {
				return ResourceManager.GetString("CommandRemindMeLater", resourceCulture);
			}
		}
		
		public static string CommandReply {
			get {
				return ResourceManager.GetString("CommandReply", resourceCulture);
			}
		}
		
		public static string CommandReportAProblem {
			get {
				return ResourceManager.GetString("CommandReportAProblem", resourceCulture);
			}
		}
		
		public static string CommandResend {
			get {
				return ResourceManager.GetString("CommandResend", resourceCulture);
			}
		}
		
		public static string CommandReviewPayment {
			get {
				return ResourceManager.GetString("CommandReviewPayment", resourceCulture);
			}
		}
		
		public static string CommandSave {
			get {
				return ResourceManager.GetString("CommandSave", resourceCulture);
			}
		}
		
		public static string CommandSaveNewPassword {
			get {
				return ResourceManager.GetString("CommandSaveNewPassword", resourceCulture);
			}
		}
		
		public static string CommandSaveSettings {
			get {
				return ResourceManager.GetString("CommandSaveSettings", resourceCulture);
			}
		}
		
		public static string CommandSchedulePayment {
			get {
				return ResourceManager.GetString("CommandSchedulePayment", resourceCulture);
			}
		}
		
		public static string CommandSeeAllSuggestions {
			get {
				return ResourceManager.GetString("CommandSeeAllSuggestions", resourceCulture);
			}
		}
		
		public static string CommandSend {
			get {
				return ResourceManager.GetString("CommandSend", resourceCulture);
			}
		}
		
		public static string CommandSendCode {
			get {
				return ResourceManager.GetString("CommandSendCode", resourceCulture);
			}
		}
		
		public static string CommandSendMessage {
			get {
				return ResourceManager.GetString("CommandSendMessage", resourceCulture);
			}
		}
		
		public static string CommandSendProblem {
			get {
				return ResourceManager.GetString("CommandSendProblem", resourceCulture);
			}
		}
		
		public static string CommandSendSuggestion {
			get {
				return ResourceManager.GetString("CommandSendSuggestion", resourceCulture);
			}
		}
		
		public static string CommandSendText {
			get {
				return ResourceManager.GetString("CommandSendText", resourceCulture);
			}
		}
		
		public static string CommandSendTip {
			get {
				return ResourceManager.GetString("CommandSendTip", resourceCulture);
			}
		}
		
		public static string CommandSendTipLong {
			get {
				return ResourceManager.GetString("CommandSendTipLong", resourceCulture);
			}
		}
		
		public static string CommandSendUsAMessage {
			get {
				return ResourceManager.GetString("CommandSendUsAMessage", resourceCulture);
			}
		}
		
		public static string CommandSetReminder {
			get {
				return ResourceManager.GetString("CommandSetReminder", resourceCulture);
			}
		}
		
		public static string CommandSetUp {
			get {
				return ResourceManager.GetString("CommandSetUp", resourceCulture);
			}
		}
		
		public static string CommandSetUpAutopay {
			get {
				return ResourceManager.GetString("CommandSetUpAutopay", resourceCulture);
			}
		}
		
		public static string CommandShare {
			get {
				return ResourceManager.GetString("CommandShare", resourceCulture);
			}
		}
		
		public static string CommandShareApp {
			get {
				return ResourceManager.GetString("CommandShareApp", resourceCulture);
			}
		}
		
		public static string CommandSharePrism {
			get {
				return ResourceManager.GetString("CommandSharePrism", resourceCulture);
			}
		}
		
		public static string CommandShowAll {
			get {
				return ResourceManager.GetString("CommandShowAll", resourceCulture);
			}
		}
		
		public static string CommandShowFewer {
			get {
				return ResourceManager.GetString("CommandShowFewer", resourceCulture);
			}
		}
		
		public static string CommandShowHiddenAccounts {
			get {
				return ResourceManager.GetString("CommandShowHiddenAccounts", resourceCulture);
			}
		}
		
		public static string CommandShowHiddenBillers {
			get {
				return ResourceManager.GetString("CommandShowHiddenBillers", resourceCulture);
			}
		}
		
		public static string CommandShowHiddenPaydays {
			get {
				return ResourceManager.GetString("CommandShowHiddenPaydays", resourceCulture);
			}
		}
		
		public static string CommandShowHiddenSubServices {
			get {
				return ResourceManager.GetString("CommandShowHiddenSubServices", resourceCulture);
			}
		}
		
		public static string CommandSignIn {
			get {
				return ResourceManager.GetString("CommandSignIn", resourceCulture);
			}
		}
		
		public static string CommandSignInGetMyBalance {
			get {
				return ResourceManager.GetString("CommandSignInGetMyBalance", resourceCulture);
			}
		}
		
		public static string CommandSignInGetMyBalances {
			get {
				return ResourceManager.GetString("CommandSignInGetMyBalances", resourceCulture);
			}
		}
		
		public static string CommandSignInGetMyBills {
			get {
				return ResourceManager.GetString("CommandSignInGetMyBills", resourceCulture);
			}
		}
		
		public static string CommandSignOut {
			get {
				return ResourceManager.GetString("CommandSignOut", resourceCulture);
			}
		}
		
		public static string CommandSignOutDevice {
			get {
				return ResourceManager.GetString("CommandSignOutDevice", resourceCulture);
			}
		}
		
		public static string CommandSkip {
			get {
				return ResourceManager.GetString("CommandSkip", resourceCulture);
			}
		}
		
		public static string CommandSkipBill {
			get {
				return ResourceManager.GetString("CommandSkipBill", resourceCulture);
			}
		}
		
		public static string CommandSkipRemaining {
			get {
				return ResourceManager.GetString("CommandSkipRemaining", resourceCulture);
			}
		}
		
		public static string CommandSoundsGood {
			get {
				return ResourceManager.GetString("CommandSoundsGood", resourceCulture);
			}
		}
		
		public static string CommandSubmit {
			get {
				return ResourceManager.GetString("CommandSubmit", resourceCulture);
			}
		}
		
		public static string CommandSubscribe {
			get {
				return ResourceManager.GetString("CommandSubscribe", resourceCulture);
			}
		}
		
		public static string CommandSubscribeMonthlyInstead {
			get {
				return ResourceManager.GetString("CommandSubscribeMonthlyInstead", resourceCulture);
			}
		}
		
		public static string CommandSubscribeYearlyInstead {
			get {
				return ResourceManager.GetString("CommandSubscribeYearlyInstead", resourceCulture);
			}
		}
		
		public static string CommandSuggestAccountSync {
			get {
				return ResourceManager.GetString("CommandSuggestAccountSync", resourceCulture);
			}
		}
		
		public static string CommandSyncBillerNow {
			get {
				return ResourceManager.GetString("CommandSyncBillerNow", resourceCulture);
			}
		}
		
		public static string CommandSyncNow {
			get {
				return ResourceManager.GetString("CommandSyncNow", resourceCulture);
			}
		}
		
		public static string CommandTakeMeThere {
			get {
				return ResourceManager.GetString("CommandTakeMeThere", resourceCulture);
			}
		}
		
		public static string CommandTakeSurvey {
			get {
				return ResourceManager.GetString("CommandTakeSurvey", resourceCulture);
			}
		}
		
		public static string CommandTryItNow {
			get {
				return ResourceManager.GetString("CommandTryItNow", resourceCulture);
			}
		}
		
		public static string CommandUnhide {
			get {
				return ResourceManager.GetString("CommandUnhide", resourceCulture);
			}
		}
		
		public static string CommandUnhideAccount {
			get {
				return ResourceManager.GetString("CommandUnhideAccount", resourceCulture);
			}
		}
		
		public static string CommandUnhideSubServiceBalance {
			get {
				return ResourceManager.GetString("CommandUnhideSubServiceBalance", resourceCulture);
			}
		}
		
		public static string CommandUnhideSubServiceBill {
			get {
				return ResourceManager.GetString("CommandUnhideSubServiceBill", resourceCulture);
			}
		}
		
		public static string CommandUnlink {
			get {
				return ResourceManager.GetString("CommandUnlink", resourceCulture);
			}
		}
		
		public static string CommandUnlinkDisabled {
			get {
				return ResourceManager.GetString("CommandUnlinkDisabled", resourceCulture);
			}
		}
		
		public static string CommandUnmarkDismissed {
			get {
				return ResourceManager.GetString("CommandUnmarkDismissed", resourceCulture);
			}
		}
		
		public static string CommandUnmarkSkipped {
			get {
				return ResourceManager.GetString("CommandUnmarkSkipped", resourceCulture);
			}
		}
		
		public static string CommandUnsubscribe {
			get {
				return ResourceManager.GetString("CommandUnsubscribe", resourceCulture);
			}
		}
		
		public static string CommandUpdate {
			get {
				return ResourceManager.GetString("CommandUpdate", resourceCulture);
			}
		}
		
		public static string CommandUpdateAccount {
			get {
				return ResourceManager.GetString("CommandUpdateAccount", resourceCulture);
			}
		}
		
		public static string CommandUpdateAddress {
			get {
				return ResourceManager.GetString("CommandUpdateAddress", resourceCulture);
			}
		}
		
		public static string CommandUpdateAmount {
			get {
				return ResourceManager.GetString("CommandUpdateAmount", resourceCulture);
			}
		}
		
		public static string CommandUpdateAmountDue {
			get {
				return ResourceManager.GetString("CommandUpdateAmountDue", resourceCulture);
			}
		}
		
		public static string CommandUpdateBill {
			get {
				return ResourceManager.GetString("CommandUpdateBill", resourceCulture);
			}
		}
		
		public static string CommandUpdateDate {
			get {
				return ResourceManager.GetString("CommandUpdateDate", resourceCulture);
			}
		}
		
		public static string CommandUpdateDetails {
			get {
				return ResourceManager.GetString("CommandUpdateDetails", resourceCulture);
			}
		}
		
		public static string CommandUpdateDueDate {
			get {
				return ResourceManager.GetString("CommandUpdateDueDate", resourceCulture);
			}
		}
		
		public static string CommandUpdateInformation {
			get {
				return ResourceManager.GetString("CommandUpdateInformation", resourceCulture);
			}
		}
		
		public static string CommandUpdateNickname {
			get {
				return ResourceManager.GetString("CommandUpdateNickname", resourceCulture);
			}
		}
		
		public static string CommandUpdateNow {
			get {
				return ResourceManager.GetString("CommandUpdateNow", resourceCulture);
			}
		}
		
		public static string CommandUpdatePayday {
			get {
				return ResourceManager.GetString("CommandUpdatePayday", resourceCulture);
			}
		}
		
		public static string CommandUpdatePaystubAmount {
			get {
				return ResourceManager.GetString("CommandUpdatePaystubAmount", resourceCulture);
			}
		}
		
		public static string CommandUpdateReminder {
			get {
				return ResourceManager.GetString("CommandUpdateReminder", resourceCulture);
			}
		}
		
		public static string CommandUpdateService {
			get {
				return ResourceManager.GetString("CommandUpdateService", resourceCulture);
			}
		}
		
		public static string CommandUpdateSettings {
			get {
				return ResourceManager.GetString("CommandUpdateSettings", resourceCulture);
			}
		}
		
		public static string CommandUploadLogs {
			get {
				return ResourceManager.GetString("CommandUploadLogs", resourceCulture);
			}
		}
		
		public static string CommandUseLocation {
			get {
				return ResourceManager.GetString("CommandUseLocation", resourceCulture);
			}
		}
		
		public static string CommandVerifyLater {
			get {
				return ResourceManager.GetString("CommandVerifyLater", resourceCulture);
			}
		}
		
		public static string CommandVerifyNow {
			get {
				return ResourceManager.GetString("CommandVerifyNow", resourceCulture);
			}
		}
		
		public static string CommandVerifyNumber {
			get {
				return ResourceManager.GetString("CommandVerifyNumber", resourceCulture);
			}
		}
		
		public static string CommandView {
			get {
				return ResourceManager.GetString("CommandView", resourceCulture);
			}
		}
		
		public static string CommandViewAllBills {
			get {
				return ResourceManager.GetString("CommandViewAllBills", resourceCulture);
			}
		}
		
		public static string CommandViewAllPayments {
			get {
				return ResourceManager.GetString("CommandViewAllPayments", resourceCulture);
			}
		}
		
		public static string CommandViewAllPaystubs {
			get {
				return ResourceManager.GetString("CommandViewAllPaystubs", resourceCulture);
			}
		}
		
		public static string CommandViewAllStatements {
			get {
				return ResourceManager.GetString("CommandViewAllStatements", resourceCulture);
			}
		}
		
		public static string CommandViewBill {
			get {
				return ResourceManager.GetString("CommandViewBill", resourceCulture);
			}
		}
		
		public static string CommandViewBiller {
			get {
				return ResourceManager.GetString("CommandViewBiller", resourceCulture);
			}
		}
		
		public static string CommandViewDetailedReceipt {
			get {
				return ResourceManager.GetString("CommandViewDetailedReceipt", resourceCulture);
			}
		}
		
		public static string CommandViewFullTermsOfService {
			get {
				return ResourceManager.GetString("CommandViewFullTermsOfService", resourceCulture);
			}
		}
		
		public static string CommandViewMessage {
			get {
				return ResourceManager.GetString("CommandViewMessage", resourceCulture);
			}
		}
		
		public static string CommandViewNotice {
			get {
				return ResourceManager.GetString("CommandViewNotice", resourceCulture);
			}
		}
		
		public static string CommandViewOrPayBill {
			get {
				return ResourceManager.GetString("CommandViewOrPayBill", resourceCulture);
			}
		}
		
		public static string CommandViewPayday {
			get {
				return ResourceManager.GetString("CommandViewPayday", resourceCulture);
			}
		}
		
		public static string CommandViewPayments {
			get {
				return ResourceManager.GetString("CommandViewPayments", resourceCulture);
			}
		}
		
		public static string CommandViewPrivacyPolicy {
			get {
				return ResourceManager.GetString("CommandViewPrivacyPolicy", resourceCulture);
			}
		}
		
		public static string CommandViewRecentPayments {
			get {
				return ResourceManager.GetString("CommandViewRecentPayments", resourceCulture);
			}
		}
		
		public static string CommandViewRecentPaymentsShort {
			get {
				return ResourceManager.GetString("CommandViewRecentPaymentsShort", resourceCulture);
			}
		}
		
		public static string CommandViewScheduledPayment {
			get {
				return ResourceManager.GetString("CommandViewScheduledPayment", resourceCulture);
			}
		}
		
		public static string CommandViewSupportCases {
			get {
				return ResourceManager.GetString("CommandViewSupportCases", resourceCulture);
			}
		}
		
		public static string CommandViewTermsOfService {
			get {
				return ResourceManager.GetString("CommandViewTermsOfService", resourceCulture);
			}
		}
		
		public static string CommandViewWebsite {
			get {
				return ResourceManager.GetString("CommandViewWebsite", resourceCulture);
			}
		}
		
		public static string CommandWhatsThis {
			get {
				return ResourceManager.GetString("CommandWhatsThis", resourceCulture);
			}
		}
		
		public static string CommandWhyCantIMakeAPayment {
			get {
				return ResourceManager.GetString("CommandWhyCantIMakeAPayment", resourceCulture);
			}
		}
		
		public static string CommandWhyCantIPayMore {
			get {
				return ResourceManager.GetString("CommandWhyCantIPayMore", resourceCulture);
			}
		}
		
		public static string CommandWhyCantISchedule {
			get {
				return ResourceManager.GetString("CommandWhyCantISchedule", resourceCulture);
			}
		}
		
		public static string CommandYes {
			get {
				return ResourceManager.GetString("CommandYes", resourceCulture);
			}
		}
		
		public static string ConfirmLinkAccountConfirm {
			get {
				return ResourceManager.GetString("ConfirmLinkAccountConfirm", resourceCulture);
			}
		}
		
		public static string ConfirmLinkAccountDescription {
			get {
				return ResourceManager.GetString("ConfirmLinkAccountDescription", resourceCulture);
			}
		}
	}
}
