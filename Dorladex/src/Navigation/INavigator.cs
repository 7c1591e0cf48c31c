/*
 * Declares the navigation contract that view models call to open screens and popups and to collect
 * input from chooser screens. Almost every request returns void, so a result reaches the caller
 * only through the delegates it passes in. A typed callback carries the chosen value, and a
 * parameterless callbackCancel signals that the user backed out. The On-prefixed members take
 * events back in, such as a finished navigation or a callback addressed by string id. Many screens
 * come as overload sets that differ only in the model object or ids they start from.
 */
using System;
using Dorladex.Models;
using Dorladex.ViewModels.Main;

namespace Dorladex.Navigation
{
    /// <summary>
    /// ViewDeviceNotification is the only member that returns a value, a bool. Every other request
    /// gives the caller nothing back synchronously and reports only through the delegates it was
    /// handed.
    /// </summary>
    public interface INavigator
    {
        /// <summary>
        /// Takes a parameterless action tied to navigation completion, so the action must capture
        /// any state it needs itself.
        /// </summary>
        void OnNavigationCompleted(Action action);
        /// <summary>
        /// These callback entry points address a callback by string id instead of by delegate, and
        /// the arguments arrive untyped as object[]. A call with no extra arguments passes an empty
        /// array.
        /// </summary>
        void OnInvokeCallback(string id, params object[] args);
        void OnInvokeCancelCallback(string id, params object[] args);
        /// <summary>
        /// Differs from the two entry points above only by a name string passed alongside the id.
        /// </summary>
        void OnInvokeCustomCallback(string id, string name, params object[] args);

        void Reset();

        void ViewWelcomePopup();

        void FirstRunLinkBillers();
        void FirstRunLinkBillersSkipPrompt(Action callback, Action callbackCancel);
        void FirstRunGetOrganized();
        void FirstRunPickBillers();
        void FirstRunPickBillersLocal();
        void FirstRunPickBillersAll();
        /// <summary>
        /// The picked record comes back through an Action&lt;Record&gt;, and unlike most pickers
        /// here there is no cancel delegate.
        /// </summary>
        void FirstRunPickBillersSearch(BillerCategory category, Action<Record> callback);
        void FirstRunAddPayday();
        /// <summary>
        /// FirstRunTrack and FirstRunConfigureBills both take the payday days as an int array
        /// passed in by the caller.
        /// </summary>
        void FirstRunTrack(int[] paydayDays);
        void FirstRunConfigureBills(int[] paydayDays);
        void FirstRunNotifications();
        void FirstRunConfigureNotifications();
        void FirstRunConfigureNotificationChannels();
        void FirstRunSignUp();

        /// <summary>
        /// Takes a confirm delegate and a cancel delegate, and both are required.
        /// </summary>
        void ViewCouponPaymentTerms(Action callback, Action callbackCancel);
        void ViewCouponPrompt();
        void ViewConnectivityPopup(Action callback);
        void ViewDetailedReceipt(BillReceipt receipt);
        void ViewReceiptNotification(Notification notification, Action callback);
        void ViewReceiptFollowUp(BillReceipt receipt, BillReceiptFollowUp followUp, Action callback);
        void ViewReceipt(BillReceipt receipt);
        void ViewReceipts();
        void UpdateProfile();
        void UpdateProfileForPayBill();
        void UpdateBankAutomaticForPayBill(Payable payable);
        void EmailDigestUpsell(string message, bool actionUpsell, Action callback);
        void ViewEmailSettings();
        void ViewNotificationsSettingsHelp();
        void ViewEnvironment();
        void ViewStart(bool fromSignOut);
        void ViewStartNew();
        void ViewServiceSummary(Biller biller, bool firstRun);
        void ViewServiceSummaryPopup(Biller biller, bool firstRun);
        /// <summary>
        /// The bool return is the caller's only synchronous way to learn the outcome of showing a
        /// device notification.
        /// </summary>
        bool ViewDeviceNotification(DeviceNotification notification);
        void ResetPasswordAuthenticated();
        void UpdateUsername(bool fromSettings);
        void UpdateUsernameCode(bool fromSettings);
        void ViewDebug();
        /// <summary>
        /// Every parameter is optional, so a bare call passes false for each flag, null for the
        /// navigation URL and null for the nullable HomeScreenView.
        /// </summary>
        void ViewHomeScreen(bool showRegister = false, bool showVerify = false, bool showUpsell = false, string showNavigationUrl = null, bool firstRun = false, HomeScreenView? view = null);
        void ViewThemeSetting();
        void ViewSoundsSetting();
        void ViewSubscriptionSetting();
        /// <summary>
        /// The two-argument overload below omits the fromDeviceNotification flag.
        /// </summary>
        void ViewNavigationUri(string uri, bool refresh, bool fromDeviceNotification);
        void ViewNavigationUri(string uri, bool refresh);
        void ViewShard(Shard shard);
        void ViewBalanceShard(BalanceShard shard);
        void ViewSuggestionUpsell(Shard shard);
        void ViewSuggestionUpsell(Biller biller);
        void ViewSuggestionUpsellToLinkBillers();
        void ViewSuggestionUpsellToChooseService();
        void ViewStatement(string billerId, string documentId);
        void ViewStatementEnrollment();

        void ConnectBillers();
        void ViewSuggestions(bool firstRun);

        void Back();
        void BackFromPhysicalButtonPress();
        void EntryPoint();
        void BackToEntryPoint();
        void BackToAccountsOrEntryPoint();
        void BackToFirstRunOrEntryPoint();
        void BackToBillersOrEntryPoint();
        void BackToSettingsAccountOrEntryPoint();
        void BackToHelpOrEntryPoint();
        void BackToAutoPayOrEntryPoint();

        /// <summary>
        /// Launch overloads take either a contact with a display name and account number, a bare
        /// URL, or a URL together with the navigateToEntryPointIfExternal flag.
        /// </summary>
        void Launch(Contact contact, string displayName, string accountNumber);
        void Launch(string url);
        void Launch(string url, bool navigateToEntryPointIfExternal);
        /// <summary>
        /// navBarVisible defaults to true and title is optional.
        /// </summary>
        void LaunchInBrowserOverlay(string url, bool navBarVisible = true, string title = "");
        void Review();
        void ReviewSystemPrompt();

        void AddAccount();
        void AddAccount(AccountType type);
        /// <summary>
        /// The two AddAccountForPayBill overloads differ in their callback types. This one takes a
        /// nullable amount and reports a PayableAccount, while the next takes an AccountSubtype and
        /// reports a plain Account.
        /// </summary>
        void AddAccountForPayBill(Payable payable, decimal? amount, Action<PayableAccount> callback, Action callbackCancel);
        void AddAccountForPayBill(AccountSubtype subtype, Payable payable, Action<Account> callback, Action callbackCancel);
        void AddAccountForSubscription(AccountType type, Action<Account> callback, Action callbackCancel);
        void AddAccountSync(Account account, Record record, bool newAccount, bool firstRun);
        void AddAccountSyncChoice(Account account, bool newAccount);
        /// <summary>
        /// Receives the payable, account and scheduled date of a payment already chosen, plus a
        /// firstBill flag.
        /// </summary>
        void AddAccountSyncChoiceAfterPayBill(Payable payable, PayableAccount account, PayableDate scheduledDate, bool firstBill);
        void AddAccountSyncHelp(Account account);
        void AddPayday();
        void AddPin();
        void CompleteFirstRun();
        void CompletePin(bool fromLaunch);

        void AddReminder(Record record, bool firstRun);
        void AddReminder(Biller biller, bool firstRun);

        void AddService(Biller biller, RecordType type, bool firstRun);
        void AddService(SuggestedRecord record, BillerCategory category, RecordType type, bool firstRun);
        void AddService(Record record, BillerCategory category, RecordType type, bool firstRun);

        void AddServiceBranded(Biller biller, RecordType type, bool firstRun);
        /// <summary>
        /// Only this AddServiceBranded overload has delegates. It adds the inputOnly and
        /// inputOnlyLast flags and reports the entered values as a string array through callback.
        /// </summary>
        void AddServiceBranded(Biller biller, RecordType type, bool firstRun, bool inputOnly, bool inputOnlyLast, Action<string[]> callback, Action callbackCancel);
        void AddServiceBranded(Record record, BillerCategory category, RecordType type, bool firstRun);

        /// <summary>
        /// Every bound is nullable, so callers pass only the ones they have. There are two pairs of
        /// bounds, soft and hard, plus flags for whether values below the minimum or above the
        /// maximum are allowed. The result is a non-null decimal, and the second overload adds help
        /// text and a help topic id.
        /// </summary>
        void ChooseAmount(string description, decimal? initialAmount, decimal? softMinAmount, decimal? softMaxAmount, decimal? hardMinAmount, decimal? hardMaxAmount, bool lessThanMinimumAllowed, bool moreThanMaximumAllowed, Action<decimal> callback, Action callbackCancel);
        void ChooseAmount(string description, decimal? initialAmount, decimal? softMinAmount, decimal? softMaxAmount, decimal? hardMinAmount, decimal? hardMaxAmount, bool lessThanMinimumAllowed, bool moreThanMaximumAllowed, string helpText, string helpTopicId, Action<decimal> callback, Action callbackCancel);
        /// <summary>
        /// Min, max and both jump dates are nullable, and each jump date has its own label text.
        /// The chosen value comes back as a non-null DateTime, and the second overload adds help
        /// text and a topic id.
        /// </summary>
        void ChooseDate(string headerText, DateTime? minDate, DateTime? maxDate, DateTime? jumpDate1, string jumpDate1Text, DateTime? jumpDate2, string jumpDate2Text, DateTime? initialValue, Action<DateTime> callback, Action callbackCancel);
        void ChooseDate(string headerText, DateTime? minDate, DateTime? maxDate, DateTime? jumpDate1, string jumpDate1Text, DateTime? jumpDate2, string jumpDate2Text, DateTime? initialValue, string helpText, string helpTopicId, Action<DateTime> callback, Action callbackCancel);
        /// <summary>
        /// disabledDay is a nullable int naming at most one day to disable, and the chosen day
        /// comes back as an int.
        /// </summary>
        void ChooseDayOfMonth(string headerText, int? initialValue, int? disabledDay, Action<int> callback, Action callbackCancel);
        /// <summary>
        /// callbackCancel defaults to null here and in several other choosers, so an implementation
        /// can receive a null cancel delegate.
        /// </summary>
        void ChooseState(State initialValue, Action<State> callback, Action callbackCancel = null);
        /// <summary>
        /// The initial values and the filter values are separate nullable pairs, and the callback
        /// receives the owner type and subtype together.
        /// </summary>
        void ChooseBankAccountOwnerType(AccountOwnerType? initialOwnerType, AccountSubtype? initialSubtype, AccountOwnerType? filterOwnerType, AccountSubtype? filterSubtype, Action<AccountOwnerType, AccountSubtype> callback, Action callbackCancel = null);
        void ChooseCardAccountOwnerType(AccountOwnerType? initialOwnerType, Action<AccountOwnerType> callback, Action callbackCancel = null);
        void ChooseReminderCategory(BillerCategory? initialValue, Action<BillerCategory> callback, Action callbackCancel);
        void ChooseReminderFrequency(ReminderFrequency? initialValue, Action<ReminderFrequency> callback, Action callbackCancel);
        void ChooseReminderInterval(ReminderInterval? initialValue, Action<ReminderInterval> callback, Action callbackCancel);
        void ChooseProofDate(string description, DateTime? initialValue, Action<DateTime> callback, Action callbackCancel = null);
        void ChooseProofChoice(string description, string[] choices, string initialValue, Action<string> callback, Action callbackCancel = null);

        void ChoosePaydayDayOfMonth(PaydayDayOfMonth? initialValue, Action<PaydayDayOfMonth> callback, Action callbackCancel);
        void ChoosePaydayDayOfWeek(PaydayDayOfWeek? initialValue, Action<PaydayDayOfWeek> callback, Action callbackCancel);
        void ChoosePaydayFrequency(PaydayFrequency? initialValue, Action<PaydayFrequency> callback, Action callbackCancel);
        /// <summary>
        /// Unlike the other payday choosers, it also needs a non-null PaydayDayOfWeek besides the
        /// initial value.
        /// </summary>
        void ChoosePaydayNextOccurence(DateTime? initialValue, PaydayDayOfWeek day, Action<DateTime> callback, Action callbackCancel);
        /// <summary>
        /// The three ChoosePayBillAccount overloads differ only in how accounts are narrowed: not
        /// at all, by a nullable PaymentOptionType filter, or by a filteredAccount string.
        /// </summary>
        void ChoosePayBillAccount(Payable payable, PayableAmount amount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel);
        void ChoosePayBillAccount(Payable payable, PaymentOptionType? filter, PayableAmount amount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel);
        void ChoosePayBillAccount(Payable payable, PayableAmount amount, string filteredAccount, bool updatePartialInline, Action<PayableAccount> callback, Action callbackCancel);
        void ChoosePayBillDate(Payable payable, Action<PayableDate> callback, Action callbackCancel);
        /// <summary>
        /// minAmount is optional with a null default, so the language requires it to come after the
        /// required delegates.
        /// </summary>
        void ChoosePayBillAmount(Payable payable, Action<PayableAmount> callback, Action callbackCancel, decimal? minAmount = null);

        void ChoosePinTimeout(PinTimeout? timeout, Action<PinTimeout> callback, Action callbackCancel = null);

        void ChooseSubscriptionAccount(Account initialValue, Action<Account> callback, Action callbackCancel);

        /// <summary>
        /// ChooseService and ChooseServiceFromCategory take no delegate, so the choice is not
        /// handed back to the caller through this interface.
        /// </summary>
        void ChooseService(RecordType filter, bool firstRun);
        void ChooseServiceFromCategory(BillerCategory billerCategory, RecordType filter, bool firstRun);
        void SuggestService(BillerCategory billerCategory, string suggestionId, bool firstRun);
        /// <summary>
        /// Adds a parameterless callback but no cancel delegate.
        /// </summary>
        void SuggestService(BillerCategory billerCategory, string suggestionId, bool firstRun, Action callback);

        void Facebook();
        void LockScreen();
        void Marketplace();
        void RemovePin();
        void ResetPassword(string username, bool fromFirstRun);
        void SignIn(bool fromFirstRun);
        void SignUp();
        void SignUp(bool update);
        /// <summary>
        /// This SignUp overload is the only one with delegates, and its cancel delegate is
        /// optional.
        /// </summary>
        void SignUp(string description, bool firstRun, Action callback, Action callbackCancel = null);
        /// <summary>
        /// Both parameters are optional, so a bare call passes unregistered as false and a null
        /// message.
        /// </summary>
        void SignOut(bool unregistered = false, string message = null);
        void DeleteAccount(string message);
        void DeleteAccountCompleted();
        void Twitter();
        void UpdateAccount(Account account);
        void UpdateAccount(PayableAccount account);
        void UpdateAccountForPayBill(PayableAccount account, Action<Account> callback, Action callbackCancel);
        void UpdateAccountAddress(Account account);
        void UpdateAccountSync(Account account);
        void UpdateReminderBillAmountDue(Biller biller, Bill bill, Billstub billstub);
        void UpdateReminderBillDueDate(Biller biller, Bill bill, Billstub billstub);
        void UpdatePassword();
        void UpdateReminder(Biller biller, bool firstRun, Action<bool> callback);
        void UpdateService(Biller biller, bool firstRun, bool sync = false);
        void UpdateServiceBranded(Biller biller, bool firstRun, bool sync = false);
        void UpdatePayday(Payday payday);
        void UpdatePaystubAmount(Payday payday, Paystub paystub);
        void UpdatePaystubDate(Payday payday, Paystub paystub);
        void VerifyPhoneNumber();
        void VerifyPhoneNumber(bool inInlineFlow, Action callback);

        void ViewAbout();

        void ViewAccount(Account account);
        void ViewAccountNickname(Account account);
        void ViewAccounts();

        void ViewArticles();
        void ViewArticle(Article article);

        void ViewHelpTopics(HelpTopicType type);
        void ViewHelpTopics(HelpTopicType type, string category);
        void ViewHelpTopic(HelpTopic topic);
        void ViewHelpTopicPopup(string topicId);
        void ViewHelpTopicPopup(string topicId, string buttonColor, string buttonPressColor, string buttonTextColor);

        /// <summary>
        /// fallback defaults to true, and callbackCancel is required here, while ViewEnterPinPopup
        /// makes it optional.
        /// </summary>
        void ViewAuthenticationPopup(string message, Action callback, Action callbackCancel, bool fallback = true);
        void ViewEnterPinPopup(string message, Action callback, Action callbackCancel = null);

        void ViewBill(Biller biller, Bill bill);
        void ViewBill(Biller biller, Bill bill, Payment payment);
        void ViewBill(Biller biller, Bill bill, Coupon coupon);
        void ViewBillPrismUpsell(bool fromFirstPayment);
        void ViewBillCardPaymentsUpsell(Action callback, Action callbackCancel);
        void ViewBillCouponPaymentsUpsell(Action callback, Action callbackCancel);
        void ViewBillCardPaymentsHelp();
        void ViewBillPromise();
        /// <summary>
        /// Each change delegate receives a continuation. For example, changeAccountCallback is
        /// handed an Action&lt;PayableAccount&gt;, and the caller invokes it with the replacement
        /// account; amount and date work the same way.
        /// </summary>
        void ViewBillReview(Payable payable, PayableAccount account, PayableAmount amount, PayableDate date, Action callback, Action callbackCancel, Action<Action<PayableAccount>> changeAccountCallback, Action<Action<PayableAmount>> changeAmountCallback, Action<Action<PayableDate>> changeDateCallback);

        void ViewMakePayment(Biller biller, SubService sub);
        void ViewMakePayment(Payable payable);

        void ViewReminderBill(Biller biller, Bill bill);
        void ViewReminderBillstub(Biller biller, Billstub billstub);

        void ViewBills(Biller biller, SubService sub);
        void ViewReminderBills(Biller biller);

        void ViewStatements(string billerId, string subServiceId);
        void ViewReminderBillstubs(Biller biller);

        /// <summary>
        /// One overload identifies the bill by string ids and a string scheduled date, with
        /// optional account and service ids. The other passes the model objects directly.
        /// </summary>
        void ViewHomeScreenBill(string billId, string scheduledDate, bool firstBill, string accountId = null, string serviceId = null, string subServiceId = null, bool showAutoPayUpsell = false);
        void ViewHomeScreenBill(Payable payable, PayableDate scheduledDate, PayableAccount account, bool firstBill);

        void ViewDevice(Device device);
        void ViewDevices();

        void ViewPayday(Payday payday);
        void ViewPaystub(Payday payday, Paystub paystub);
        void ViewPaydays();
        void ViewPaidPaystubs(Payday payday);
        void ViewUnpaidPaystubs(Payday payday);

        /// <summary>
        /// Every parameter is optional. A bare call passes false for the four flags and null for
        /// payable and the nullable scheduled date.
        /// </summary>
        void ViewShare(bool upsell = false, bool isFirstBill = false, bool isScheduledBill = false, bool isFromMenu = false, Payable payable = null, DateTime? scheduled = null);

        void ViewLegal();

        void ViewNotification(Notification notification);
        void ViewNotificationsSetting();

        void ViewPayment(Biller biller, Payment payment);
        void ViewPayments(Biller biller, SubService sub);
        void ViewPayments(Payable payable);

        void ViewPinSettings();
        void ViewDiagnosticsSettings();
        void ViewPrivacy();

        void ViewReminder(Biller biller);

        void ViewSecurity();
        void ViewSettings();

        void ViewSubService(Biller biller, SubService sub);
        void ViewSubService(Payable payable);
        void ViewSubServiceNickname(Biller biller, SubService sub);
        void ViewSubServiceAdvancedSettings(Biller biller, SubService sub);
        void ViewSubServiceAdvancedSettings(Payable payable);

        void ViewService(Biller biller);
        void ViewServiceNickname(Biller biller);
        void ViewBillers();

        void ViewHelp();
        void ViewSupport(bool fromReview = false, bool fromRemoval = false, bool refresh = false);
        /// <summary>
        /// Unlike the other popups here, the cancel delegate also receives a string.
        /// </summary>
        void ViewSupportInputPopup(string message, Action<string> callback, Action<string> cancelCallback);
        void ViewSupportScreenshotPopup();
        void ViewSupportTree();
        /// <summary>
        /// The ViewSupportTree overloads take either no argument or one context object: a biller
        /// with a bill, a payable, an account, a payday, a help topic or a receipt.
        /// </summary>
        void ViewSupportTree(Biller biller, Bill bill);
        void ViewSupportTree(Payable payable);
        void ViewSupportTree(Account account);
        void ViewSupportTree(Payday payday);
        void ViewSupportTree(HelpTopic topic);
        void ViewSupportTree(BillReceipt receipt);
        void ViewSupportCase(SupportCase supportCase, bool fromSupportTree);
        void ViewSupportCases();
        void ViewSupportNotification(Notification notification, Action callback);

        void ViewBillerIssue(BillerIssue billerIssue);

        void ChooseSupportAccount(Account account, Action<Account> callback, Action callbackCancel);
        void ChooseSupportBiller(Biller biller, Action<Biller> callback, Action callbackCancel);
        void ChooseSupportBalance(Biller biller, Balance balance, Action<Balance> callback, Action callbackCancel);
        void ChooseSupportBill(Biller biller, Bill bill, Action<Bill> callback, Action callbackCancel);
        void ChooseSupportChoice(string[] choices, string initialValue, Action<string> callback, Action callbackCancel);
        void ChooseSupportPayday(Payday payday, Action<Payday> callback, Action callbackCancel);
        void ChooseSupportReceipt(BillReceipt receipt, Action<BillReceipt> callback, Action callbackCancel);

        void ViewTerms();
        void ViewExclusivePaymentOptionsTerms(Action callback, Action callbackCancel);
        
        void ViewUserDetails();

        void ViewNotificationsPrompt(string message, bool actionUpsell, Action callback, Action callbackCancel = null);

        void LinkBillers(Biller biller);
        void LinkNextBiller();
        void ViewLinkBillersSkipPrompt(Action callback, Action callbackCancel);
        void ViewLinkBillersSyncingPrompt(Biller biller);

        void ViewInterstitial(Interstitial interstitial, Action callback);
        /// <summary>
        /// Adds a payments count and a boolean flag on top of the plain interstitial and callback
        /// arguments.
        /// </summary>
        void ViewNetflixInterstitial(Interstitial interstitial, int payments, bool hasNetflix, Action callback);

        /// <summary>
        /// accountId is optional here and in the tipping popup, defaulting to null.
        /// </summary>
        void ViewTipping(string accountId = null);
        void ViewTippingUpsellPopup(string accountId = null);

        void ViewPayBillPrompt();

        void ViewAutoPay();
        void ViewAutoPayAddSubService();
        void ViewAutoPaySettings(Biller biller, SubService subService);
        void ViewAutoPaySettings(Payable payable);
        void ViewAutoPayUpsellPopup(string serviceId, string subServiceId);
    }
}
