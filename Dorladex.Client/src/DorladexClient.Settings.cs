/*
 * Client operations that each build a request from their arguments, send it through Execute to the
 * matching service call, and report the outcome to a caller-supplied callback. The remote
 * operations cover receipts and their follow-ups, tips, AutoPay, and user settings, and they share
 * one pattern: the response handler first passes the response to UpdateFromResponse so client
 * state reflects it, then hands response.Error to the callback. UpdateLocalSettings is the
 * exception: it never contacts the service, and instead patches a clone of LocalSettings and
 * stores it through the cache. UpdateFromDebugData feeds a JSON-serialized ServiceResponse through
 * the same UpdateFromResponse path and then marks the local session as a debug session.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

using Dorladex.Models;
using Dorladex.Models.Requests;
using Dorladex.Utilities;
using Dorladex.Logging;

namespace Dorladex
{
	public partial class DorladexClient : INotifyPropertyChanged, IDisposable
	{
        #region Order Management

        /// <summary>
        /// Asks the service to cancel one receipt, identified only by receipt.Id. The callback must
        /// be non-null, because the response handler invokes it without a check.
        /// </summary>
        public void CancelReceipt(BillReceipt receipt, Action<ServiceError> callback)
        {
            // receipt.Id is read here, before any service call, so a null receipt fails at this
            // line and no request is sent.
            var request = new CancelReceiptRequest { ReceiptId = receipt.Id };

            // The first lambda starts the service call and is given onResponse to complete with.
            // The second lambda handles that response, so everything after the call lives in the
            // second lambda. Session is read when the first lambda runs, not when this method is
            // entered.
            Execute(
                onResponse => service.CancelReceipt(Session, request, onResponse),
                response =>
                {
                    // Client state is updated before the callback runs, so a callback that reads
                    // client state after a cancellation sees the post-response values.
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sends one follow-up answer for a receipt: the chosen action plus any field values,
        /// flattened into a single Responses array. The request identifies the pair by receipt.Id
        /// and followUp.Id.
        /// </summary>
        public void AddReceiptFollowUpResponse(BillReceipt receipt, BillReceiptFollowUp followUp, BillReceiptFollowUpAction action, BillReceiptFollowUpField[] fields, Action<ServiceError> callback)
        {
            var responses = new List<BillReceiptFollowUpResponse>();
            // The action always becomes the first entry, and FieldType is left unset on it. That
            // unset FieldType is the only way this entry differs in shape from the field entries
            // added after it.
            responses.Add(new BillReceiptFollowUpResponse {
                Name = action.Name,
                Value = action.Value,
            });
            // A null fields array is allowed and yields a request that carries the action entry
            // alone. An empty array gives the same single-entry result.
            if(fields != null)
            {
                foreach(BillReceiptFollowUpField f in fields)
                {
                    // Field entries keep the order of the fields array and carry its Type. For
                    // example, one action with two fields gives Responses of length 3: the action,
                    // then fields[0], then fields[1].
                    responses.Add(new BillReceiptFollowUpResponse
                    {
                        Name = f.Name,
                        Value = f.Value,
                        FieldType = f.Type
                    });
                }
            }
            // The list is turned into an array only after every entry has been added, so the
            // request holds the complete set.
            var request = new AddReceiptFollowUpResponseRequest
            {
                ReceiptId = receipt.Id,
                FollowUpId = followUp.Id,
                Responses = responses.ToArray()
            };

            Execute(
                onResponse => service.AddReceiptFollowUpResponse(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        #endregion

        #region Tipping

        /// <summary>
        /// Sends a tip of amount for accountId with the given tipping type. Nothing here checks the
        /// amount's sign or size; it is passed to the service unchanged.
        /// </summary>
        public void SendUserTip(string accountId, decimal amount, TippingType type, Action<ServiceError> callback)
        {
            // DeviceSecurityCodeKey is copied from Session while the request is built, so the key
            // in effect at call time is the one sent.
            var request = new SendUserTipRequest
            {
                AccountId = accountId,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
                TippingType = type,
                Amount = amount
            };

            Execute(
                onResponse => service.SendUserTip(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Sends a dismissal for the tip shard. No request object is built; only the session goes
        /// to the service.
        /// </summary>
        public void DismissTipShard(Action<ServiceError> callback)
        {
            Execute(
                onResponse => service.DismissTipShard(Session, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        #endregion

        #region AutoPay

        /// <summary>
        /// Creates or changes AutoPay for one service/sub-service/reminder combination, with
        /// payment source, amount rule, date rule, and whether the current bill is also covered.
        /// Like SendUserTip, the request carries the session's DeviceSecurityCodeKey, read at
        /// construction time.
        /// </summary>
        public void UpdateAutoPaySettings(string serviceId, string subServiceId, string reminderId, AutoPayType autoPayType, string accountId, AutoPayAmountType amountType, decimal? customAmount, AutoPayDateType dateType, bool payCurrentBill, Action<ServiceError> callback)
        {
            var request = new UpdateAutoPaySettingsRequest
            {
                AutoPayType = autoPayType,
                AutoPayAmountType = amountType,
                AutoPayDateType = dateType,
                AccountId = accountId,
                ServiceId = serviceId,
                ReminderId = reminderId,
                SubServiceId = subServiceId,
                PayCurrentBill = payCurrentBill,
                DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey,
            };

            // The custom amount is sent only for the Custom type. If any other type is
            // chosen, customAmount is ignored. If Custom is chosen with a null amount, the
            // request field is left unset.
            if (amountType == AutoPayAmountType.Custom && customAmount.HasValue)
            {
                // .Value is safe here because the condition above has already checked HasValue.
                request.AutoPayCustomAmount = customAmount.Value;
            }


            Execute(
                onResponse => service.UpdateAutoPaySettings(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Turns off AutoPay for the given service/sub-service/reminder. cancelCurrentBill is
        /// passed through unchanged. Unlike UpdateAutoPaySettings, no DeviceSecurityCodeKey is
        /// attached to this request.
        /// </summary>
        public void CancelAutoPay(string serviceId, string subServiceId, string reminderId, bool cancelCurrentBill, Action<ServiceError> callback)
        {
            var request = new CancelAutoPayRequest
            {
                ServiceId = serviceId,
                SubServiceId = subServiceId,
                ReminderId = reminderId,
                CancelCurrentBill = cancelCurrentBill
            };

            Execute(
                onResponse => service.CancelAutoPay(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }

        /// <summary>
        /// Records that the AutoPay upsell has been seen for a service and sub-service. The
        /// response goes through the same update-then-callback handling as the other remote calls.
        /// </summary>
        public void UpdateAutoPayUpsellSeen(string serviceId, string subServiceId, Action<ServiceError> callback)
        {
            var request = new UpdateAutoPayUpsellSeenRequest
            {
                ServiceId = serviceId,
                SubServiceId = subServiceId
            };

            Execute(
                onResponse => service.UpdateAutoPayUpsellSeen(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                }
            );
        }
        #endregion

        /// <summary>
        /// Pushes user settings to the service. Every parameter defaults to null, so callers name
        /// only the settings they want to change, as in UpdateSettings(themeEnabled: true). Unlike
        /// the other remote calls here, callback is optional. Unlike UpdateLocalSettings, null
        /// parameters are not filtered out; they are copied into the request as null.
        /// </summary>
        public void UpdateSettings(string zipCode = null, bool? notificationsEnabled = null, bool? notificationsMarketingEnabled = null, bool? notificationsProductNewsEnabled = null, bool? notificationsOffersEnabled = null, bool? notificationsTipsEnabled = null, bool? notificationsTransactionsEnabled = null, bool? notificationsPaymentConfirmationsEnabled = null, bool? notificationsBillsEnabled = null, bool? homeScreenEnabled = null, bool? firstRunViewed = null, bool? firstRunPickerViewed = null, bool? firstRunAddPaydayViewed = null, bool? firstRunAddAccountViewed = null, bool? firstRunAddAccountBalanceViewed = null, bool? payBillViewed = null, bool? addServiceViewed = null, bool? addAccountViewed = null, bool? addReminderViewed = null, bool? addPaydayViewed = null, bool? tutorial1Viewed = null, bool? tutorial2Viewed = null, bool? shardChangeViewed = null, bool? surveyViewed = null, bool? syncBillersViewed = null, bool? themeEnabled = null, bool? themeViewed = null, bool? soundsDisabled = null, bool? vibrationsDisabled = null, bool? calendarEnabled = null, bool? demoViewed = null, Theme? theme = null, HomeScreenView? homeScreenView = null, DateTime? reviewDismissed = null, int? reviewDismissCount = null, string emailAddress = null, bool? emailDigestEnabled = null, bool? emailDigestDismissed = null, bool? emailMarketingEnabled = null, bool? emailOffersEnabled = null, bool? emailProductNewsEnabled = null, bool? emailTipsEnabled = null, bool? emailBillsEnabled = null, bool? emailAppRemindersEnabled = null, bool? emailBillerProblemsEnabled = null, bool? cardPaymentsPromptDismissed = null, bool? paymentBiometricsRequired = null, DateTime? notificationsPromptDismissed = null, bool? welcomePromptViewed = null, DateTime? couponPaymentPromptDismissed = null, bool? askIntentViewed = null, string[] askIntentChoicesPicked = null, NotificationPreferences? notifications = null, FirstRunProgress? firstRunProgress = null, bool? timelineEnabled = null, bool? timelineInterstitialSeen = null, bool? welcomeMessageViewed = null, SubscriptionLength? subscriptionLength = null, DateTime? tipUpsellSeen = null, Action<ServiceError> callback = null)
		{
			// Each parameter maps one-to-one onto the request property of matching name. The one
			// differently named pair is notificationsTransactionsEnabled, which fills
			// NotificationsTransactionalEnabled. When adding a setting, add both the parameter and
			// its assignment here, or the value is silently dropped.
			var request = new UpdateSettingsRequest { ZipCode = zipCode, NotificationsEnabled = notificationsEnabled, NotificationsMarketingEnabled = notificationsMarketingEnabled, NotificationsProductNewsEnabled = notificationsProductNewsEnabled, NotificationsOffersEnabled = notificationsOffersEnabled, NotificationsTipsEnabled = notificationsTipsEnabled, NotificationsTransactionalEnabled = notificationsTransactionsEnabled, NotificationsPaymentConfirmationsEnabled = notificationsPaymentConfirmationsEnabled, NotificationsBillsEnabled = notificationsBillsEnabled, HomeScreenEnabled = homeScreenEnabled, FirstRunViewed = firstRunViewed, FirstRunPickerViewed = firstRunPickerViewed, FirstRunAddPaydayViewed = firstRunAddPaydayViewed, FirstRunAddAccountViewed = firstRunAddAccountViewed, FirstRunAddAccountBalanceViewed = firstRunAddAccountBalanceViewed, PayBillViewed = payBillViewed, AddServiceViewed = addServiceViewed, AddAccountViewed = addAccountViewed, AddReminderViewed = addReminderViewed, AddPaydayViewed = addPaydayViewed, Tutorial1Viewed = tutorial1Viewed, Tutorial2Viewed = tutorial2Viewed, ShardChangeViewed = shardChangeViewed, SurveyViewed = surveyViewed, Theme = theme, ThemeEnabled = themeEnabled, ThemeViewed = themeViewed, HomeScreenView = homeScreenView, SoundsDisabled = soundsDisabled, VibrationsDisabled = vibrationsDisabled, CalendarEnabled = calendarEnabled, DemoViewed = demoViewed, ReviewDismissed = reviewDismissed, ReviewDismissCount = reviewDismissCount, SyncBillersViewed = syncBillersViewed ,	EmailAddress = emailAddress, EmailDigestEnabled = emailDigestEnabled, EmailTipsEnabled = emailTipsEnabled, EmailMarketingEnabled = emailMarketingEnabled, EmailOffersEnabled = emailOffersEnabled, EmailProductNewsEnabled = emailProductNewsEnabled, EmailBillsEnabled = emailBillsEnabled, EmailAppRemindersEnabled = emailAppRemindersEnabled, EmailBillerProblemsEnabled = emailBillerProblemsEnabled, EmailDigestDismissed = emailDigestDismissed, CardPaymentsPromptDismissed = cardPaymentsPromptDismissed, PaymentBiometricsRequired = paymentBiometricsRequired, NotificationsPromptDismissed = notificationsPromptDismissed, WelcomePromptViewed = welcomePromptViewed,	CouponPaymentPromptDismissed = couponPaymentPromptDismissed, AskIntentViewed = askIntentViewed, AskIntentChoicesPicked = askIntentChoicesPicked, Notifications = notifications, FirstRunProgress = firstRunProgress, TimelineEnabled = timelineEnabled, TimelineInterstitialSeen = timelineInterstitialSeen, WelcomeMessageViewed = welcomeMessageViewed, SubscriptionLength = subscriptionLength, TipUpsellSeen = tipUpsellSeen };

            Execute(
                onResponse => service.UpdateSettings(Session, request, onResponse),
                response =>
                {
                    UpdateFromResponse(response);
                    // The null check is what makes the callback optional. UpdateFromResponse still
                    // runs when no callback is given, so the settings change is applied to client
                    // state either way.
                    if (callback != null) callback(response.Error);
                }
            );
        }

		/// <summary>
		/// Patches device-local settings without any service call. Each argument left null means
		/// "keep the current value", so this method can set fields but cannot reset one back to
		/// null. For example, UpdateLocalSettings(pin: "1234") changes only Pin.
		/// </summary>
		public void UpdateLocalSettings(bool? passwordResetInitiated = null, string passwordResetUsername = null, DateTime? sessionLastRefreshed = null, DateTime? settingsLastRefreshed = null, DateTime? notificationsLastRefreshed = null, DateTime? billersLastRefreshed = null, DateTime? servicesLastRefreshed = null, DateTime? accountsLastRefreshed = null, DateTime? devicesLastRefreshed = null, DateTime? helpTopicsLastRefreshed = null, DateTime? invitesLastRefreshed = null, DateTime? paydaysLastRefreshed = null, DateTime? recordsLastRefreshed = null, DateTime? billShardRangesLastRefreshed = null, DateTime? balanceShardRangesLastRefreshed = null, DateTime? suggestedRecordsLastRefreshed = null, DateTime? messagesLastRefreshed = null, DateTime? articlesLastRefreshed = null, DateTime? supportCasesLastRefreshed = null, DateTime? receiptsLastRefreshed = null, DateTime? billerIssuesLastRefreshed = null, DateTime? homescreenLastRefreshed = null, DateTime? versionLastChecked = null, DateTime? registerNoticeLastDismissed = null, DateTime? verifyNoticeLastDismissed = null, DateTime? billersNoticeLastDismissed = null, DateTime? mediumNoticeLastDismissed = null, DateTime? lowNoticeLastDismissed = null, bool? inviteProtipDisabled = null, bool?facebookProtipDisabled = null, bool? twitterProtipDisabled = null, bool? integration = null, string integrationHost = null, string pin = null, int? pinFailureCount = null, DateTime? pinLastEntered = null, bool? biometricsEnabled = null, int? launches = null, string appVersion = null, string updateVersionViewed = null, string supportMessage = null, bool? chooseServiceHelpViewed = null, bool? homeScreenNoticeDismissed = null, string attributedUserId = null, BalanceShardRangeType? selectedBalancePivot = null, PinTimeout? pinTimeout = null, SortOrder? billersSortOrder = null, SortOrder? accountsSortOrder = null, MarketingNotification marketingFullNotification = null, MarketingNotification marketingMiniNotification = null, bool? firstBillHighlighted = null, DateTime? pastDueBillHighlighted = null, DateTime? connectBillerHiglighted = null, DateTime? supportTreeLastRefreshed = null, bool? biometricsNoticeDismissed = null, DateTime? lastCrashOccured = null, int? homeScreenBillsViewCount = null, int? homeScreenBalancesViewCount = null, int? homeScreenNotificationsViewCount = null, int? homeScreenAccountViewCount = null, bool? supportScreenshotDisabled = null, bool? isInFirstRunLinkBillers = null, string branchData = null, string deepLinkData = null, DateTime? couponsLastRefreshed = null, SplitTestGroups4? splitTestGroups4 = null, Interstitial? lastSeenInterstitial = null, DateTime? interstitialSeen = null, bool? seenInterstitialThisLaunch = null, bool? seenThemeInterstitial = null, DateTime? checklistDismissed = null, bool? seenNetflixCompleteInterstitial = null, bool? showTipUpsellOnHome = null, bool? isDebugSession = null)
		{
			// All changes go onto this clone. The clone is passed to the cache only at the end, in
			// a single call.
			var settings = LocalSettings.Clone();

			// Every block below follows the same rule: the value is applied only when the nullable
			// has a value, or when the reference is non-null.
			if (passwordResetInitiated.HasValue)
			{
				settings.PasswordResetInitiated = passwordResetInitiated.Value;
			}
			if (passwordResetUsername != null)
			{
				settings.PasswordResetUsername = passwordResetUsername;
			}
			if (sessionLastRefreshed.HasValue)
			{
				settings.SessionLastRefreshed = sessionLastRefreshed.Value;
			}
			if (settingsLastRefreshed.HasValue)
			{
				settings.SettingsLastRefreshed = settingsLastRefreshed.Value;
			}
			// Setting the collection-wide refresh time also empties the per-item map
			// BillerLastRefreshed. Help topics, articles, services, accounts and paydays below
			// follow the same rule with their own per-item maps.
			if (billersLastRefreshed.HasValue)
			{
				settings.BillersLastRefreshed = billersLastRefreshed.Value;
				// After this Clear, no per-biller entry survives. Any per-biller timestamp has to
				// be written again after this call.
				settings.BillerLastRefreshed.Clear();
			}
			if (notificationsLastRefreshed.HasValue)
			{
				settings.NotificationsLastRefreshed = notificationsLastRefreshed.Value;
			}
			if (helpTopicsLastRefreshed.HasValue)
			{
				settings.HelpTopicsLastRefreshed = helpTopicsLastRefreshed.Value;
				settings.HelpTopicLastRefreshed.Clear();
			}
			if (messagesLastRefreshed.HasValue)
			{
				settings.MessagesLastRefreshed = messagesLastRefreshed.Value;
			}
			if (articlesLastRefreshed.HasValue)
			{
				settings.ArticlesLastRefreshed = articlesLastRefreshed.Value;
				settings.ArticleLastRefreshed.Clear();
			}
			if (servicesLastRefreshed.HasValue)
			{
				settings.ServicesLastRefreshed = servicesLastRefreshed.Value;
				settings.ServiceLastRefreshed.Clear();
			}
			if (accountsLastRefreshed.HasValue)
			{
				settings.AccountsLastRefreshed = accountsLastRefreshed.Value;
				settings.AccountLastRefreshed.Clear();
			}
			if (devicesLastRefreshed.HasValue)
			{
				settings.DevicesLastRefreshed = devicesLastRefreshed.Value;
			}
			if (paydaysLastRefreshed.HasValue)
			{
				settings.PaydaysLastRefreshed = paydaysLastRefreshed.Value;
				settings.PaydayLastRefreshed.Clear();
			}
			if (invitesLastRefreshed.HasValue)
			{
				settings.InvitesLastRefreshed = invitesLastRefreshed.Value;
			}
			if (recordsLastRefreshed.HasValue)
			{
				settings.RecordsLastRefreshed = recordsLastRefreshed.Value;
			}
			if (suggestedRecordsLastRefreshed.HasValue)
			{
				settings.SuggestedRecordsLastRefreshed = suggestedRecordsLastRefreshed.Value;
			}
			if (registerNoticeLastDismissed.HasValue)
			{
				settings.RegisterNoticeLastDismissed = registerNoticeLastDismissed.Value;
			}
			if (verifyNoticeLastDismissed.HasValue)
			{
				settings.VerifyNoticeLastDismissed = verifyNoticeLastDismissed.Value;
			}
			if (billersNoticeLastDismissed.HasValue)
			{
				settings.BillersNoticeLastDismissed = billersNoticeLastDismissed.Value;
			}
            if (mediumNoticeLastDismissed.HasValue)
            {
                settings.MediumNoticeLastDismissed = mediumNoticeLastDismissed.Value;
            }
            if (lowNoticeLastDismissed.HasValue)
            {
                settings.LowNoticeLastDismissed = lowNoticeLastDismissed.Value;
            }
			// Unlike the collection timestamps above, shard ranges keep no single overall value.
			// The given time is instead written into every range key already present. If the map
			// is empty, the value is dropped, and no keys are added.
			if (billShardRangesLastRefreshed.HasValue)
			{
				// The keys are copied to an array first, so values are written while looping over
				// a snapshot rather than over the live key collection of the map being changed.
				foreach (string key in settings.BillShardRangeLastRefreshed.Keys.ToArray())
				{
					settings.BillShardRangeLastRefreshed[key] = billShardRangesLastRefreshed.Value;
				}
			}
			if (balanceShardRangesLastRefreshed.HasValue)
			{
				// Balance shard ranges follow the same rule: every existing key gets the
				// timestamp, and no keys are added.
				foreach (string key in settings.BalanceShardRangeLastRefreshed.Keys.ToArray())
				{
					settings.BalanceShardRangeLastRefreshed[key] = balanceShardRangesLastRefreshed.Value;
				}
			}
			if (versionLastChecked.HasValue)
			{
				settings.VersionLastChecked = versionLastChecked.Value;
			}
			if (integration.HasValue)
			{
				settings.Integration = integration.Value;
			}
			if (integrationHost != null)
			{
				settings.IntegrationHost = integrationHost;
			}
			if (supportMessage != null)
			{
				settings.SupportMessage = supportMessage;
			}
			if (pin != null)
			{
				settings.Pin = pin;
			}
			if (pinFailureCount.HasValue)
			{
				settings.PinFailureCount = pinFailureCount.Value;
			}
			if (pinLastEntered.HasValue)
			{
				settings.PinLastEntered = pinLastEntered.Value;
			}
			if (biometricsEnabled.HasValue)
			{
				settings.BiometricsEnabled = biometricsEnabled.Value;
			}
			if (launches.HasValue)
			{
				settings.Launches = launches.Value;
			}
			if (appVersion != null)
			{
				settings.AppVersion = appVersion;
			}
			if (updateVersionViewed != null)
			{
				settings.UpdateVersionViewed = updateVersionViewed;
			}
			if (chooseServiceHelpViewed.HasValue)
			{
				settings.ChooseServiceHelpViewed = chooseServiceHelpViewed.Value;
			}
			if (homeScreenNoticeDismissed.HasValue)
			{
				settings.HomeScreenNoticeDismissed = homeScreenNoticeDismissed.Value;
			}
			if (attributedUserId != null)
			{
				settings.AttributedUserId = attributedUserId;
			}
			if (selectedBalancePivot.HasValue) {
                settings.SelectedBalancePivot = selectedBalancePivot.Value;
            }
            if (pinTimeout.HasValue)
            {
                settings.PinTimeout = pinTimeout.Value;
            }
            if (billersSortOrder.HasValue)
            {
                settings.BillersSortOrder = billersSortOrder.Value;
            }
            if (accountsSortOrder.HasValue)
            {
                settings.AccountsSortOrder = accountsSortOrder.Value;
            }
            if (marketingFullNotification != null)
            {
                settings.MarketingFullNotification = marketingFullNotification;
            }
            if (marketingMiniNotification != null)
            {
                settings.MarketingMiniNotification = marketingMiniNotification;
            }
			if (firstBillHighlighted.HasValue)
			{
				settings.FirstBillHighlighted = firstBillHighlighted.Value;
			}
			if (pastDueBillHighlighted.HasValue)
			{
				settings.PastDueBillHighlighted = pastDueBillHighlighted.Value;
			}
			if (connectBillerHiglighted.HasValue)
			{
				settings.ConnectBillerHighlighted = connectBillerHiglighted.Value;
			}
			if (supportTreeLastRefreshed.HasValue)
			{
				settings.SupportTreeLastRefreshed = supportTreeLastRefreshed.Value;
			}
			if (biometricsNoticeDismissed.HasValue)
			{
				settings.BiometricsNoticeDismissed = biometricsNoticeDismissed.Value;
			}
            // The HasValue check keeps a null argument from overwriting a stored crash time.
            if (lastCrashOccured.HasValue)
            {
                settings.LastCrashOccured = lastCrashOccured;                
            }
			if (homeScreenBillsViewCount.HasValue)
			{
				settings.HomeScreenBillsViewCount = homeScreenBillsViewCount.Value;
			}
			if (homeScreenBalancesViewCount.HasValue)
			{
				settings.HomeScreenBalancesViewCount = homeScreenBalancesViewCount.Value;
			}
			if (homeScreenNotificationsViewCount.HasValue)
			{
				settings.HomeScreenNotificationsViewCount = homeScreenNotificationsViewCount.Value;
			}
			if (homeScreenAccountViewCount.HasValue)
			{
				settings.HomeScreenAccountViewCount = homeScreenAccountViewCount.Value;
			}
			if (supportCasesLastRefreshed.HasValue)
			{
				settings.SupportCasesLastRefreshed = supportCasesLastRefreshed.Value;
			}
			if (receiptsLastRefreshed.HasValue)
			{
				settings.ReceiptsLastRefreshed = receiptsLastRefreshed.Value;
			}
			if (billerIssuesLastRefreshed.HasValue)
			{
				settings.BillerIssuesLastRefreshed = billerIssuesLastRefreshed.Value;
			}
			if (homescreenLastRefreshed.HasValue)
			{
				settings.HomeScreenLastRefreshed = homescreenLastRefreshed.Value;
			}
			if (supportScreenshotDisabled.HasValue)
			{
				settings.SupportScreenshotDisabled = supportScreenshotDisabled.Value;
			}
            if (isInFirstRunLinkBillers.HasValue)
            {
                settings.IsInFirstRunLinkBillers = isInFirstRunLinkBillers.Value;
            }
            if (branchData != null)
            {
                settings.BranchData = branchData;
            }
            if (deepLinkData != null)
            {
                settings.DeepLinkData = deepLinkData;
            }
            if (couponsLastRefreshed.HasValue)
            {
                settings.CouponsLastRefreshed = couponsLastRefreshed.Value;
            }
            if (splitTestGroups4.HasValue)
            {
                settings.SplitTestGroups4 = splitTestGroups4.Value;
            }
            // isDebugSession is the flag UpdateFromDebugData sets to true after it loads injected
            // response data.
            if (isDebugSession.HasValue)
            {
                settings.IsDebugSession = isDebugSession.Value;
            }
            if (lastSeenInterstitial.HasValue)
            {
                settings.LastSeenInterstitial = lastSeenInterstitial.Value;
            }
            if (interstitialSeen.HasValue)
            {
                settings.InterstitialSeen = interstitialSeen.Value;
            }
            if (seenInterstitialThisLaunch.HasValue)
            {
                settings.SeenInterstitialThisLaunch = seenInterstitialThisLaunch.Value;
            }
            if (seenThemeInterstitial.HasValue)
            {
                settings.SeenThemeInterstitial = seenThemeInterstitial.Value;
            }
            if (checklistDismissed.HasValue)
            {
                settings.ChecklistDismissed = checklistDismissed.Value;
            }
            if (seenNetflixCompleteInterstitial.HasValue)
            {
                settings.SeenNetflixCompleteInterstitial = seenNetflixCompleteInterstitial.Value;
            }
            if (showTipUpsellOnHome.HasValue)
            {
                settings.ShowTipUpsellOnHome = showTipUpsellOnHome.Value;
            }

			// This one call is where all the changes above take effect. Until it runs, only the
			// clone has been modified.
			cache.UpdateLocalSettings(settings);
		}

        /// <summary>
        /// Loads a JSON-serialized ServiceResponse and applies it as if the service had returned
        /// it. It then stamps local settings and calls UpdateStatus(false). Any exception is logged
        /// and swallowed, so the caller gets no signal of failure.
        /// </summary>
        public void UpdateFromDebugData(string data)
        {
            try
            {
                // Malformed JSON fails here, before any state changes.
                var response = JsonUtility.Deserialize<ServiceResponse>(data);
                // This goes through the same path that live service responses use in the methods
                // above.
                UpdateFromResponse(response);
                // sessionLastRefreshed is set to the current UTC time, appVersion to
                // AppInfo.Version, and the session is marked as a debug session. This step runs
                // only if UpdateFromResponse did not throw.
                UpdateLocalSettings(sessionLastRefreshed: DateTime.UtcNow, appVersion: AppInfo.Version, isDebugSession: true);
                UpdateStatus(false);
            } catch (Exception e)
            {
                // A failure at any step is logged under "DorladexClient". Steps that completed
                // before the failure keep their effects. For example, if UpdateLocalSettings
                // throws, the response data from UpdateFromResponse is already applied and is not
                // rolled back.
                logger.LogException("DorladexClient", e);
            }
        }
	}
}
