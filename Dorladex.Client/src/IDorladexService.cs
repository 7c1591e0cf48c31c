/*
 * Declares the remote operations the client can request, one void method per operation, each
 * handing its outcome to a callback the caller supplies instead of returning it. Most members take
 * the current Session first, then a typed request object or a string id, and report through an
 * Action<ServiceResponse>. Some take no Session, some name their target with a model object such
 * as Biller or Payday, and a few use other callback shapes, so each call must be matched to its
 * own signature.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json;
using Dorladex.Http;
using Dorladex.Models;
using Dorladex.Models.Requests;
using Dorladex.Serialization;

namespace Dorladex 
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or call it. Because every member
    /// returns void, work that needs a result has to continue inside the callback, since nothing
    /// after the call receives the data.
    /// </summary>
    internal interface IDorladexService
    {
        /// <summary>
        /// Reads with no filter pass just the Session and a callback, and the ServiceResponse
        /// handed to the callback is the only route by which the fetched data reaches the caller.
        /// </summary>
        void GetCoupons(Session session, Action<ServiceResponse> callback);
        /// <summary>
        /// Where an operation needs inputs beyond the Session, a typed request object goes between
        /// the Session and the callback, and each request type is specific to its method.
        /// </summary>
        void GetPaymentOptions(Session session, GetPaymentOptionsRequest request, Action<ServiceResponse> callback);
        void MarkReceiptAsRead(Session session, MarkReceiptAsReadRequest request, Action<ServiceResponse> callback);
        void AddReceiptFollowUpResponse(Session session, AddReceiptFollowUpResponseRequest request, Action<ServiceResponse> callback);
        void CancelReceipt(Session session, CancelReceiptRequest request, Action<ServiceResponse> callback);
        void GetHelp(Session session, Action<ServiceResponse> callback);
        void GetReceipts(Session session, Action<ServiceResponse> callback);
        /// <summary>
        /// Single-item reads take the item's id as a plain string rather than a request object,
        /// while GetReceipts above, the list form, takes no id at all.
        /// </summary>
        void GetReceipt(Session session, string receiptId, Action<ServiceResponse> callback);
        /// <summary>
        /// The plain and screenshot forms of adding a support case are separate methods with
        /// distinct request types, so a request built for one cannot be passed to the other.
        /// </summary>
        void AddSupportCase(Session session, AddSupportCaseRequest request, Action<ServiceResponse> callback);
        void AddSupportCaseWithScreenshot(Session session, AddSupportCaseWithScreenshotRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Follow-up calls on a support case take no separate case id parameter, unlike
        /// GetSupportCase further down, which takes caseId as a string.
        /// </summary>
        void AddSupportCaseMessage(Session session, AddSupportCaseMessageRequest request, Action<ServiceResponse> callback);
        void MarkSupportCaseAsRead(Session session, MarkSupportCaseAsReadRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Each kind of terms acceptance is its own call with its own request type, so a flow that
        /// needs several acceptances issues each call separately.
        /// </summary>
        void AcceptTerms(Session session, AcceptTermsRequest request, Action<ServiceResponse> callback);
        void AcceptAccountTerms(Session session, AcceptAccountTermsRequest request, Action<ServiceResponse> callback);
        void AcceptExclusivePaymentOptionsTerms(Session session, AcceptExclusivePaymentOptionsTermsRequest request, Action<ServiceResponse> callback);
        void AcceptCouponPaymentTerms(Session session, AcceptCouponPaymentTermsRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Archiving uses request objects, while the Remove calls for paydays, reminders and
        /// services further down take a Payday or Biller object instead.
        /// </summary>
        void ArchivePayday(Session session, ArchivePaydayRequest request, Action<ServiceResponse> callback);
        void ArchiveReminder(Session session, ArchiveReminderRequest request, Action<ServiceResponse> callback);
        void ArchiveService(Session session, ArchiveServiceRequest request, Action<ServiceResponse> callback);
        void AddAccount(Session session, AddAccountRequest request, Action<ServiceResponse> callback);
        void AddCrashes(Session session, AddCrashesRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes no Session, so it can be called without one; AddUser, CheckVersion, GetLocation,
        /// GetMarketingImage, ResetPassword, ResendPasswordResetCode, UpdatePassword and the two
        /// SendAdwords calls share this.
        /// </summary>
        void AddDevice(AddDeviceRequest request, Action<ServiceResponse> callback);
        void AddFeedback(Session session, AddFeedbackRequest request, Action<ServiceResponse> callback);
        void AddLogs(Session session, AddLogsRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes only the Session and the callback, so no device or channel is chosen through this
        /// call's arguments.
        /// </summary>
        void SendTestNotification(Session session, Action<ServiceResponse> callback);
        void AddMessage(Session session, AddMessageRequest request, Action<ServiceResponse> callback);
        void AddMessageAndAnswers(Session session, AddMessageAndAnswersRequest request, Action<ServiceResponse> callback);
        void AddReminder(Session session, AddReminderRequest request, Action<ServiceResponse> callback);
        void AddService(Session session, AddServiceRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Adding a user needs no Session while RemoveUser needs one, so removal can only be
        /// requested by a caller already holding a Session.
        /// </summary>
        void AddUser(AddUserRequest request, Action<ServiceResponse> callback);
        void RemoveUser(Session session, RemoveUserRequest request, Action<ServiceResponse> callback);
        void AddSuggestion(Session session, AddSuggestionRequest request, Action<ServiceResponse> callback);
        void AddUserSuggestion(Session session, AddUserSuggestionRequest request, Action<ServiceResponse> callback);
        void CancelSubscription(Session session, CancelSubscriptionRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Confirm and Unconfirm are separate calls with separate request types; reversing a
        /// confirmation means calling UnconfirmSuggestion.
        /// </summary>
        void ConfirmSuggestion(Session session, ConfirmSuggestionRequest request, Action<ServiceResponse> callback);
        void UnconfirmSuggestion(Session session, UnconfirmSuggestionRequest request, Action<ServiceResponse> callback);
        void DismissSuggestion(Session session, DismissSuggestionRequest request, Action<ServiceResponse> callback);
        void EnrollSubscription(Session session, EnrollSubscriptionRequest request, Action<ServiceResponse> callback);
        void UpdateSubscriptionAccount(Session session, UpdateSubscriptionAccountRequest request, Action<ServiceResponse> callback);
        void ForwardSuggestion(Session session, ForwardSuggestionRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Identifies its target with a Biller object rather than a request or id; RemoveReminder,
        /// RemoveService, UpdateReminder and UpdateService do likewise, so callers need the Biller
        /// instance at hand.
        /// </summary>
        void RemoveSuggestion(Session session, Biller biller, Action<ServiceResponse> callback);
        void ClearSuggestions(Session session, ClearSuggestionsRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Unlike AddUser, registration takes a Session, so it can only be requested by a caller
        /// that already holds one.
        /// </summary>
        void RegisterUser(Session session, RegisterUserRequest request, Action<ServiceResponse> callback);
        void CancelBill(Session session, CancelBillRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Version checking takes no Session, only its request, so it can run without one.
        /// </summary>
        void CheckVersion(CheckVersionRequest request, Action<ServiceResponse> callback);
        void ClearMessages(Session session, ClearMessagesRequest request, Action<ServiceResponse> callback);
        void DismissArticle(Session session, DismissArticleRequest request, Action<ServiceResponse> callback);
        void ConfirmPaidPaymentPendingBill(Session session, ConfirmPaidPaymentPendingBillRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Dismissing and undismissing a bill are paired calls, each with its own request type.
        /// </summary>
        void DismissBill(Session session, DismissBillRequest request, Action<ServiceResponse> callback);
        void UndismissBill(Session session, UndismissBillRequest request, Action<ServiceResponse> callback);
        void DismissNotifications(Session session, DismissNotificationsRequest request, Action<ServiceResponse> callback);
        void GetAccount(Session session, string accountId, Action<ServiceResponse> callback);
        void GetAccounts(Session session, Action<ServiceResponse> callback);
        void GetArticle(Session session, string articleId, Action<ServiceResponse> callback);
        void GetArticles(Session session, Action<ServiceResponse> callback);
        void GetHelpTopic(Session session, string topicId, Action<ServiceResponse> callback);
        void GetHelpTopics(Session session, Action<ServiceResponse> callback);
        void GetSupportCase(Session session, string caseId, Action<ServiceResponse> callback);
        void GetSupportCases(Session session, Action<ServiceResponse> callback);
        void GetDevice(Session session, string deviceId, Action<ServiceResponse> callback);
        void GetDevices(Session session, Action<ServiceResponse> callback);
        /// <summary>
        /// Statement access is split across three calls: a link request using DocumentLinkRequest,
        /// enrollment with no request object, and GetStatement, which fetches by address.
        /// </summary>
        void GetStatementLink(Session session, DocumentLinkRequest request, Action<ServiceResponse> callback);
        void EnrollInStatements(Session session, Action<ServiceResponse> callback);
        /// <summary>
        /// Unlike most members, its callback receives a raw byte array instead of a
        /// ServiceResponse, so the caller gets only the bytes fetched from the given address and no
        /// response fields.
        /// </summary>
        void GetStatement(Session session, string address, Action<byte[]> callback);
        void AddPayday(Session session, AddPaydayRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Update and removal take the existing Payday object, with UpdatePayday adding a request
        /// for the changes, while AddPayday above takes only a request.
        /// </summary>
        void UpdatePayday(Session session, Payday payday, UpdatePaydayRequest request, Action<ServiceResponse> callback);
        void RemovePayday(Session session, Payday payday, Action<ServiceResponse> callback);
        void GetPayday(Session session, string paydayId, Action<ServiceResponse> callback);
        void GetPaydays(Session session, Action<ServiceResponse> callback);
        /// <summary>
        /// Paystub calls use request objects only, and skipping and unskipping are separate methods
        /// rather than one call.
        /// </summary>
        void UpdatePaystub(Session session, UpdatePaystubRequest request, Action<ServiceResponse> callback);
        void MarkPaystubAsRead(Session session, MarkPaystubAsReadRequest request, Action<ServiceResponse> callback);
        void SkipPaystub(Session session, SkipPaystubRequest request, Action<ServiceResponse> callback);
        void UnskipPaystub(Session session, UnskipPaystubRequest request, Action<ServiceResponse> callback);
        void GetLocation(GetLocationRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Logo, large logo and agent image each fetch by a string id and still answer with a
        /// ServiceResponse, not with raw bytes as GetStatement does.
        /// </summary>
        void GetLogo(Session session, string recordId, Action<ServiceResponse> callback);
        void GetLargeLogo(Session session, string recordId, Action<ServiceResponse> callback);
        void GetAgentImage(Session session, string agentId, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes a URL and no Session, and its callback receives a MarketingImage directly rather
        /// than a ServiceResponse.
        /// </summary>
        void GetMarketingImage(string imageUrl, Action<MarketingImage> callback);
        void GetMessage(Session session, string messageId, Action<ServiceResponse> callback);
        void GetMessages(Session session, Action<ServiceResponse> callback);
        void GetNotification(Session session, string notificationId, Action<ServiceResponse> callback);
        void GetNotifications(Session session, Action<ServiceResponse> callback);
        void GetReminder(Session session, string serviceId, Action<ServiceResponse> callback);
        void GetReminders(Session session, Action<ServiceResponse> callback);
        void GetSuggestion(Session session, string suggestionId, Action<ServiceResponse> callback);
        void GetService(Session session, string serviceId, Action<ServiceResponse> callback);
        /// <summary>
        /// Shard, balance shard and summary reads each take a request object, unlike GetMessages or
        /// GetNotifications, which pass only the Session.
        /// </summary>
        void GetShards(Session session, GetShardsRequest request, Action<ServiceResponse> callback);
        void GetBalanceShards(Session session, GetBalanceShardsRequest request, Action<ServiceResponse> callback);
        void GetSummary(Session session, GetSummaryRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// GetRecord fetches one item by string id, while GetRecords and GetRecordsByCategory below
        /// narrow the list through request objects instead.
        /// </summary>
        void GetRecord(Session session, string recordId, Action<ServiceResponse> callback);
        void GetRecords(Session session, GetRecordsRequest request, Action<ServiceResponse> callback);
        void GetRecordsByCategory(Session session, GetRecordsByCategoryRequest request, Action<ServiceResponse> callback);
        void SearchHelpTopics(Session session, SearchHelpTopicsRequest request, Action<ServiceResponse> callback);
        void SearchRecords(Session session, SearchRecordsRequest request, Action<ServiceResponse> callback);
        void GetSuggestedRecords(Session session, GetSuggestedRecordsRequest request, Action<ServiceResponse> callback);
        void GetSuggestedSyncBillers(Session session, GetSuggestedSyncBillersRequest request, Action<ServiceResponse> callback);
        void GetBillers(Session session, Action<ServiceResponse> callback);
        void GetServices(Session session, Action<ServiceResponse> callback);
        void GetSettings(Session session, Action<ServiceResponse> callback);
        void GetSupportTree(Session session, Action<ServiceResponse> callback);
        void GetBillerIssue(Session session, GetBillerIssueRequest request, Action<ServiceResponse> callback);
        void GetBillerIssues(Session session, Action<ServiceResponse> callback);
        void GetCurrentBillerIssue(Session session, GetCurrentBillerIssueRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Subscribe and Unsubscribe share the UpdateBillerIssueSubscriptionRequest type, so the
        /// request type alone does not tell the two apart; the method chosen does.
        /// </summary>
        void SubscribeBillerIssue(Session session, UpdateBillerIssueSubscriptionRequest request, Action<ServiceResponse> callback);
        void UnsubscribeBillerIssue(Session session, UpdateBillerIssueSubscriptionRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes its inputs as separate strings and a bool rather than a request object; channelUri
        /// is also the single input of UpdateDeviceChannel further down.
        /// </summary>
        void GetToken(Session session, string channelUri, string advertisingId, bool isSystem, Action<ServiceResponse> callback);
        void LinkAccounts(Session session, LinkAccountsRequest request, Action<ServiceResponse> callback);
        void UnlinkAccounts(Session session, UnlinkAccountsRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Read-state updates come as one method per item kind, each with its own request type;
        /// MarkNotificationsAsSeen and MarkNotificationAsReceived are separate calls from
        /// MarkNotificationsAsRead.
        /// </summary>
        void MarkAccountAsRead(Session session, MarkAccountAsReadRequest request, Action<ServiceResponse> callback);
        void MarkHelpTopicAsRead(Session session, MarkHelpTopicAsReadRequest request, Action<ServiceResponse> callback);
        void MarkArticleAsRead(Session session, MarkArticleAsReadRequest request, Action<ServiceResponse> callback);
        void MarkArticleAsShared(Session session, MarkArticleAsSharedRequest request, Action<ServiceResponse> callback);
        void MarkBalanceAsPrimary(Session session, MarkBalanceAsPrimaryRequest request, Action<ServiceResponse> callback);
        void MarkBillAsRead(Session session, MarkBillAsReadRequest request, Action<ServiceResponse> callback);
        void MarkMessagesAsRead(Session session, MarkMessagesAsReadRequest request, Action<ServiceResponse> callback);
        void MarkNotificationsAsRead(Session session, MarkNotificationsAsReadRequest request, Action<ServiceResponse> callback);
        void MarkNotificationsAsSeen(Session session, MarkNotificationsAsSeenRequest request, Action<ServiceResponse> callback);
        void MarkNotificationAsReceived(Session session, MarkNotificationAsReceivedRequest request, Action<ServiceResponse> callback);
        void MarkReminderAsRead(Session session, MarkReminderAsReadRequest request, Action<ServiceResponse> callback);
        void MarkSuggestionAsRead(Session session, MarkSuggestionAsReadRequest request, Action<ServiceResponse> callback);
        void MarkServiceAsRead(Session session, MarkServiceAsReadRequest request, Action<ServiceResponse> callback);
        void MarkSubServiceAsRead(Session session, MarkSubServiceAsReadRequest request, Action<ServiceResponse> callback);
        void MarkBillerIssueAsRead(Session session, MarkBillerIssueAsReadRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Payment goes through a single call with a PayBillRequest, and its outcome reaches the
        /// caller only through the ServiceResponse.
        /// </summary>
        void PayBill(Session session, PayBillRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Removal targets differ by kind: an Account or Notification object, or a plain device id
        /// string for RemoveDevice.
        /// </summary>
        void RemoveAccount(Session session, Account account, Action<ServiceResponse> callback);
        void RemoveDevice(Session session, string deviceId, Action<ServiceResponse> callback);
        void RemoveNotification(Session session, Notification notification, Action<ServiceResponse> callback);
        void RemoveReminder(Session session, Biller biller, Action<ServiceResponse> callback);
        void RemoveService(Session session, Biller biller, Action<ServiceResponse> callback);
        /// <summary>
        /// ResendCode pairs with VerifyCode at the end of this interface, and both take a Session
        /// and their own request types.
        /// </summary>
        void ResendCode(Session session, ResendCodeRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Password reset and resending its code take no Session, only their request objects.
        /// </summary>
        void ResetPassword(ResetPasswordRequest request, Action<ServiceResponse> callback);
        void ResendPasswordResetCode(ResendPasswordResetCodeRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Both Adwords calls take every value as a string, amount and lat included, need no
        /// Session, and use a plain Action callback, so the caller gets no ServiceResponse or data
        /// back.
        /// </summary>
        void SendAdwordsInstall(string id, string label, string rdid, string bundleId, string lat, Action callback);
        void SendAdwordsPayBill(string id, string label, string rdid, string bundleId, string idType, string lat, string appVersion, string amount, Action callback);
        void SendDownloadLink(Session session, SendDownloadLinkRequest request, Action<ServiceResponse> callback);
        void SendUserTip(Session session, SendUserTipRequest request, Action<ServiceResponse> callback);
        void DismissTipShard(Session session, Action<ServiceResponse> callback);
        void SyncService(Session session, SyncServiceRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes both the Account object and a request, as UpdatePayday does, while the narrower
        /// address and visibility updates below take only requests.
        /// </summary>
        void UpdateAccount(Session session, Account account, UpdateAccountRequest request, Action<ServiceResponse> callback);
        void UpdateAccountAddress(Session session, UpdateAccountAddressRequest request, Action<ServiceResponse> callback);
        void UpdateAccountVisibility(Session session, UpdateAccountVisibilityRequest request, Action<ServiceResponse> callback);
        void UpdateBill(Session session, UpdateBillRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Takes the device id as a separate string next to its request.
        /// </summary>
        void UpdateDevice(Session session, string id, UpdateDeviceRequest request, Action<ServiceResponse> callback);
        void UpdateDeviceChannel(Session session, string channelUri, Action<ServiceResponse> callback);
        /// <summary>
        /// Username changes span update, confirm, clear and resend-code calls, each with its own
        /// request type and each needing a Session.
        /// </summary>
        void UpdateUsername(Session session, UpdateUsernameRequest request, Action<ServiceResponse> callback);
        void ConfirmUsername(Session session, ConfirmUsernameRequest request, Action<ServiceResponse> callback);
        void ClearUsername(Session session, ClearUsernameRequest request, Action<ServiceResponse> callback);
        void ResendUsernameResetCode(Session session, ResendUsernameResetCodeRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// UpdatePassword and UpdatePasswordAuthenticated take the same request type, and only the
        /// second takes a Session, so the choice of method, not the request, decides whether a
        /// Session is passed.
        /// </summary>
        void UpdatePassword(UpdatePasswordRequest request, Action<ServiceResponse> callback);
        void UpdatePasswordAuthenticated(Session session, UpdatePasswordRequest request, Action<ServiceResponse> callback);
        void UpdateReminder(Session session, Biller biller, UpdateReminderRequest request, Action<ServiceResponse> callback);
        void UpdateService(Session session, Biller biller, UpdateServiceRequest request, Action<ServiceResponse> callback);
        void UpdateSuggestions(Session session, UpdateSuggestionsRequest request, Action<ServiceResponse> callback);
        void UpdateSupportCaseRating(Session session,SupportCaseRatingRequest request, Action<ServiceResponse> callback);
        void UpdateSettings(Session session, UpdateSettingsRequest request, Action<ServiceResponse> callback);
        void UpdateProfile(Session session, UpdateProfileRequest request, Action<ServiceResponse> callback);
        void UpdateSubServiceNickname(Session session, UpdateSubServiceNicknameRequest request, Action<ServiceResponse> callback);
        void UpdateSubServiceVisibility(Session session, UpdateSubServiceVisibilityRequest request, Action<ServiceResponse> callback);
        void UpdateSubServiceAdvancedSettings(Session session, UpdateSubServiceAdvancedSettingsRequest request, Action<ServiceResponse> callback);
        /// <summary>
        /// Auto-pay has separate calls for updating settings, cancelling, and recording that the
        /// upsell was seen, each with its own request type.
        /// </summary>
        void UpdateAutoPaySettings(Session session, UpdateAutoPaySettingsRequest request, Action<ServiceResponse> callback);
        void CancelAutoPay(Session session, CancelAutoPayRequest request, Action<ServiceResponse> callback);
        void UpdateAutoPayUpsellSeen(Session session, UpdateAutoPayUpsellSeenRequest request, Action<ServiceResponse> callback);
        void VerifyCode(Session session, VerifyCodeRequest request, Action<ServiceResponse> callback);
    }
}
