/*
 * Declares the event sink the app reports user actions to, one void method per event, grouped by
 * screen or flow such as checklist, first-run setup, menu, bill payment, support tree, reviews,
 * tipping and auto pay. Since nothing is returned, a caller fires an event and carries on without
 * any result to check. Many events take no arguments, and the call alone is the signal. The rest
 * pass model objects, record ids, counts or flags that describe the outcome. Callers reach it
 * through IApplication.Analytics.
 */
using System;
using Dorladex.Models;

namespace Dorladex.Analytics {
    public interface IAnalyticsService {

        /// <summary>
        /// The checklist and suggestion upsell events carry no data, so the call alone is the whole
        /// record.
        /// </summary>
        void OnChecklistAddPaydayClicked();
        void OnChecklistConfigureNotificationsClicked();
        void OnChecklistPickBillersClicked();
        void OnChecklistSyncBillerClicked();
        void OnChecklistClosed();
        void OnSuggestionUpsellViewed();
        void OnSuggestionUpsellNext();

        void OnFirstRunSignUpViewed();
        void OnFirstRunSignUpTermsSheetOpened();
        void OnFirstRunSignUpTermsViewed();
        void OnFirstRunSignUpPaymentPromiseViewed();
        void OnFirstRunSignUpPolicyViewed();
        /// <summary>
        /// Phone, password and email each get a populated flag and a valid flag. An empty field
        /// (false, false) can then be told apart from a filled but rejected one (true, false).
        /// </summary>
        void OnFirstRunSignUpNext(bool isPhonePopulated, bool isPhoneValid, bool isPasswordPopulated, bool isPasswordValid, bool isEmailPopulated, bool isEmailValid);
        /// <summary>
        /// skipped lets this one event cover both the finished path and the skipped path.
        /// </summary>
        void OnFirstRunSignUpCompleted(bool skipped);
        void OnFirstRunSignUpCompletedOutOfBand();
        void OnFirstRunSignUpExistingAccount();
        void OnFirstRunSignUpSignIn();

        /// <summary>
        /// There is one independent flag per channel, so any combination fits the signature,
        /// including all three false.
        /// </summary>
        void OnFirstRunConfigureNotificationChannelsCompleted(bool isPushChecked, bool isEmailChecked, bool isTextChecked);
        void OnFirstRunConfigureNotificationChannelsViewed();
        void OnFirstRunConfigureNotificationsViewed();
        /// <summary>
        /// Reminder offsets follow the same pattern as the channels, with three independent flags
        /// and one per offset.
        /// </summary>
        void OnFirstRunConfigureNotificationsCompleted(bool isTwoWeeksChecked, bool isOneWeekChecked, bool isThreeDaysChecked);
        void OnFirstRunNotificationsViewed();

        void OnFirstRunConfigureBillersViewed();

        void OnFirstRunTrackViewed();

        /// <summary>
        /// frequency is nullable, so a call can report added without any frequency.
        /// </summary>
        void OnFirstRunAddPaydayCompleted(PaydayFrequency? frequency, bool added);
        void OnFirstRunAddPaydayPickerViewed();
        void OnFirstRunAddPaydayViewed();

        void OnFirstRunPickBillersSearchSelected();
        void OnFirstRunPickBillersSearchViewed();
        /// <summary>
        /// count and countTotal are separate ints, for example 3 of 12. The signature does not
        /// force count to be at most countTotal.
        /// </summary>
        void OnFirstRunPickBillersLocalCompleted(int count, int countTotal);
        void OnFirstRunPickBillersLocalViewed();
        void OnFirstRunPickBillersCompleted(int count);
        /// <summary>
        /// Two overloads share this name. The parameterless one records only that the event
        /// happened. The other also passes the zip code text and whether it passed validation.
        /// </summary>
        void OnFirstRunPickBillersZipEntered();
        void OnFirstRunPickBillersZipEntered(string zipCode, bool isZipCodeValid);
        void OnFirstRunPickBillersViewed();
        void OnFirstRunPickBillersAllViewed();
        void OnFirstRunPickBillersAllNext(bool skipped);
        void OnFirstRunPickBillersAllCompleted(int count);

        void OnFirstRunGetOrganizedViewed();

        void OnFirstRunLinkBillersViewed();
        /// <summary>
        /// skipped comes with nine independent counts, one for each link state or proof outcome.
        /// Nothing in the signature ties the counts to a total.
        /// </summary>
        void OnFirstRunLinkBillersCompleted(bool skipped, int countLinked, int countLinking, int countClosed, int countLocked, int countProofsAccepted, int countProofsMissing, int countProofsInvalid, int countReminder, int countUnlinked);
        void OnFirstRunLinkBillersLinkClicked();
        void OnFirstRunLinkBillersBillerClicked(string recordId);
        void OnFirstRunLinkBillersSkipClicked();
        void OnFirstRunLinkBillersSkipDismissed();
        void OnFirstRunLinkBillersSkipAccept();
        void OnFirstRunLinkBillersSecureClicked();

        void OnStartNewViewed();
        void OnStartNewSignUp();
        void OnStartNewSignIn();

        /// <summary>
        /// These three take the DeviceNotification itself, so the implementation decides which of
        /// its fields to record.
        /// </summary>
        void OnNotificationReceivedFallback(DeviceNotification notification);
        void OnNotificationReceivedIncorrectUser(DeviceNotification notification);
        void OnNotificationSuppressed(DeviceNotification notification);

        void OnAskIntentViewed();
        void OnAskIntentSignIn();

        void OnCouponPaymentTermsViewed();
        void OnCouponPaymentTermsAccepted();
        void OnCouponPaymentTermsRejected();

        void OnScreenshotTaken();
        void OnScreenshotPromptAccepted();
        void OnScreenshotPromptDismissed();
        void OnScreenshotPromptSubmitted();

        /// <summary>
        /// Both names are free-form strings rather than enums, so any event or panel label can be
        /// passed.
        /// </summary>
        void OnSwipePanelInteraction(string eventName, string panelName);

        void OnAppReferral(string campaign, string channel);

        void OnActivated();

        void OnStartViewed();
        void OnStartSignIn();
        void OnStartSignUp();

        void OnTutorialCompleted();
        void OnChooseBillersCompleted();

        void OnSignUpCompleted();

        /// <summary>
        /// OnHomeOpenShard, OnHomeAddSuggestion and OnHomeDeleteSuggestion each have a Shard
        /// overload and a BalanceShard overload. C# picks one at compile time from the argument's
        /// declared type, not its runtime type.
        /// </summary>
        void OnHomeOpenShard(BalanceShard shard);
        void OnHomeOpenShard(Shard shard);
        void OnHomeAddSuggestion(Shard shard);
        void OnHomeDeleteSuggestion(Shard shard);
        void OnHomeAddSuggestion(BalanceShard shard);
        void OnHomeDeleteSuggestion(BalanceShard shard);
        void OnSuggestionSubmit();
        void OnSuggestionResultSelected();
        void OnSuggestionResultsDismissed();
        void OnHomeViewNotice(Notice notice);
        void OnHomeDismissNotice(Notice notice);

        void OnMenuViewed();
        void OnMenuViewHome();
        void OnMenuViewUpcomingBills();
        void OnMenuViewBillers();
        void OnMenuViewAccounts();
        void OnMenuViewPaydays();
        void OnMenuViewFindMoreBillers();
        void OnMenuViewHelp();
        void OnMenuViewArticles();
        void OnMenuViewSignUp();
        void OnMenuViewSettings();
        void OnMenuViewInvites();
        void OnMenuViewProfile();
        void OnMenuViewRecentPayments();

        void OnUpcomingBillsViewed();
        void OnUpcomingBillsViewBill();

        void OnBillersViewed();
        void OnBillersViewBiller(Biller biller);
        void OnBillersAddBiller();
        void OnBillersAddManualBiller();

        void OnAccountsViewed();
        void OnAccountsViewAccount(Account account);
        void OnAccountsAddCreditCard();
        void OnAccountsAddDebitCard();
        void OnAccountsAddBank();

        void OnFindMoreBillersViewed();
        void OnFindMoreBillersViewSearchResult();
        void OnFindMoreBillersViewSuggestion();
        void OnFindMoreBillersViewSuggestions();
        void OnFindMoreBillersViewCategory(BillerCategory category);

        void OnSupportViewed();
        void OnArticlesViewed();
        void OnArticlesViewArticle(Article article);

        void OnHelpViewed();
        void OnHelpViewType(HelpTopicType type);
        void OnHelpViewSearchResult();
        void OnHelpTopicsViewed(HelpTopicType type);
        void OnHelpTopicsViewHelpTopic(HelpTopic topic);
        void OnBillerIssueViewed(BillerIssue issue);
        void OnHelpViewSupportCase();
        void OnHelpViewRecentPayment();
        void OnCancelRecentPayment();

        void OnSettingsViewed();

        void OnNotificationsViewed();
        void OnNotificationsViewNotification(Notification notification);

        void OnPaydaysViewed();
        void OnPaydaysViewPayday(Payday payday);
        void OnPaydaysAddPayday();

        void OnAddPhoneNumberViewed();
        void OnUpdatePhoneNumberViewed();
        void OnVerifyPhoneNumberViewed();

        void OnThemeViewed();
        void OnThemeUpdated(Theme theme, bool usingSettings);

        void OnAddService(string recordId, BillerCategory category);
        void OnAddServiceCompleted(string recordId, BillerCategory category, bool success);
        void OnUpdateService(Biller biller);
        void OnUpdateServiceCompleted(Biller biller, bool success);

        void OnAddAccountCompleted(Account account);

        void OnAddReminder(string recordId, BillerCategory category);
        void OnAddReminderCompleted(string recordId, BillerCategory category, bool success);

        /// <summary>
        /// The payable, account, amount and fee objects go in whole, together with two flags about
        /// further payments.
        /// </summary>
        void OnPayBillCompleted(Payable payable, PayableAccount account, PayableAmount amount, Fee fee, bool additionalPaymentsExpected, bool additionalPayment);
        void OnPayFirstBillCompleted();
        void OnPayBillGestureCompleted();
        void OnPayBillMissingSelection();
        void OnPayBillPartialAccount();
        void OnPayBillPartialAccountCompleted();
        void OnPayBillPartialAccountCanceled();
        void OnPayBillChooseNewAccount();
        void OnPayBillChooseNewAccountCompleted();
        void OnPayBillChooseNewAccountCanceled();
        void OnPayBillChoosePartialAccount();
        void OnPayBillChoosePartialAccountCompleted();
        void OnPayBillChoosePartialAccountCanceled();
        /// <summary>
        /// fields carries the ProfileFields value that the event reports.
        /// </summary>
        void OnPayBillProfileNeeded(ProfileFields fields);
        void OnPayBillProfileNeededCanceled();
        void OnPayBillProfileNeededSkipped();
        void OnPayBillProfileNeededUpdated();
        void OnPayBillRegistrationCanceled();
        void OnPayBillRegistrationCompleted();
        void OnPayBillReviewCanceled();
        void OnPayBillReviewCompleted();
        void OnPayBillAcceptTermsCanceled();
        void OnPayBillAcceptTermsCompleted();

        void OnCancelBillCompleted();
        void OnDismissBillCompleted(Payable payable);
        void OnSkipBillCompleted(Payable payable);
        void OnDismissReminderBillCompleted(Biller biller);
        void OnSkipReminderBillCompleted(Biller biller);
        void OnUndismissBillCompleted();
        void OnUndismissReminderBillCompleted();
        void OnUnskipBillCompleted();
        void OnUnskipReminderBillCompleted();

        void OnReadArticleCompleted();
        void OnShareArticleCompleted();

        void OnVerifyCodeCompleted();

        void OnAddMessageCompleted();
        void OnForwardCompleted();

        void OnAddPaydayCompleted();

        void OnHelpTopicViewed(HelpTopic topic);
        void OnReadHelpTopicCompleted();

        /// <summary>
        /// A Launched and Completed pair brackets each password flow (get, set, update). Each
        /// Completed call reports whether the flow finished and whether a username and a password
        /// were present.
        /// </summary>
        void OnGetPasswordLaunched();
        void OnGetPasswordCompleted(bool completed, bool hasUsername, bool hasPassword);

        void OnSetPasswordLaunched();
        void OnSetPasswordCompleted(bool completed, bool hasUsername, bool hasPassword);

        void OnUpdatePasswordLaunched();
        void OnUpdatePasswordCompleted(bool completed, bool hasUsername, bool hasPassword);

        /// <summary>
        /// Each of these takes one launched flag, so a single method reports both outcomes.
        /// </summary>
        void OnAddBillerResetPassword(bool launched);
        void OnAddBillerNewAccount(bool launched);
        void OnUpdateBillerResetPassword(bool launched);

        /// <summary>
        /// type can be any AppType value, including None, Picker and FilePicker.
        /// </summary>
        void OnShare(Apps.AppType type, bool success);

        void OnArticleViewed(Article article);

        /// <summary>
        /// The five id strings are positional (account, bill, biller, payday, receipt), so the
        /// argument order at the call site matters.
        /// </summary>
        void OnSupportTreeViewed(string accountId, string billId, string billerId, string paydayId, string receiptId);
        void OnSupportTreeViewedHelp(string topicId);
        void OnSupportTreeNavigated(string uri);
        void OnSupportTreeRewind();
        /// <summary>
        /// stepsCompleted is an int passed with the cancel event.
        /// </summary>
        void OnSupportTreeCancelled(int stepsCompleted);
        void OnSupportTreeSubmitted();

        void OnPayBillPrismUpsellViewed();
        void OnPayBillCardPaymentsUpsellViewed();
        void OnPayBillCouponPaymentsUpsellViewed();
        void OnPayBillSubscriptionUpsellViewed();
        void OnPayBillEnrollSubscription();
        void OnPayBillDeclineSubscription();

        void OnSettingSubscriptionViewed();
        void OnSettingSubscriptionEnrolled();
        void OnSettingSubscriptionUnenrolled();
        void OnSettingSubscriptionPayBill();

        /// <summary>
        /// Shown and Dismissed both take the coachmark id, so the two calls can be matched.
        /// itemTapped separates a tap on the item from a plain dismiss.
        /// </summary>
        void OnCoachmarkShown(string id);
        void OnCoachmarkDismissed(string id, bool itemTapped);

        void OnReviewViewed();
        void OnReviewDeclined();
        void OnReviewSatisfied();
        void OnReviewSatisfiedAccepted();
        void OnReviewSatisfiedDeclined();
        void OnReviewSatisfiedRemind();
        void OnReviewUnsatisfied();
        void OnReviewUnsatisfiedDeclined();
        /// <summary>
        /// reason is free text and is passed as given.
        /// </summary>
        void OnReviewUnsatisfiedSubmitted(string reason);
        void OnReviewUnsatisfiedSupport();

        void OnSignUpSkipped();

        void OnPaidPaymentPendingConfirmed(Payable payable, bool isPaid);

        void OnPaidBillNotificationSettingsViewed();
        void OnSubServiceAdvancedSettingsViewed();

        void OnBillPaymentNotificationRequested(Payable payable);
        void OnBillPaymentNotificationCanceled(Payable payable);
        void OnVerifyEmail(bool updated);

        void OnExclusivePaymentTermsViewed();
        void OnExclusivePaymentTermsAccepted();
        void OnExclusivePaymentTermsRejected();

        void OnPaymentBiometricsRequired();
        void OnNotificationsRegisterFailed(string error);
        void OnNotificationsPromptDecline();
        void OnNotificationsPromptRemind();
        void OnNotificationsPromptEnable();

        void OnLinkBillersLinkNow();
        void OnLinkBillersLinkNextBiller();
        void OnLinkBillersContinue();
        void OnLinkBillersDoItLater();
        void OnLinkBillersDoItLaterAccept();
        void OnLinkBillersDoItLaterDismiss();
        void OnLinkBillersSyncSummaryViewed();
        void OnLinkBillersCollapseExpand();
        void OnLinkBillersAddServiceViewed();
        void OnLinkBillersUpdateServiceViewed();

        /// <summary>
        /// The notify flag and the PaymentOptionType value describe the mock payment being
        /// reported.
        /// </summary>
        void OnMockDevicePayClicked(bool notify, PaymentOptionType type);

        void UpdateIdentity();
        /// <summary>
        /// It takes fifteen int counts, a nullable nearest due date, four string arrays in category
        /// and record-id pairs, and fromHome. fromHome defaults to false. That default comes from
        /// this interface declaration, so calls made through IAnalyticsService get false whatever
        /// an implementation declares.
        /// </summary>
        void OnLinkBillersOverview(int countBillersLinked, int countBillersSyncing, int countBillersError, int countTotalLinkViewed, int countTotalPicked, int countTotalAddBiller, int countTotalAddBillerNoAdd, int countTotalUpdateBiller, int countTotalUpdateBillerNoAdd, int countTotalBillerErrors, int countTotalForgotPassword, int countTotalSuggestedProofs, int countTotalHelpViewed, int countTotalBills, int countTotalBalances, DateTime? nearestDueBill, string[] billerErrorCategories, string[] billerErrorRecordIds, string[] billerUnlinkedCategories, string[] billerUnlinkedRecordIds, bool fromHome = false);

        /// <summary>
        /// Every interstitial event passes the Interstitial object itself, so seen, close and the
        /// three actions can all be tied to the same item.
        /// </summary>
        void OnInterstitialSeen(Interstitial interstitial);
        void OnInterstitialClose(Interstitial interstitial);
        void OnInterstitialLearnMore(Interstitial interstitial);
        void OnInterstitialTryNow(Interstitial interstitial);
        void OnInterstitialAlternateAction(Interstitial interstitial);

        void OnTipUpsellSeen();
        void OnTipUpsellSendTip();
        void OnTipUpsellClose();
        /// <summary>
        /// amount is an int, so a fractional tip cannot be passed.
        /// </summary>
        void OnTippingSendTip(int amount, TippingType type);
        void OnTippingClose();
        void OnTippingShardTip();
        void OnTippingShardDismiss();
        void OnTippingBillUpsell();

        void OnViewAutoPay();
        void OnViewAutoPaySettings(string recordId);
        /// <summary>
        /// Enable takes payCurrentBill and Update does not. Cancel takes cancelCurrentBill along
        /// with only type and recordId. So only enabling and cancelling say anything about the
        /// current bill.
        /// </summary>
        void OnEnableAutoPay(AutoPayType type, string displayName, string recordId, AutoPayAmountType amountType, AutoPayDateType dateType, bool payCurrentBill);
        void OnUpdateAutoPay(AutoPayType type, string displayName, string recordId, AutoPayAmountType amountType, AutoPayDateType dateType);
        void OnCancelAutoPay(AutoPayType type, string recordId, bool cancelCurrentBill);
        void OnAutoPayUpsellSeen(Biller biller);
        void OnAutoPayUpsellViewSettings(Biller bille);
        void OnAutoPayUpsellClosed(Biller biller);
    }
}
