/*
 * Turns app events into named analytics records. Most public handlers pick a fixed event name,
 * sometimes build a string-to-string parameter dictionary from their arguments, and pass both to
 * an abstract LogEvent that a subclass implements. The class has no fields, so handlers share no
 * state and can be called in any order. Order matters only inside a few handlers that make more
 * than one call, such as OnPayBillCompleted and OnStartViewed, which log their named event before
 * calling a second abstract hook. Subclasses also supply the activation, bill-pay, install,
 * identity and push-notification hooks, and ShouldSendAppsFlyerEvent gives them a fixed list of
 * event names for AppsFlyer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dorladex.Apps;
using Dorladex.Models;

namespace Dorladex.Analytics
{
	/// <summary>
	/// Implements IAnalyticsService by turning each interface call into one or more LogEvent calls
	/// with snake_case keys; where those events go is up to the concrete subclass. Every parameter
	/// value is a string made by ToString or passed through as given. Bools therefore arrive as
	/// "True" or "False", and enums as their member names. A value can be null wherever an argument
	/// or a nullable property is null, so LogEvent implementations have to accept null values.
	/// </summary>
	internal abstract class AnalyticsServiceBase : IAnalyticsService
	{
		/// <summary>
		/// Activation goes only to the LogActivation hook and no named event is logged here, so any
		/// activation event name is left to the subclass.
		/// </summary>
		public void OnActivated()
		{
            LogActivation();
        }

		/// <summary>
		/// The parameterless handlers from here on all follow one pattern: the call maps to a
		/// single fixed event name with no dictionary, using the LogEvent overload that takes only
		/// a name.
		/// </summary>
		public void OnTutorialCompleted()
		{
			LogEvent("mb_mobile_tutorial_completion");
		}

		public void OnSignUpCompleted()
		{
			LogEvent("mb_mobile_complete_registration");
		}

        /// <summary>
        /// Logged when adding a service starts. OnAddServiceCompleted logs the outcome with the
        /// same two keys plus success. The record id is stored as given, so a null id becomes a
        /// null parameter value.
        /// </summary>
        public void OnAddService(string recordId, BillerCategory category)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, and so do collection
            // initializers. Keys within one handler must stay distinct when parameters are added
            // here or in any handler below.
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", category.ToString());
            parameters.Add("biller_record_id", recordId);
            LogEvent("mb_service_adding", parameters);
        }
        
		/// <summary>
		/// mb_service_added is one of the names ShouldSendAppsFlyerEvent accepts. Renaming the
		/// string here drops it from that list unless the switch at the end of the class is changed
		/// to match.
		/// </summary>
		public void OnAddServiceCompleted(string recordId, BillerCategory category, bool success)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", category.ToString());
            parameters.Add("biller_record_id", recordId);
            parameters.Add("success", success.ToString());
            LogEvent("mb_service_added", parameters);
        }
        
		/// <summary>
		/// Reads the category and record id from the Biller instead of taking them as arguments. A
		/// null biller throws NullReferenceException before anything is logged; the same holds for
		/// every handler that dereferences its argument without a null check.
		/// </summary>
		public void OnUpdateService(Biller biller)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", biller.Category.ToString());
            parameters.Add("biller_record_id", biller.RecordId);
            LogEvent("mb_service_updating", parameters);
        }
        
		/// <summary>
		/// Same keys as OnUpdateService plus success, logged under a separate completed-event name
		/// so start and outcome can be paired by record id.
		/// </summary>
		public void OnUpdateServiceCompleted(Biller biller, bool success)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", biller.Category.ToString());
            parameters.Add("biller_record_id", biller.RecordId);
            parameters.Add("success", success.ToString());
            LogEvent("mb_service_updated", parameters);
        }

		/// <summary>
		/// Records only the account subtype, under the key account_type. mb_account_added is on the
		/// ShouldSendAppsFlyerEvent list.
		/// </summary>
		public void OnAddAccountCompleted(Account account)
		{
            var parameters = new Dictionary<string, string>();
            parameters.Add("account_type", account.Subtype.ToString());
            LogEvent("mb_account_added", parameters);
		}
        
		/// <summary>
		/// This handler and OnAddReminderCompleted both log under mb_reminder_added. Downstream,
		/// the two can only be told apart by whether a success parameter is present.
		/// </summary>
		public void OnAddReminder(string recordId, BillerCategory category)
        {
			var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", category.ToString());
            parameters.Add("biller_record_id", recordId);
            LogEvent("mb_reminder_added", parameters);
        }

        public void OnAddReminderCompleted(string recordId, BillerCategory category, bool success)
        {
			var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", category.ToString());
            parameters.Add("biller_record_id", recordId);
            parameters.Add("success", success.ToString());
            LogEvent("mb_reminder_added", parameters);
        }

        /// <summary>
        /// Builds the largest event in the class from the payable, the paying account and the
        /// amount, then reports the fee-inclusive total to LogBillPay. Payable, account and amount
        /// are dereferenced directly and so must be non-null; fee may be null. mb_bill_paid is on
        /// the AppsFlyer list.
        /// </summary>
        public void OnPayBillCompleted(Payable payable, PayableAccount account, PayableAmount amount, Fee fee, bool additionalPaymentsExpected, bool additionalPayment)
        {
			// The fee is computed from the base amount and added once. For example, if GetFeesPaid
			// returns 2.50 for an amount of 100.00, total becomes 102.50. With no fee object the
			// total stays 100.00.
			decimal total = amount.Amount;
			if(fee != null){
				total += fee.GetFeesPaid(total);
			}

			// A payment counts as virtual-card capable only when the payable allows virtual-card
			// payments and the paying account is a card. A non-card account on such a payable
			// gives False.
			var virtualCardCapable = payable.VirtualCardPaymentAllowed && account.AccountType == AccountType.Card;

            // Decimals are formatted with the invariant culture, so the separator is always a
            // period whatever the device locale. amount_due is null when the payable has no amount
            // due, because the null-conditional skips ToString. on_time negates PastDue, so a
            // past-due payable logs "False". The app and device values come from the static
            // AppInfo and DeviceInfo at call time.
            var parameters = new Dictionary<string, string> {
				{ "account_type", account.AccountSubtype.ToString() },
				{ "account_funding_type", account.FundingType.ToString() },
				{ "account_payment_option_type", account.PaymentOptionType.ToString() },
				{ "additional_expected", additionalPaymentsExpected.ToString() },
				{ "additional_payment", additionalPayment.ToString() },
				{ "amount", total.ToString(CultureInfo.InvariantCulture) },
				{ "amount_due", payable.AmountDue?.ToString(CultureInfo.InvariantCulture) },
				{ "app_version", AppInfo.Version },
				{ "app_version_num", AppInfo.VersionNum },
				{ "biller_category", payable.BillerCategory.ToString() },
				{ "biller_name", payable.BillerDisplayName },
				{ "biller_record_id", payable.RecordId },
				{ "device_type", DeviceInfo.SimpleType },
				{ "on_time", (!payable.PastDue).ToString() },
				{ "virtual_card_capable", virtualCardCapable.ToString() }
			};

            // The named event is logged first. The revenue hook then receives the same
            // fee-inclusive total that went into the amount parameter, not the raw payment amount.
            LogEvent("mb_bill_paid", parameters);
            LogBillPay(total);
        }

        /// <summary>
        /// The achievement is identified by a fixed fb_description value under a general
        /// achievement event name, not by its own event name.
        /// </summary>
        public void OnPayFirstBillCompleted()
        {
			var parameters = new Dictionary<string, string> {
				{ "fb_description", "first_bill_paid" }
			};

            LogEvent("mb_mobile_achievement_unlocked", parameters);
        }

        /// <summary>
        /// The pay-bill handlers below mark single steps of the payment flow: partial payments,
        /// choosing accounts, profile, registration, review and terms. Each has its own fixed event
        /// name.
        /// </summary>
        public void OnPayBillGestureCompleted()
        {
            LogEvent("mb_paybill_paying");
        }

		public void OnPayBillMissingSelection()
		{
			LogEvent("mb_paybill_missing_selection");
		}

		public void OnPayBillPartialAccount()
		{
			LogEvent("mb_paybill_partial");
		}

		public void OnPayBillPartialAccountCompleted()
		{
			LogEvent("mb_paybill_partial_completed");
		}

		public void OnPayBillPartialAccountCanceled()
		{
			LogEvent("mb_paybill_partial_canceled");
		}

		public void OnPayBillChooseNewAccount()
		{
			LogEvent("mb_paybill_choose_new_account");
		}

		public void OnPayBillChooseNewAccountCompleted()
		{
			LogEvent("mb_paybill_choose_new_account_completed");
		}

		public void OnPayBillChooseNewAccountCanceled()
		{
			LogEvent("mb_paybill_choose_new_account_canceled");
		}

		public void OnPayBillChoosePartialAccount()
		{
			LogEvent("mb_paybill_choose_partial_account");
		}

		public void OnPayBillChoosePartialAccountCompleted()
		{
			LogEvent("mb_paybill_choose_partial_account_completed");
		}

		public void OnPayBillChoosePartialAccountCanceled()
		{
			LogEvent("mb_paybill_choose_partial_account_canceled");
		}

        /// <summary>
        /// Joins the field names with semicolons into one value. Names A and B give "A;B", and an
        /// empty list gives an empty string. A null fields object throws before anything is logged.
        /// </summary>
        public void OnPayBillProfileNeeded(ProfileFields fields)
        {
            var names = fields.ToListOfNames();
            var fieldsString = string.Join(";", names);

			var parameters = new Dictionary<string, string> {
				{ "fields", fieldsString }
			};
            
            LogEvent("mb_paybill_profile_needed", parameters);
        }

        public void OnPayBillProfileNeededCanceled()
        {
            LogEvent("mb_paybill_profile_needed_canceled");
        }

        public void OnPayBillProfileNeededSkipped()
        {
            LogEvent("mb_paybill_profile_needed_skipped");
        }

        public void OnPayBillProfileNeededUpdated()
        {
            LogEvent("mb_paybill_profile_needed_updated");
        }

		public void OnPayBillRegistrationCanceled()
		{
			LogEvent("mb_paybill_registration_canceled");
		}

        public void OnPayBillRegistrationCompleted()
        {
            LogEvent("mb_paybill_registration_completed");
        }

		public void OnPayBillReviewCanceled()
		{
			LogEvent("mb_paybill_review_canceled");
		}

		public void OnPayBillReviewCompleted()
		{
			LogEvent("mb_paybill_review_completed");
		}

		public void OnPayBillAcceptTermsCanceled()
		{
			LogEvent("mb_paybill_terms_canceled");
		}

		public void OnPayBillAcceptTermsCompleted()
		{
			LogEvent("mb_paybill_terms_completed");
		}

        /// <summary>
        /// Cancelling carries no payable details, unlike dismiss and skip below.
        /// </summary>
        public void OnCancelBillCompleted()
		{
			LogEvent("mb_bill_canceled");
        }
        
        /// <summary>
        /// Dismiss and skip record which bill was affected by category and record id. The undismiss
        /// and unskip handlers further down log without parameters, so the two sides of a pair
        /// can't be matched by record.
        /// </summary>
        public void OnDismissBillCompleted(Payable payable)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", payable.BillerCategory.ToString());
            parameters.Add("biller_record_id", payable.RecordId);
            LogEvent("mb_bill_dismissed", parameters);
        }

        public void OnSkipBillCompleted(Payable payable)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", payable.BillerCategory.ToString());
            parameters.Add("biller_record_id", payable.RecordId);
            LogEvent("mb_bill_skipped", parameters);
        }

		/// <summary>
		/// The reminder-bill variants take a Biller rather than a Payable and read the same two
		/// keys from it.
		/// </summary>
		public void OnDismissReminderBillCompleted(Biller biller)
		{
            var parameters = new Dictionary<string, string>();
            parameters.Add("biller_category", biller.Category.ToString());
            parameters.Add("biller_record_id", biller.RecordId);
            LogEvent("mb_reminder_bill_dismissed", parameters);
		}

		public void OnSkipReminderBillCompleted(Biller biller)
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("biller_category", biller.Category.ToString());
			parameters.Add("biller_record_id", biller.RecordId);
			LogEvent("mb_reminder_bill_skipped", parameters);
		}

        /// <summary>
        /// Reversals log only the event name; no bill identity is attached.
        /// </summary>
        public void OnUndismissBillCompleted()
        {
            LogEvent("mb_bill_undismissed");
        }

        public void OnUndismissReminderBillCompleted()
		{
            LogEvent("mb_reminder_bill_undismissed");
        }
        
        public void OnUnskipBillCompleted()
		{
            LogEvent("mb_bill_unskipped");
        }

        public void OnUnskipReminderBillCompleted()
        {
            LogEvent("mb_reminder_bill_unskipped");
        }

		/// <summary>
		/// Article read and share events carry no article id. The article id is only logged by
		/// OnArticlesViewArticle and OnArticleViewed.
		/// </summary>
		public void OnReadArticleCompleted()
		{
			LogEvent("mb_article_read");
		}

		public void OnShareArticleCompleted()
		{
			LogEvent("mb_article_shared");
		}

		/// <summary>
		/// Marks a completed code verification with no detail about which code or channel.
		/// </summary>
		public void OnVerifyCodeCompleted()
		{
			LogEvent("mb_code_verified");
		}

		/// <summary>
		/// mb_message_added is on the AppsFlyer list.
		/// </summary>
		public void OnAddMessageCompleted()
        {
            LogEvent("mb_message_added");
        }
        
		public void OnForwardCompleted()
        {
			LogEvent("mb_forward_added");
        }

		/// <summary>
		/// Logs the start-screen view and then calls LogNewInstall on every call. Any decision
		/// about whether this really is a first install is left to the subclass.
		/// </summary>
		public void OnStartViewed()
        {
			LogEvent("mb_start_viewed");
			LogNewInstall();
        }

		public void OnStartSignIn()
		{
			LogEvent("mb_start_sign_in");
		}

		/// <summary>
		/// mb_start_sign_up is on the AppsFlyer list; the similar mb_start_new_signup further down
		/// is not.
		/// </summary>
		public void OnStartSignUp()
        {
			LogEvent("mb_start_sign_up");
        }

		public void OnChooseBillersCompleted()
		{
			LogEvent("mb_choose_billers_completed");
		}

		/// <summary>
		/// The compiler picks between this and the BalanceShard overload by the argument's declared
		/// type. Each overload writes a different event name, so the call site decides which event
		/// appears.
		/// </summary>
		public void OnHomeOpenShard(Shard shard){
			var parameters = new Dictionary<string, string>{
				{ "type", shard.Type.ToString() }
			};
			LogEvent("mb_home_open_shard", parameters);
		}

        public void OnHomeOpenShard(BalanceShard shard)
        {
			var parameters = new Dictionary<string, string>{
				{ "type", shard.Type.ToString() }
			};
			LogEvent("mb_home_open_balance_shard", parameters);
        }

		/// <summary>
		/// The notice is identified only by AnalyticsId converted to text. View and dismiss use the
		/// same key, so the two events can be joined on id.
		/// </summary>
		public void OnHomeViewNotice(Notice notice){
			var parameters = new Dictionary<string, string>{
				{ "id", notice.AnalyticsId.ToString() }
			};
			LogEvent("mb_home_view_notice", parameters);
		}

		public void OnHomeDismissNotice(Notice notice){
			var parameters = new Dictionary<string, string>{
				{ "id", notice.AnalyticsId.ToString() }
			};
			LogEvent("mb_home_dismiss_notice", parameters);
		}

		/// <summary>
		/// Suggestion events for Shard record BillerType under type, while OnHomeOpenShard records
		/// the shard's Type under the same key. The type key means different properties depending
		/// on the event.
		/// </summary>
		public void OnHomeAddSuggestion(Shard shard){
			var parameters = new Dictionary<string, string>{
				{ "type", shard.BillerType.ToString() }
			};
			LogEvent("mb_home_add_suggestion", parameters);
		}

		public void OnHomeDeleteSuggestion(Shard shard){
			var parameters = new Dictionary<string, string>{
				{ "type", shard.BillerType.ToString() }
			};
			LogEvent("mb_home_delete_suggestion", parameters);
		}

        /// <summary>
        /// The BalanceShard suggestion overloads record the shard's Type and use event names with
        /// balance in them.
        /// </summary>
        public void OnHomeAddSuggestion(BalanceShard shard)
        {
			var parameters = new Dictionary<string, string>{
				{ "type", shard.Type.ToString() }
			};
			LogEvent("mb_home_add_balance_suggestion", parameters);
        }

		public void OnHomeDeleteSuggestion(BalanceShard shard)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", shard.Type.ToString() }
			};
			LogEvent("mb_home_delete_balance_suggestion", parameters);
		}
		
		/// <summary>
		/// Suggestion search events carry no query or result details.
		/// </summary>
		public void OnSuggestionSubmit(){
			LogEvent("mb_suggestion_submit");
		}

		public void OnSuggestionResultSelected(){
			LogEvent("mb_suggestion_result_selected");
		}

		public void OnSuggestionResultsDismissed(){
			LogEvent("mb_suggestion_results_dismissed");
		}

		/// <summary>
		/// Menu handlers map each menu destination to its own event name with no parameters.
		/// </summary>
		public void OnMenuViewed()
        {
			LogEvent("mb_menu_viewed");
        }

		public void OnMenuViewHome(){
			LogEvent("mb_menu_view_home");
		}
		
		public void OnMenuViewUpcomingBills(){
			LogEvent("mb_menu_view_upcoming_bills");
		}

		public void OnMenuViewBillers(){
			LogEvent("mb_menu_view_billers");
		}
        
		public void OnMenuViewAccounts()
        {
			LogEvent("mb_menu_view_accounts");
        }
        
		public void OnMenuViewPaydays()
        {
			LogEvent("mb_menu_view_paydays");
        }
        
		public void OnMenuViewFindMoreBillers()
        {
			LogEvent("mb_menu_view_find_more_billers");
        }
        
		public void OnMenuViewHelp()
        {
			LogEvent("mb_menu_view_help");
        }

		public void OnMenuViewArticles()
		{
			LogEvent("mb_menu_view_articles");
		}

		public void OnMenuViewSignUp()
        {
			LogEvent("mb_menu_view_sign_up");
        }

		public void OnMenuViewSettings()
        {
			LogEvent("mb_menu_view_settings");
        }

		public void OnMenuViewInvites()
		{
			LogEvent("mb_menu_view_invites");
		}

		public void OnMenuViewProfile()
        {
			LogEvent("mb_menu_view_profile");
        }

		public void OnMenuViewRecentPayments()
		{
			LogEvent("mb_menu_view_recent_payments");
		}

		/// <summary>
		/// Upcoming-bills and billers screen events; only OnBillersViewBiller adds detail.
		/// </summary>
		public void OnUpcomingBillsViewed()
        {
			LogEvent("mb_upcoming_bills_viewed");
        }
        
		public void OnUpcomingBillsViewBill()
        {
			LogEvent("mb_upcoming_bills_view_bill");
        }
        
		public void OnBillersViewed()
        {
			LogEvent("mb_billers_viewed");
        }
        
		/// <summary>
		/// Records the biller's type and sync status but not its identity, so this event can't be
		/// tied to a particular biller.
		/// </summary>
		public void OnBillersViewBiller(Biller biller)
        {
			var parameters = new Dictionary<string, string>{
                { "type", biller.Type.ToString() },
                { "syncstatus", biller.SyncStatus.ToString() }
            };
			LogEvent("mb_billers_view_biller", parameters);
        }
        
		public void OnBillersAddBiller()
        {
			LogEvent("mb_billers_add_biller");
        }
        
		public void OnBillersAddManualBiller()
        {
			LogEvent("mb_billers_add_manual_biller");
        }

		/// <summary>
		/// Account screen events. Viewing an account records its subtype, and the add-card handlers
		/// split credit and debit into separate event names.
		/// </summary>
		public void OnAccountsViewed()
        {
			LogEvent("mb_accounts_viewed");
        }

		/// <summary>
		/// Uses the same subtype property as OnAddAccountCompleted but under the key type rather
		/// than account_type.
		/// </summary>
		public void OnAccountsViewAccount(Account account)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", account.Subtype.ToString() }
			};
			LogEvent("mb_accounts_view_account", parameters);
		}

		public void OnAccountsAddBank()
        {
			LogEvent("mb_accounts_add_bank");
        }

		public void OnAccountsAddCreditCard()
        {
			LogEvent("mb_accounts_add_card");
        }

		public void OnAccountsAddDebitCard()
        {
			LogEvent("mb_accounts_add_card_debit");
        }
        
		/// <summary>
		/// The find-more-billers events use the shorter mb_find prefix; only the category view adds
		/// a parameter.
		/// </summary>
		public void OnFindMoreBillersViewed()
        {
			LogEvent("mb_find_viewed");
        }

		public void OnFindMoreBillersViewSearchResult()
		{
			LogEvent("mb_find_view_search_result");
		}

		public void OnFindMoreBillersViewSuggestion()
		{
			LogEvent("mb_find_view_suggestion");
		}

		public void OnFindMoreBillersViewSuggestions()
		{
			LogEvent("mb_find_view_suggestions");
		}

		/// <summary>
		/// The category enum is converted to its name under the key category.
		/// </summary>
		public void OnFindMoreBillersViewCategory(BillerCategory category)
		{
			var parameters = new Dictionary<string, string>{
				{ "category", category.ToString() }
			};
			LogEvent("mb_find_view_category", parameters);
		}

		public void OnSupportViewed()
        {
			LogEvent("mb_support_viewed");
        }

		public void OnArticlesViewed()
		{
			LogEvent("mb_articles_viewed");
		}

		/// <summary>
		/// Logs the article Id under the key article. OnArticleViewed logs the same value under
		/// article_id, so queries have to use the key that matches the event.
		/// </summary>
		public void OnArticlesViewArticle(Article article)
		{
			var parameters = new Dictionary<string, string>{
				{ "article", article.Id }
			};
			LogEvent("mb_articles_view_article", parameters);
		}

		public void OnHelpViewed()
        {
			LogEvent("mb_help_viewed");
        }

		/// <summary>
		/// Logged under mb_help_view_category even though the argument is a help topic type; the
		/// type goes under the key type.
		/// </summary>
		public void OnHelpViewType(HelpTopicType type)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", type.ToString() }
			};
			LogEvent("mb_help_view_category", parameters);
		}

		public void OnHelpViewSearchResult()
		{
			LogEvent("mb_help_view_search_result");
		}

		public void OnHelpViewSupportCase()
		{
			LogEvent("mb_help_view_support_case");
		}

        public void OnHelpViewRecentPayment()
        {
            LogEvent("mb_help_view_recent_payment");
        }

		/// <summary>
		/// Same type key and value as OnHelpViewType but a different event name.
		/// </summary>
		public void OnHelpTopicsViewed(HelpTopicType type)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", type.ToString() }
			};
			LogEvent("mb_help_topics_viewed", parameters);
		}

		/// <summary>
		/// Records the topic Id under topic. OnHelpTopicViewed below uses the same key with a
		/// different event name.
		/// </summary>
		public void OnHelpTopicsViewHelpTopic(HelpTopic topic)
		{
			var parameters = new Dictionary<string, string>{
				{ "topic", topic.Id }
			};
			LogEvent("mb_help_topics_view_help_topic", parameters);
		}

		public void OnSettingsViewed()
        {
			LogEvent("mb_settings_viewed");
        }

		public void OnNotificationsViewed()
		{
			LogEvent("mb_notifications_viewed");
		}

		/// <summary>
		/// Records the notification's type and level but not its identity.
		/// </summary>
		public void OnNotificationsViewNotification(Notification notification){
			var parameters = new Dictionary<string, string>{
				{ "type", notification.Type.ToString() },
				{ "level", notification.Level.ToString() }
			};
			LogEvent("mb_notifications_view_notification", parameters);
		}

		public void OnPaydaysViewed()
        {
			LogEvent("mb_paydays_viewed");
        }

		/// <summary>
		/// Only the payday's frequency is recorded.
		/// </summary>
		public void OnPaydaysViewPayday(Payday payday)
		{
			var parameters = new Dictionary<string, string>{
				{ "frequency", payday.Frequency.ToString() }
			};
			LogEvent("mb_paydays_view_payday", parameters);
		}

		public void OnPaydaysAddPayday()
		{
			LogEvent("mb_paydays_add_payday");
		}

		/// <summary>
		/// mb_payday_added is on the AppsFlyer list; OnFirstRunAddPaydayCompleted logs a different
		/// name and is not.
		/// </summary>
		public void OnAddPaydayCompleted(){
			LogEvent("mb_payday_added");
		}

        /// <summary>
        /// The phone-number screen events are view-only markers with no phone data attached.
        /// </summary>
        public void OnAddPhoneNumberViewed()
        {
            LogEvent("mb_add_phone_viewed");
        }

        public void OnUpdatePhoneNumberViewed()
        {
            LogEvent("mb_update_phone_viewed");
        }

        public void OnVerifyPhoneNumberViewed()
        {
            LogEvent("mb_verify_phone_viewed");
        }

		public void OnThemeViewed()
        {
			LogEvent("mb_theme_viewed");
        }

		/// <summary>
		/// Records the chosen theme and whether it was changed from settings, both as ToString
		/// text.
		/// </summary>
		public void OnThemeUpdated(Theme theme, bool usingSettings)
		{
			var parameters = new Dictionary<string, string>{
				{ "theme", theme.ToString() },
				{ "via_settings", usingSettings.ToString() }
			};
			LogEvent("mb_theme_updated", parameters);
		}

		/// <summary>
		/// Records the topic Id under the key topic.
		/// </summary>
		public void OnHelpTopicViewed(HelpTopic topic)
        {
			var parameters = new Dictionary<string, string>{
				{ "topic", topic.Id }
			};
			LogEvent("mb_help_topic_viewed", parameters);
        }

        public void OnReadHelpTopicCompleted()
		{
			LogEvent("mb_help_topic_read");
        }

        /// <summary>
        /// Records both the issue Id and the record id it refers to.
        /// </summary>
        public void OnBillerIssueViewed(BillerIssue issue)
        {
			var parameters = new Dictionary<string, string>{
				{ "biller_issue", issue.Id },
                { "record", issue.RecordId }
			};
			LogEvent("mb_biller_issue_viewed", parameters);
        }
        
		public void OnGetPasswordLaunched()
		{
			LogEvent("mb_get_password_launched");
		}

		/// <summary>
		/// The get, set and update password handlers share one parameter shape: whether the flow
		/// completed and whether a username and a password came back. Only the flags are logged,
		/// never the values.
		/// </summary>
		public void OnGetPasswordCompleted(bool completed, bool hasUsername, bool hasPassword)
		{
			var parameters = new Dictionary<string, string>{
				{ "completed", completed.ToString() },
				{ "has_username", hasUsername.ToString() },
				{ "has_password", hasPassword.ToString() }
			};
			LogEvent("mb_get_password_completed", parameters);
		}

		public void OnSetPasswordLaunched()
		{
			LogEvent("mb_set_password_launched");
		}

		public void OnSetPasswordCompleted(bool completed, bool hasUsername, bool hasPassword)
		{
			var parameters = new Dictionary<string, string>{
				{ "completed", completed.ToString() },
				{ "has_username", hasUsername.ToString() },
				{ "has_password", hasPassword.ToString() }
			};
			LogEvent("mb_set_password_completed", parameters);
		}

        public void OnUpdatePasswordLaunched()
		{
            LogEvent("mb_update_password_launched");
        }

        public void OnUpdatePasswordCompleted(bool completed, bool hasUsername, bool hasPassword)
		{
			var parameters = new Dictionary<string, string>{
				{ "completed", completed.ToString() },
				{ "has_username", hasUsername.ToString() },
				{ "has_password", hasPassword.ToString() }
			};
            LogEvent("mb_update_password_completed", parameters);
        }
        
		/// <summary>
		/// The launched flag is logged as "True" or "False"; the add and update biller variants
		/// differ only by event name.
		/// </summary>
		public void OnAddBillerResetPassword(bool launched)
        {
			var parameters = new Dictionary<string, string>{
				{ "launched", launched.ToString() }
			};
            LogEvent("mb_add_biller_reset_password", parameters);
        }

        public void OnAddBillerNewAccount(bool launched)
        {
            var parameters = new Dictionary<string, string>{
                { "launched", launched.ToString() }
            };
            LogEvent("mb_add_biller_new_account", parameters);
        }

        public void OnUpdateBillerResetPassword(bool launched)
        {
			var parameters = new Dictionary<string, string>{
				{ "launched", launched.ToString() }
			};
            LogEvent("mb_update_biller_reset_password", parameters);
        }

		/// <summary>
		/// Campaign and channel are passed through unchanged, so null arguments become null values.
		/// </summary>
		public void OnAppReferral(string campaign, string channel)
		{
			var parameters = new Dictionary<string, string> {
				{ "campaign", campaign },
				{ "channel", channel }
			};
			LogEvent("mb_app_referral", parameters);
		}

		/// <summary>
		/// The app type enum name and the success flag describe one share attempt.
		/// </summary>
		public void OnShare(AppType type, bool success)
        {
			var parameters = new Dictionary<string, string> {
				{ "type", type.ToString() },
				{ "success", success.ToString() }
			};
			LogEvent("mb_share_completed", parameters);
        }

		public void OnArticleViewed(Article article)
        {
			var parameters = new Dictionary<string, string> {
				{ "article_id", article.Id }
			};
			LogEvent("mb_article_viewed", parameters);
        }

		/// <summary>
		/// The five ids are stored as given. Any id that is null for the context in which the
		/// support tree opens becomes a null value, while the key is still present.
		/// </summary>
		public void OnSupportTreeViewed(string accountId, string billId, string billerId, string paydayId, string receiptId)
		{
			var parameters = new Dictionary<string, string> {
				{ "account_id", accountId },
				{ "bill_id", billId },
				{ "biller_id", billerId },
				{ "payday_id", paydayId },
				{ "receipt_id", receiptId }
			};
			LogEvent("mb_supporttree_viewed", parameters);
		}

		public void OnSupportTreeViewedHelp(string topicId)
		{
			var parameters = new Dictionary<string, string> {
				{ "topic_id", topicId }
			};
			LogEvent("mb_supporttree_help_viewed", parameters);
		}

		/// <summary>
		/// The full URI string is logged as one parameter without parsing.
		/// </summary>
		public void OnSupportTreeNavigated(string uri)
		{
			var parameters = new Dictionary<string, string> {
				{ "uri", uri }
			};
			LogEvent("mb_supporttree_uri_viewed", parameters);
		}

		public void OnSupportTreeRewind()
		{
			LogEvent("mb_supporttree_rewind");
		}

		/// <summary>
		/// The number of completed steps is converted to text with int.ToString.
		/// </summary>
		public void OnSupportTreeCancelled(int stepsCompleted)
		{
			var parameters = new Dictionary<string, string> {
				{ "steps_completed", stepsCompleted.ToString() }
			};
			LogEvent("mb_supporttree_cancelled", parameters);
		}

		/// <summary>
		/// mb_supporttree_submitted is on the AppsFlyer list.
		/// </summary>
		public void OnSupportTreeSubmitted()
		{
			LogEvent("mb_supporttree_submitted");
		}		

		/// <summary>
		/// All four upsell handlers share one event name and are told apart by the upsell value.
		/// The prism and subscription variants add a constant flag written as "True", the same form
		/// bool.ToString produces elsewhere.
		/// </summary>
		public void OnPayBillPrismUpsellViewed()
		{
			var parameters = new Dictionary<string, string> {
				{ "from_learnmore", "True" },
				{ "upsell", "prism" }
			};
			LogEvent("mb_paybill_upsell_viewed", parameters);
		}

		public void OnPayBillCardPaymentsUpsellViewed()
		{
			var parameters = new Dictionary<string, string> {
				{ "upsell", "card_payments" }
			};
			LogEvent("mb_paybill_upsell_viewed", parameters);
		}

		public void OnPayBillCouponPaymentsUpsellViewed()
		{
			var parameters = new Dictionary<string, string> {
				{ "upsell", "coupon_payments" }
			};
			LogEvent("mb_paybill_upsell_viewed", parameters);
		}

		public void OnPayBillSubscriptionUpsellViewed()
		{
			var parameters = new Dictionary<string, string> {
				{ "from_whatsthis", "True" },
				{ "upsell", "subscription" }
			};
			LogEvent("mb_paybill_upsell_viewed", parameters);
		}

		/// <summary>
		/// Subscription enrolment from the pay-bill flow and from settings use separate event
		/// names, so the two entry points stay distinct.
		/// </summary>
		public void OnPayBillEnrollSubscription()
		{
			LogEvent("mb_paybill_subscription_enrolled");
		}

		public void OnPayBillDeclineSubscription()
		{
			LogEvent("mb_paybill_subscription_declined");
		}

		public void OnSettingSubscriptionViewed()
		{
			LogEvent("mb_settings_subscription_viewed");
		}

		public void OnSettingSubscriptionEnrolled()
		{
			LogEvent("mb_settings_subscription_enrolled");
		}

		public void OnSettingSubscriptionUnenrolled()
		{
			LogEvent("mb_settings_subscription_unenrolled");
		}

		public void OnSettingSubscriptionPayBill()
		{
			LogEvent("mb_settings_subscription_pay_bill");
		}

		/// <summary>
		/// Coachmarks are identified by the caller-supplied id string.
		/// </summary>
		public void OnCoachmarkShown(string id)
		{
			var parameters = new Dictionary<string, string> {
				{ "id", id }
			};
			LogEvent("mb_coachmark_shown", parameters);
		}

		/// <summary>
		/// Adds whether the user tapped the highlighted item when dismissing.
		/// </summary>
		public void OnCoachmarkDismissed(string id, bool itemTapped)
		{
			var parameters = new Dictionary<string, string> {
				{ "id", id },
				{ "item_tapped", itemTapped.ToString() }
			};
			LogEvent("mb_coachmark_dismissed", parameters);
		}

        /// <summary>
        /// The event name comes from the caller and is logged as given, so ShouldSendAppsFlyerEvent
        /// only forwards it if the caller passes a listed name. Only the panel name is added as a
        /// parameter.
        /// </summary>
        public void OnSwipePanelInteraction(string eventName, string panelName)
        {
            var parameters = new Dictionary<string, string> {
                { "panel", panelName }
            };
            LogEvent(eventName, parameters);
        }

        /// <summary>
        /// Review prompt events trace the satisfied and unsatisfied branches by name; only the
        /// submitted case adds a reason.
        /// </summary>
        public void OnReviewViewed()
		{
			LogEvent("mb_review_viewed");
		}

		public void OnReviewDeclined()
		{
			LogEvent("mb_review_declined");
		}

		public void OnReviewSatisfied()
		{
			LogEvent("mb_review_satisfied");
		}

		public void OnReviewSatisfiedAccepted()
		{
			LogEvent("mb_review_satisfied_accepted");
		}

		public void OnReviewSatisfiedDeclined()
		{
			LogEvent("mb_review_satisfied_declined");
		}

		public void OnReviewSatisfiedRemind()
		{
			LogEvent("mb_review_satisfied_remind");
		}

		public void OnReviewUnsatisfied()
		{
			LogEvent("mb_review_unsatisfied");
		}

		public void OnReviewUnsatisfiedDeclined()
		{
			LogEvent("mb_review_unsatisfied_declined");
		}

		public void OnReviewUnsatisfiedSupport()
		{
			LogEvent("mb_review_unsatisfied_support");
		}
        
		/// <summary>
		/// The free-text reason is stored as given under reason.
		/// </summary>
		public void OnReviewUnsatisfiedSubmitted(string reason)
        {
			var parameters = new Dictionary<string, string> {
				{ "reason", reason }
			};
			LogEvent("mb_review_unsatisifed_submitted", parameters);
        }

        public void OnSignUpSkipped()
        {
            LogEvent("mb_registration_skipped");
        }

		/// <summary>
		/// Pairs the payable's record id with whether the user confirmed it as paid.
		/// </summary>
		public void OnPaidPaymentPendingConfirmed(Payable payable, bool isPaid){
			var parameters = new Dictionary<string, string> {
				{ "record", payable.RecordId },
				{ "paid", isPaid.ToString() }
			};
			LogEvent("mb_paybill_paidpaymentpending_confirmed", parameters);
		}

		public void OnPaidBillNotificationSettingsViewed()
		{
			LogEvent("mb_paybill_notificationsettings_viewed");
		}

		public void OnSubServiceAdvancedSettingsViewed()
		{
			LogEvent("mb_subservice_settings_viewed");
		}

		/// <summary>
		/// Request and cancel for payment confirmation both record only the payable's record id
		/// under record.
		/// </summary>
		public void OnBillPaymentNotificationRequested(Payable payable)
		{
			var parameters = new Dictionary<string, string> {
				{ "record", payable.RecordId }
			};
			LogEvent("mb_bill_payment_confirmation_requested", parameters);
		}

		public void OnBillPaymentNotificationCanceled(Payable payable)
		{
			var parameters = new Dictionary<string, string> {
				{ "record", payable.RecordId }
			};
			LogEvent("mb_bill_payment_confirmation_canceled",parameters);
		}

		public void OnCancelRecentPayment(){
			LogEvent("mb_recent_payment_canceled");
		}

		/// <summary>
		/// Builds its one-entry dictionary inline, recording whether the email was changed during
		/// verification.
		/// </summary>
		public void OnVerifyEmail(bool updated){
			LogEvent("mb_verify_email", new Dictionary<string, string> { { "email_updated", updated.ToString() } });
		}

        /// <summary>
        /// The terms handlers for exclusive and coupon payments mark viewed, accepted and rejected
        /// with separate names and no parameters.
        /// </summary>
        public void OnExclusivePaymentTermsViewed()
		{
			LogEvent("mb_exclusive_payment_options_terms_viewed");
        }

        public void OnExclusivePaymentTermsAccepted()
		{
			LogEvent("mb_exclusive_payment_options_terms_accepted");
        }

        public void OnExclusivePaymentTermsRejected()
		{
			LogEvent("mb_exclusive_payment_options_terms_rejected");
        }
            
        public void OnCouponPaymentTermsViewed()
		{
			LogEvent("mb_coupon_payment_terms_viewed");
        }

        public void OnCouponPaymentTermsAccepted()
		{
			LogEvent("mb_coupon_payment_terms_accepted");
        }

        public void OnCouponPaymentTermsRejected()
		{
			LogEvent("mb_coupon_payment_terms_rejected");
        }

        /// <summary>
        /// Screenshot and biometric events are plain markers.
        /// </summary>
        public void OnPaymentBiometricsRequired()
        {
            LogEvent("mb_payment_biometrics_required");
        }

        public void OnScreenshotTaken()
        {
            LogEvent("mb_screenshot_taken");
        }

        public void OnScreenshotPromptAccepted()
        {
            LogEvent("mb_screenshot_prompt_accept");
        }

		public void OnScreenshotPromptDismissed()
        {
            LogEvent("mb_screenshot_prompt_dismiss");
        }

        public void OnScreenshotPromptSubmitted()
        {
            LogEvent("mb_screenshot_prompt_submitted");
        }

		/// <summary>
		/// The registration error text is logged as given.
		/// </summary>
		public void OnNotificationsRegisterFailed(string error)
		{
			LogEvent("mb_notifications_register_failed", new Dictionary<string, string> { { "error", error } });
		}

		/// <summary>
		/// Fallback and suppressed notifications record only the notification's Id.
		/// </summary>
		public void OnNotificationReceivedFallback(DeviceNotification notification)
		{
			LogEvent("mb_notification_received_fallback", new Dictionary<string, string> { { "id", notification.Id } });
		}

		/// <summary>
		/// Logs the notification's UserId as uid next to its Id, so the event shows which user the
		/// delivered notification named.
		/// </summary>
		public void OnNotificationReceivedIncorrectUser(DeviceNotification notification)
		{
			LogEvent("mb_notification_received_incorrect_user", new Dictionary<string, string> {
				{ "id", notification.Id },
				{ "uid", notification.UserId }
			});
		}

		public void OnNotificationSuppressed(DeviceNotification notification)
		{
			LogEvent("mb_notification_suppressed", new Dictionary<string, string> { { "id", notification.Id } });
		}

		/// <summary>
		/// Of the three prompt outcomes, only the enable event is on the AppsFlyer list.
		/// </summary>
		public void OnNotificationsPromptDecline()
		{
			LogEvent("mb_notifications_prompt_decline");
		}

		public void OnNotificationsPromptRemind()
		{
			LogEvent("mb_notifications_prompt_remind");
		}

		public void OnNotificationsPromptEnable()
		{
			LogEvent("mb_notifications_prompt_enable");
		}

		/// <summary>
		/// Link-billers flow steps, each with its own name and no parameters.
		/// </summary>
		public void OnLinkBillersLinkNow()
        {
            LogEvent("mb_linkbillers_linknow");
        }
        
		public void OnLinkBillersLinkNextBiller()
        {
            LogEvent("mb_linkbillers_linknext");
        }
        
		public void OnLinkBillersContinue()
        {
            LogEvent("mb_linkbillers_continue");
        }

		public void OnLinkBillersDoItLater()
        {
            LogEvent("mb_linkbillers_doitlater");
        }

		public void OnLinkBillersDoItLaterAccept()
		{
			LogEvent("mb_linkbillers_doitlater_accept");
		}

		public void OnLinkBillersDoItLaterDismiss()
		{
			LogEvent("mb_linkbillers_doitlater_dismiss");
		}

        public void OnLinkBillersSyncSummaryViewed()
        {
            LogEvent("mb_linkbillers_syncsummary_viewed");
        }

        public void OnLinkBillersCollapseExpand()
        {
            LogEvent("mb_linkbillers_collapse_expand");
        }

        public void OnLinkBillersAddServiceViewed()
        {
            LogEvent("mb_linkbillers_addservice_viewed");
        }

        public void OnLinkBillersUpdateServiceViewed()
        {
            LogEvent("mb_linkbillers_updateservice_viewed");
        }

		/// <summary>
		/// Records the device type from DeviceInfo.SimpleType together with the payment option type
		/// and the notify flag.
		/// </summary>
		public void OnMockDevicePayClicked(bool notify, PaymentOptionType type)
		{
			var parameters = new Dictionary<string, string>{
				{ "device_type", DeviceInfo.SimpleType },
                { "type", type.ToString() },
                { "notify", notify.ToString() }
			};
			LogEvent("mb_mock_devicepay_clicked", parameters);
		}

		/// <summary>
		/// The five interstitial handlers use the same key and the interstitial's ToString text,
		/// and differ only in event name.
		/// </summary>
		public void OnInterstitialSeen(Interstitial interstitial)
		{
			var parameters = new Dictionary<string, string>{
				{ "interstitial", interstitial.ToString() }
			};
			LogEvent("mb_interstitial_seen", parameters);
		}

		public void OnInterstitialClose(Interstitial interstitial)
		{
			var parameters = new Dictionary<string, string>{
				{ "interstitial", interstitial.ToString() }
			};
			LogEvent("mb_interstitial_close", parameters);
		}

		public void OnInterstitialLearnMore(Interstitial interstitial)
		{
			var parameters = new Dictionary<string, string>{
				{ "interstitial", interstitial.ToString() }
			};
			LogEvent("mb_interstitial_learn_more", parameters);
		}

		public void OnInterstitialTryNow(Interstitial interstitial)
		{
			var parameters = new Dictionary<string, string>{
				{ "interstitial", interstitial.ToString() }
			};
			LogEvent("mb_interstitial_try_now", parameters);
		}

		public void OnInterstitialAlternateAction(Interstitial interstitial)
		{
			var parameters = new Dictionary<string, string>{
				{ "interstitial", interstitial.ToString() }
			};
			LogEvent("mb_interstitial_alternate", parameters);
		}

		/// <summary>
		/// Summarises the link-billers screen as one event made of counts, an optional date and
		/// four joined lists. The arrays must be non-null because string.Join throws
		/// ArgumentNullException on a null array. fromHome picks only the event name.
		/// </summary>
		public void OnLinkBillersOverview(
			int countBillersLinked,
			int countBillersSyncing,
			int countBillersError,
			int countTotalLinkViewed,
			int countTotalPicked,
			int countTotalAddBiller,
			int countTotalAddBillerNoAdd,
			int countTotalUpdateBiller,
			int countTotalUpdateBillerNoAdd,
			int countTotalBillerErrors,
			int countTotalForgotPassword,
			int countTotalSuggestedProofs,
			int countTotalHelpViewed,
			int countTotalBills,
			int countTotalBalances,
			DateTime? nearestDueBill,
			string[] billerErrorCategories,
			string[] billerErrorRecordIds,
			string[] billerUnlinkedCategories,
			string[] billerUnlinkedRecordIds,
			bool fromHome = false)
		{
            // Each array is joined with commas: categories A and B give "A,B", and an empty array
            // gives an empty string. nearest_bill_due is null when there is no date; otherwise it
            // is year, month and day joined by hyphens. Integer counts use int.ToString.
            var parameters = new Dictionary<string, string>{
				{ "billers_linked", countBillersLinked.ToString() },
				{ "billers_syncing", countBillersSyncing.ToString() },
				{ "billers_error", countBillersError.ToString() },
				{ "total_viewed", countTotalLinkViewed.ToString() },
				{ "total_picked", countTotalPicked.ToString() },
				{ "total_add_biller", countTotalAddBiller.ToString() },
				{ "total_add_biller_dismiss", countTotalAddBillerNoAdd.ToString() },
				{ "total_update_biller", countTotalUpdateBiller.ToString() },
				{ "total_update_biller_dismiss", countTotalUpdateBillerNoAdd.ToString() },
				{ "total_errors", countTotalBillerErrors.ToString() },
				{ "total_forget_password", countTotalForgotPassword.ToString() },
				{ "total_suggested_proof_picked", countTotalSuggestedProofs.ToString() },
				{ "total_help", countTotalHelpViewed.ToString() },
				{ "total_bills", countTotalBills.ToString() },
				{ "total_balances", countTotalBalances.ToString() },
				{ "nearest_bill_due", nearestDueBill?.ToString("yyyy-MM-dd") },
				{ "biller_categories_error", string.Join(",", billerErrorCategories) },
				{ "biller_categories_unlinked", string.Join(",", billerUnlinkedCategories) },
				{ "biller_recordids_error", string.Join(",", billerErrorRecordIds) },
				{ "biller_recordids_unlinked", string.Join(",", billerUnlinkedRecordIds) }
			};
            // Both branches send the same dictionary, so only the event name shows where the
            // overview was opened.
            if (fromHome)
			{
				LogEvent("mb_linkbillers_overview_from_home", parameters);
			}
			else
			{
				LogEvent("mb_linkbillers_overview", parameters);
			}
		}

		/// <summary>
		/// Ask-intent and new start-screen events are plain markers.
		/// </summary>
		public void OnAskIntentViewed()
		{
			LogEvent("mb_askintent_viewed");
		}

		public void OnAskIntentSignIn()
		{
			LogEvent("mb_askintent_signin");
		}

		public void OnStartNewViewed()
		{
			LogEvent("mb_start_new_viewed");
		}

		public void OnStartNewSignIn()
		{
			LogEvent("mb_start_new_signin");
		}

		/// <summary>
		/// Sends the constant version parameter on every call; it does not depend on any argument.
		/// </summary>
		public void OnStartNewSignUp()
		{
			var parameters = new Dictionary<string, string>{
				{ "version", "11" }
			};
			LogEvent("mb_start_new_signup", parameters);
		}

		public void OnFirstRunGetOrganizedViewed()
		{
			LogEvent("mb_firstrun_organized_viewed");
		}

		public void OnFirstRunPickBillersSearchSelected()
		{
			LogEvent("mb_firstrun_pickbillers_search_selected");
		}

		public void OnFirstRunPickBillersSearchViewed()
		{
			LogEvent("mb_firstrun_pickbillers_search_viewed");
		}

		/// <summary>
		/// Records how many local billers were picked together with the running total.
		/// </summary>
		public void OnFirstRunPickBillersLocalCompleted(int count, int countTotal)
		{
			var parameters = new Dictionary<string, string>{
				{ "count_local", count.ToString() },
				{ "count_total", countTotal.ToString() }
			};
			LogEvent("mb_firstrun_pickbillers_local_completed", parameters);
		}
        
		public void OnFirstRunPickBillersLocalViewed()
        {
			LogEvent("mb_firstrun_pickbillers_local_viewed");
        }
        
		/// <summary>
		/// This overload and the one below log the same event name, one without parameters and one
		/// with the entered zip code and its validity, so consumers see both shapes under one name.
		/// </summary>
		public void OnFirstRunPickBillersZipEntered()
        {
			LogEvent("mb_firstrun_pickbillers_zip_entered");
        }
        
		/// <summary>
		/// The zip code is logged as entered, including when isZipCodeValid is false.
		/// </summary>
		public void OnFirstRunPickBillersZipEntered(string zipCode, bool isZipCodeValid)
        {
			var parameters = new Dictionary<string, string>{
				{ "zipcode", zipCode },
				{ "zipcode_valid", isZipCodeValid.ToString() }
			};
			LogEvent("mb_firstrun_pickbillers_zip_entered", parameters);
        }

		/// <summary>
		/// Global and category-based picking record their counts under different keys, count_global
		/// and count_total.
		/// </summary>
		public void OnFirstRunPickBillersCompleted(int count)
		{
			var parameters = new Dictionary<string, string>{
				{ "count_global", count.ToString() }
			};
			LogEvent("mb_firstrun_pickbillers_completed", parameters);
		}

		public void OnFirstRunPickBillersViewed()
		{
			LogEvent("mb_firstrun_pickbillers_viewed");
		}

		public void OnFirstRunPickBillersAllViewed()
		{
			LogEvent("mb_firstrun_pickbillers_all_viewed");
		}

		/// <summary>
		/// skipped is logged under skipped_category.
		/// </summary>
		public void OnFirstRunPickBillersAllNext(bool skipped)
		{
			var parameters = new Dictionary<string, string>{
				{ "skipped_category", skipped.ToString() }
			};
			LogEvent("mb_firstrun_pickbillers_all_next", parameters);
		}

		public void OnFirstRunPickBillersAllCompleted(int count)
		{
			var parameters = new Dictionary<string, string>{
				{ "count_total", count.ToString() }
			};
			LogEvent("mb_firstrun_pickbillers_all_completed", parameters);
		}

        public void OnFirstRunAddPaydayViewed()
        {
			LogEvent("mb_firstrun_addpayday_viewed");
        }
        
		public void OnFirstRunAddPaydayPickerViewed()
        {
			LogEvent("mb_firstrun_addpayday_picker_open");
        }
        
		/// <summary>
		/// frequency is null when no frequency was chosen, because the null-conditional skips
		/// ToString. added is logged separately, so a null frequency can appear with either value
		/// of added.
		/// </summary>
		public void OnFirstRunAddPaydayCompleted(PaydayFrequency? frequency, bool added)
        {
			var parameters = new Dictionary<string, string>{
				{ "frequency", frequency?.ToString() },
				{ "added", added.ToString() }
			};
			LogEvent("mb_firstrun_addpayday_completed", parameters);
		}
        
		public void OnFirstRunTrackViewed()
        {
			LogEvent("mb_firstrun_track_viewed");
        }

		public void OnFirstRunConfigureBillersViewed()
		{
			LogEvent("mb_firstrun_configure_billers_viewed");
		}

		public void OnFirstRunLinkBillersViewed()
		{
			LogEvent("mb_firstrun_linkbillers_viewed");
		}

        /// <summary>
        /// Reports the result of first-run biller linking as a skipped flag plus nine separate
        /// counts, each converted with int.ToString.
        /// </summary>
        public void OnFirstRunLinkBillersCompleted(bool skipped, int countLinked, int countLinking, int countClosed, int countLocked, int countProofsAccepted, int countProofsMissing, int countProofsInvalid, int countReminder, int countUnlinked)
        {
			var parameters = new Dictionary<string, string>{
                { "skipped", skipped.ToString() },
                { "count_linked", countLinked.ToString() },
				{ "count_linking", countLinking.ToString() },
				{ "count_closed", countClosed.ToString() },
                { "count_locked", countLocked.ToString() },
				{ "count_proofs_accepted", countProofsAccepted.ToString() },
				{ "count_proofs_missing", countProofsMissing.ToString() },
                { "count_proofs_invalid", countProofsInvalid.ToString() },
				{ "count_reminder", countReminder.ToString() },
				{ "count_unlinked", countUnlinked.ToString() }
			};
			LogEvent("mb_firstrun_linkbillers_completed", parameters);
        }

        public void OnFirstRunLinkBillersLinkClicked()
		{
			LogEvent("mb_firstrun_linkbillers_link");
        }

        /// <summary>
        /// Records the record id of the biller that was tapped.
        /// </summary>
        public void OnFirstRunLinkBillersBillerClicked(string recordId)
		{
            var parameters = new Dictionary<string, string>{
                { "record", recordId }
			};
			LogEvent("mb_firstrun_linkbillers_biller", parameters);
        }

		public void OnFirstRunLinkBillersSecureClicked()
		{
			LogEvent("mb_firstrun_linkbillers_secure");
		}

        public void OnFirstRunLinkBillersSkipClicked()
		{
			LogEvent("mb_firstrun_linkbillers_skip");
        }

		public void OnFirstRunLinkBillersSkipDismissed()
		{
			LogEvent("mb_firstrun_linkbillers_skip_dismiss");
		}

		public void OnFirstRunLinkBillersSkipAccept()
		{
			LogEvent("mb_firstrun_linkbillers_skip_accept");
		}

		public void OnFirstRunNotificationsViewed()
		{
			LogEvent("mb_firstrun_notifications_viewed");
		}

		public void OnFirstRunConfigureNotificationsViewed()
		{
			LogEvent("mb_firstrun_configure_notifications_viewed");
		}

		/// <summary>
		/// One flag per reminder lead time, each "True" or "False".
		/// </summary>
		public void OnFirstRunConfigureNotificationsCompleted(bool isTwoWeeksChecked, bool isOneWeekChecked, bool isThreeDaysChecked)
		{
			var parameters = new Dictionary<string, string>{
				{ "two_weeks", isTwoWeeksChecked.ToString() },
                { "one_week", isOneWeekChecked.ToString() },
				{ "three_days", isThreeDaysChecked.ToString() }
			};
			LogEvent("mb_firstrun_configure_notifications_completed", parameters);
		}

		/// <summary>
		/// The same dictionary instance is sent under two event names one after the other. A
		/// LogEvent implementation that changed the dictionary would change what the second call
		/// sees.
		/// </summary>
		public void OnFirstRunConfigureNotificationChannelsCompleted(bool isPushChecked, bool isEmailChecked, bool isTextChecked)
		{
			var parameters = new Dictionary<string, string> {
                { "email", isEmailChecked.ToString() },
                { "phone", isTextChecked.ToString() },
				{ "push", isPushChecked.ToString() }
			};
			LogEvent("mb_firstrun_configure_notification_channels_completed", parameters);
            LogEvent("mb_firstrun_config_channels_completed", parameters);
		}

		/// <summary>
		/// The viewed event is likewise logged under a long and a short name, in that order.
		/// </summary>
		public void OnFirstRunConfigureNotificationChannelsViewed()
		{
			LogEvent("mb_firstrun_configure_notification_channels_viewed");
            LogEvent("mb_firstrun_config_channels_viewed");
		}

		public void OnFirstRunSignUpViewed()
		{
			LogEvent("mb_firstrun_signup_viewed");
		}

		public void OnFirstRunSignUpTermsSheetOpened()
		{
			LogEvent("mb_firstrun_signup_termssheet_opened");
		}

		public void OnFirstRunSignUpTermsViewed()
		{
			LogEvent("mb_firstrun_signup_terms_viewed");
		}

		public void OnFirstRunSignUpPaymentPromiseViewed()
		{
			LogEvent("mb_firstrun_signup_promise_viewed");
		}

		public void OnFirstRunSignUpPolicyViewed()
		{
			LogEvent("mb_firstrun_signup_policy_viewed");
		}

		/// <summary>
		/// Six flags describe whether each sign-up field was filled in and valid when Next was
		/// pressed; no field values are logged.
		/// </summary>
		public void OnFirstRunSignUpNext(bool isPhonePopulated, bool isPhoneValid, bool isPasswordPopulated, bool isPasswordValid, bool isEmailPopulated, bool isEmailValid)
		{
			var parameters = new Dictionary<string, string>{
				{ "phone_populated", isPhonePopulated.ToString() },
                { "phone_valid", isPhoneValid.ToString() },
                { "password_populated", isPasswordPopulated.ToString() },
                { "password_valid", isPasswordValid.ToString() },
                { "email_populated", isEmailPopulated.ToString() },
				{ "email_valid", isEmailValid.ToString() }
			};
			LogEvent("mb_firstrun_signup_next", parameters);
		}

		public void OnFirstRunSignUpExistingAccount()
		{
			LogEvent("mb_firstrun_signup_existing");
		}

		public void OnFirstRunSignUpSignIn()
		{
			LogEvent("mb_firstrun_signup_signin");
		}

		/// <summary>
		/// skipped is logged under skipped_signup.
		/// </summary>
		public void OnFirstRunSignUpCompleted(bool skipped)
		{
			var parameters = new Dictionary<string, string>{
				{ "skipped_signup", skipped.ToString() }
			};
			LogEvent("mb_firstrun_signup_completed", parameters);
		}

        /// <summary>
        /// Sign-up completed outside the app flow gets its own name with an oob suffix.
        /// </summary>
        public void OnFirstRunSignUpCompletedOutOfBand()
        {
            LogEvent("mb_firstrun_signup_completed_oob");
        }

		public void OnSuggestionUpsellViewed()
		{
			LogEvent("mb_suggestion_upsell_viewed");
		}

		public void OnSuggestionUpsellNext()
		{
			LogEvent("mb_suggestion_upsell_next");
		}

		/// <summary>
		/// Checklist events mark which item was tapped or that the checklist was closed.
		/// </summary>
		public void OnChecklistAddPaydayClicked()
		{
			LogEvent("mb_checklist_payday");
		}

		public void OnChecklistConfigureNotificationsClicked()
		{
			LogEvent("mb_checklist_notifications");
		}

		public void OnChecklistPickBillersClicked()
		{
			LogEvent("mb_checklist_pickbillers");
		}

		public void OnChecklistSyncBillerClicked()
		{
			LogEvent("mb_checklist_syncbiller");
		}

		public void OnChecklistClosed()
		{
			LogEvent("mb_checklist_closed");
		}

		public void OnTipUpsellSeen()
		{
			LogEvent("mb_tip_upsell_seen");
		}

		public void OnTipUpsellSendTip()
		{
			LogEvent("mb_tip_upsell_send_tip");
		}

		public void OnTipUpsellClose()
		{
			LogEvent("mb_tip_upsell_close");
		}

		/// <summary>
		/// The tip amount is an int converted with ToString, so no fractional part is logged; the
		/// tipping type is logged as its enum name.
		/// </summary>
		public void OnTippingSendTip(int amount, TippingType type)
		{
			var parameters = new Dictionary<string, string>{
				{ "amount", amount.ToString() },
				{ "type", type.ToString() },
			};
			LogEvent("mb_tipping_send_tip", parameters);
		}

		public void OnTippingClose()
		{
			LogEvent("mb_tipping_close");
		}

		public void OnTippingShardTip()
		{
			LogEvent("mb_tipping_shard_tip");
		}

		public void OnTippingShardDismiss()
		{
			LogEvent("mb_tipping_shard_dismiss");
		}

		public void OnTippingBillUpsell()
		{
			LogEvent("mb_tipping_bill_upsell");
		}

		public void OnViewAutoPay()
		{
			LogEvent("mb_view_autopay");
		}

        /// <summary>
        /// The autopay settings and cancel events use the key record_id, while enable and update
        /// use biller_record_id for the same kind of value.
        /// </summary>
        public void OnViewAutoPaySettings(string recordId)
        {
            var parameters = new Dictionary<string, string>{
                { "record_id", recordId }
            };
            LogEvent("mb_view_autopay_settings", parameters);
        }

        /// <summary>
        /// Logs the full autopay configuration: type, biller name and record, amount and date
        /// types, and whether the current bill is paid now.
        /// </summary>
        public void OnEnableAutoPay(AutoPayType type, string displayName, string recordId, AutoPayAmountType amountType, AutoPayDateType dateType, bool payCurrentBill)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", type.ToString() },
				{ "biller_name", displayName },
				{ "biller_record_id", recordId },
				{ "amount_type", amountType.ToString() },
				{ "date_type", dateType.ToString() },
                { "pay_current_bill", payCurrentBill.ToString() }
			};
			LogEvent("mb_enable_autopay", parameters);
		}

        /// <summary>
        /// Same as enable except that it has no pay_current_bill flag.
        /// </summary>
        public void OnUpdateAutoPay(AutoPayType type, string displayName, string recordId, AutoPayAmountType amountType, AutoPayDateType dateType)
		{
			var parameters = new Dictionary<string, string>{
				{ "type", type.ToString() },
                { "biller_name", displayName },
                { "biller_record_id", recordId },
				{ "amount_type", amountType.ToString() },
				{ "date_type", dateType.ToString() }
			};
			LogEvent("mb_update_autopay", parameters);
		}

        /// <summary>
        /// Records the autopay type, the record and whether the current bill's payment is cancelled
        /// too.
        /// </summary>
        public void OnCancelAutoPay(AutoPayType type, string recordId, bool cancelCurrentBill)
		{
			var parameters = new Dictionary<string, string>{
                { "type", type.ToString() },
                { "record_id", recordId },
                { "cancel_current_bill", cancelCurrentBill.ToString() }
			};
			LogEvent("mb_cancel_autopay", parameters);
		}

        /// <summary>
        /// Unlike most handlers, the autopay upsell handlers accept a null biller and log empty
        /// strings for its name and record id instead of throwing.
        /// </summary>
        public void OnAutoPayUpsellSeen(Biller biller)
		{
			var parameters = new Dictionary<string, string>{
				{ "biller_name", biller == null ? string.Empty : biller.DisplayName },
                { "record_id", biller == null ? string.Empty : biller.RecordId }
			};
			LogEvent("mb_autopay_upsell_seen", parameters);
        }

        public void OnAutoPayUpsellClosed(Biller biller)
		{
			var parameters = new Dictionary<string, string>{
				{ "biller_name", biller == null ? string.Empty : biller.DisplayName },
                { "record_id", biller == null ? string.Empty : biller.RecordId }
			};
			LogEvent("mb_autopay_upsell_closed", parameters);
        }

        public void OnAutoPayUpsellViewSettings(Biller biller)
		{
			var parameters = new Dictionary<string, string>{
				{ "biller_name", biller == null ? string.Empty : biller.DisplayName },
                { "record_id", biller == null ? string.Empty : biller.RecordId }
			};
			LogEvent("mb_autopay_upsell_view_settings", parameters);
        }

		/// <summary>
		/// Public hook for refreshing the analytics identity; nothing in this class calls it.
		/// </summary>
		public abstract void UpdateIdentity();

        /// <summary>
        /// Used by parameterless handlers. Implementations decide where the event goes and can use
        /// ShouldSendAppsFlyerEvent to filter it.
        /// </summary>
        protected abstract void LogEvent(string name);

        /// <summary>
        /// Receives a new dictionary on each handler call, except that
        /// OnFirstRunConfigureNotificationChannelsCompleted passes one instance twice. Values may
        /// be null.
        /// </summary>
        protected abstract void LogEvent(string name, Dictionary<string, string> parameters);

		/// <summary>
		/// Called only from OnActivated, and no named event is logged with it.
		/// </summary>
		protected abstract void LogActivation();

		/// <summary>
		/// Called only from OnPayBillCompleted, after mb_bill_paid is logged, with the
		/// fee-inclusive total.
		/// </summary>
		protected abstract void LogBillPay(decimal amount);

		/// <summary>
		/// Called from OnStartViewed each time the start screen is reported.
		/// </summary>
		protected abstract void LogNewInstall();

		/// <summary>
		/// Public hook for push notification receipts; nothing in this class calls it.
		/// </summary>
		public abstract void LogPushNotification(string messageId, string campaignId);

        /// <summary>
        /// Decides by exact, case-sensitive match whether an event name belongs to the fixed
        /// AppsFlyer list. The listed names come from OnAddAccountCompleted, OnAddMessageCompleted,
        /// OnNotificationsPromptEnable, OnAddPaydayCompleted, OnPayBillCompleted,
        /// OnAddServiceCompleted, OnStartSignUp and OnSupportTreeSubmitted.
        /// </summary>
        internal bool ShouldSendAppsFlyerEvent(string name)
        {
            switch (name)
            {
                case "mb_account_added":
                case "mb_message_added":
                case "mb_notifications_prompt_enable":
                case "mb_payday_added":
                case "mb_bill_paid":
                case "mb_service_added":
                case "mb_start_sign_up":
                case "mb_supporttree_submitted":
                    // The eight case labels fall through to this one return, so adding a name
                    // means adding one more case line above it.
                    return true;
            }
            // Any other name, including one given to OnSwipePanelInteraction or a null string,
            // matches no case and returns false.
            return false;
        }
    }
}
