/*
 * Maps each backend operation to one HTTP call and returns the outcome through a callback. A
 * public method picks a path and builds headers with GetHeaders, which adds a bearer token only
 * when a session is given. It then hands off to a private helper: Get, GetData, Delete, or one of
 * the Post overloads. Each helper records a start time, logs a start line and sends through the
 * single HttpClient built in the constructor. Its completion lambda turns the reply into a
 * ServiceResponse through GetServiceResponse and MapToResponse, logs a completion line with
 * duration and error code, and calls the caller's callback. The image and ad-ping methods call the
 * HttpClient directly and sort replies by Content-Type with IsJpg and IsPng; the instance holds
 * only its three readonly fields between calls.
 */
namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Http;
    using Logging;
    using Models;
    using Models.Requests;

    /// <summary>
    /// Thin client for the backend: each public call maps to one endpoint and reports through its
    /// callback, which runs from the HTTP layer's completion handler rather than on the calling
    /// thread's schedule.
    /// </summary>
    internal sealed class DorladexService : IDorladexService
    {
        /// <summary>
        /// Written to on every request, once when the shared helpers start a request and again on
        /// completion, plus once more when an exception is present; the constructor also hands it
        /// to the HttpClient.
        /// </summary>
        private readonly DorladexLogger logger;
        /// <summary>
        /// Read only in the constructor, where it is passed to the HttpClient; no method in this
        /// class reads it afterwards.
        /// </summary>
        private readonly DorladexConfiguration configuration;
        /// <summary>
        /// One client serves every request for the life of this service, so all endpoints, image
        /// fetches and ad pings share the same HttpClient instance.
        /// </summary>
        private readonly HttpClient httpClient;

        /// <summary>
        /// Both fields are assigned before the HttpClient is built, because the client is
        /// constructed from this.configuration and this.logger. Neither argument is checked for
        /// null here.
        /// </summary>
        public DorladexService(DorladexLogger logger, DorladexConfiguration configuration)
        {
            this.logger = logger;
            this.configuration = configuration;
            httpClient = new HttpClient(this.configuration, this.logger);
        }

        /// <summary>
        /// Each call constructs a separate service, and with it a separate HttpClient; callers that
        /// want one shared client must keep the returned instance.
        /// </summary>
        public static IDorladexService Create(DorladexLogger logger, DorladexConfiguration configuration)
        {
            return new DorladexService(logger, configuration);
        }

        /// <summary>
        /// Called without a session, so GetHeaders adds at most a User-Agent and no Authorization
        /// header. The generic Post passes the request object to the HTTP layer as the JSON body.
        /// </summary>
        public void AddUser(AddUserRequest request, Action<ServiceResponse> callback)
        {
            Post("/users/create", GetHeaders(), request, callback);
        }

        /// <summary>
        /// Only the session's access token is read, through GetHeaders. If the session is null, the
        /// request goes out with no Authorization header instead of failing here.
        /// </summary>
        public void RemoveUser(Session session, RemoveUserRequest request, Action<ServiceResponse> callback)
        {
            Post("/users/remove", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// Same shape as RemoveUser: the session only supplies the bearer token, and the request
        /// object is the body.
        /// </summary>
        public void RegisterUser(Session session, RegisterUserRequest request, Action<ServiceResponse> callback)
        {
            Post("/users/register", GetHeaders(session), request, callback);
        }

        public void UpdateUsername(Session session, UpdateUsernameRequest request, Action<ServiceResponse> callback)
        {
            // The username operations each use their own route under /username, so update,
            // confirm, clear and resend are told apart by path alone, not by a field in the body.
            Post("/username/update", GetHeaders(session), request, callback);
        }

        public void ConfirmUsername(Session session, ConfirmUsernameRequest request, Action<ServiceResponse> callback)
        {
            Post("/username/confirm", GetHeaders(session), request, callback);
        }

        public void ClearUsername(Session session, ClearUsernameRequest request, Action<ServiceResponse> callback)
        {
            Post("/username/clear", GetHeaders(session), request, callback);
        }

        public void ResendUsernameResetCode(Session session, ResendUsernameResetCodeRequest request, Action<ServiceResponse> callback)
        {
            Post("/username/resend", GetHeaders(session), request, callback);
        }

        public void AddMessage(Session session, AddMessageRequest request, Action<ServiceResponse> callback)
        {
            // AddMessage and AddMessageAndAnswers differ only in route and request type; the
            // answers travel inside the request body, not as separate calls.
            Post("/messages/create", GetHeaders(session), request, callback);
        }

        public void AddMessageAndAnswers(Session session, AddMessageAndAnswersRequest request, Action<ServiceResponse> callback)
        {
            Post("/messages/create-with-answers", GetHeaders(session), request, callback);
        }

        public void AddSupportCase(Session session, AddSupportCaseRequest request, Action<ServiceResponse> callback)
        {
            Post("/cases/create", GetHeaders(session), request, callback);
        }

        public void AddSupportCaseWithScreenshot(Session session, AddSupportCaseWithScreenshotRequest request, Action<ServiceResponse> callback)
        {
            // The screenshot is part of the request object, so it is serialized into the same JSON
            // body as the rest of the case; no separate upload call is made.
            Post("/cases/create-with-screenshot", GetHeaders(session), request, callback);
        }

        public void AddSupportCaseMessage(Session session, AddSupportCaseMessageRequest request, Action<ServiceResponse> callback)
        {
            Post("/cases/add-message", GetHeaders(session), request, callback);
        }

        public void AddDevice(AddDeviceRequest request, Action<ServiceResponse> callback)
        {
            // Like AddUser, this is sent without a session, so the new device is registered with
            // no bearer token.
            Post("/devices/create", GetHeaders(), request, callback);
        }

        /// <summary>
        /// Ids are inserted into paths unescaped, here and in the other id-based routes; a null id
        /// gives a path ending in '/'.
        /// </summary>
        public void RemoveDevice(Session session, string deviceId, Action<ServiceResponse> callback)
        {
            // For deviceId "d42" this gives "/devices/d42", the same path GetDevice and
            // UpdateDevice use; only the HTTP method (DELETE here) tells the server which
            // operation is meant.
            var path = string.Format("/devices/{0}", deviceId);
            // Delete sends no body, so everything the server needs must be in the path and the
            // bearer token.
            Delete(path, GetHeaders(session), callback);
        }

        /// <summary>
        /// Sent without an Authorization header: the device proves itself with the user id, device
        /// id and device key in the body instead of an access token.
        /// </summary>
        public void GetToken(Session session, string channelUri, string advertisingId, bool isSystem, Action<ServiceResponse> callback)
        {
            // The session is dereferenced directly, so a null session throws before anything is
            // sent. Device and app fields are read from DeviceInfo and AppInfo at call time.
            // NeedsSecurityCodeKey is true when the session has no security code key: null or ""
            // gives true, while "k1" gives false.
            var request = new GetTokenRequest
            {
                UserId = session.UserId,
                DeviceId = session.DeviceId,
                DeviceKey = session.DeviceKey,
                DeviceType = DeviceInfo.Type,
                DeviceName = DeviceInfo.Name,
                DeviceUniqueId = DeviceInfo.UniqueId,
                Language = DeviceInfo.Language,
                AppVersion = AppInfo.Version,
                Development = AppInfo.IsDevelopment,
                TimeZone = DeviceInfo.TimeZone,
                NeedsSecurityCodeKey = string.IsNullOrEmpty(session.DeviceSecurityCodeKey),
                IsSystem = isSystem,
                ChannelUri = channelUri,
                AdvertisingId = advertisingId
            };

            // GetHeaders is called without the session even though one is available, so the access
            // token is not attached.
            Post("/devices/token", GetHeaders(), request, callback);
        }

        public void ResendCode(Session session, ResendCodeRequest request, Action<ServiceResponse> callback)
        {
            Post("/users/resend", GetHeaders(session), request, callback);
        }

        public void VerifyCode(Session session, VerifyCodeRequest request, Action<ServiceResponse> callback)
        {
            Post("/users/verify", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// AcceptTerms and AcceptAccountTerms go to different resources (/settings/terms and
        /// /accounts/terms); choosing the wrong method records acceptance in the other place.
        /// </summary>
        public void AcceptTerms(Session session, AcceptTermsRequest request, Action<ServiceResponse> callback)
        {
            Post("/settings/terms", GetHeaders(session), request, callback);
        }

        public void AcceptAccountTerms(Session session, AcceptAccountTermsRequest request, Action<ServiceResponse> callback)
        {
            Post("/accounts/terms", GetHeaders(session), request, callback);
        }

        public void AcceptExclusivePaymentOptionsTerms(Session session, AcceptExclusivePaymentOptionsTermsRequest request, Action<ServiceResponse> callback)
        {
            Post("/settings/exclusivepaymentoptionterms", GetHeaders(session), request, callback);
        }

        public void AcceptCouponPaymentTerms(Session session, AcceptCouponPaymentTermsRequest request, Action<ServiceResponse> callback)
        {
            Post("/settings/couponpaymentterms", GetHeaders(session), request, callback);
        }

        public void GetSettings(Session session, Action<ServiceResponse> callback)
        {
            // GetSettings and UpdateSettings share the path "/settings"; only GET versus POST
            // separates reading from writing.
            Get("/settings", GetHeaders(session), callback);
        }

        public void UpdateSettings(Session session, UpdateSettingsRequest request, Action<ServiceResponse> callback)
        {
            Post("/settings", GetHeaders(session), request, callback);
        }

        public void UpdateProfile(Session session, UpdateProfileRequest request, Action<ServiceResponse> callback)
        {
            Post("/settings/profile", GetHeaders(session), request, callback);
        }

        public void GetMessage(Session session, string messageId, Action<ServiceResponse> callback)
        {
            // For messageId "m7" the path is "/messages/m7"; the id is substituted by
            // string.Format with no other change.
            var path = string.Format("/messages/{0}", messageId);
            Get(path, GetHeaders(session), callback);
        }

        public void ClearMessages(Session session, ClearMessagesRequest request, Action<ServiceResponse> callback)
        {
            // Clearing is a POST to a fixed route with the selection in the body, unlike the
            // id-in-path DELETE used by RemoveDevice and RemoveNotification.
            Post("/messages/clear", GetHeaders(session), request, callback);
        }

        public void GetMessages(Session session, Action<ServiceResponse> callback)
        {
            Get("/messages", GetHeaders(session), callback);
        }

        public void MarkMessagesAsRead(Session session, MarkMessagesAsReadRequest request, Action<ServiceResponse> callback)
        {
            // MarkMessagesAsRead and MarkSupportCaseAsRead follow the same pattern: a POST to a
            // "/read" route with the target identified inside the request body.
            Post("/messages/read", GetHeaders(session), request, callback);
        }

        public void MarkSupportCaseAsRead(Session session, MarkSupportCaseAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/cases/read", GetHeaders(session), request, callback);
        }

        public void GetArticle(Session session, string articleId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/articles/{0}", articleId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetArticles(Session session, Action<ServiceResponse> callback)
        {
            Get("/articles", GetHeaders(session), callback);
        }

        public void GetHelp(Session session, Action<ServiceResponse> callback)
        {
            Get("/help", GetHeaders(session), callback);
        }

        public void GetHelpTopic(Session session, string topicId, Action<ServiceResponse> callback)
        {
            // For topicId "t1" the path is "/help/t1". GetHelp uses "/help" and GetHelpTopics uses
            // "/help/topics", so a topic id of "topics" would hit the list route instead.
            var path = string.Format("/help/{0}", topicId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetHelpTopics(Session session, Action<ServiceResponse> callback)
        {
            Get("/help/topics", GetHeaders(session), callback);
        }

        public void GetSupportCase(Session session, string caseId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/cases/{0}", caseId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetSupportCases(Session session, Action<ServiceResponse> callback)
        {
            Get("/cases", GetHeaders(session), callback);
        }

        public void LinkAccounts(Session session, LinkAccountsRequest request, Action<ServiceResponse> callback)
        {
            // Linking and unlinking are separate POST routes; both carry the pair of accounts in
            // their request body rather than in the path.
            Post("/accounts/link", GetHeaders(session), request, callback);
        }

        public void UnlinkAccounts(Session session, UnlinkAccountsRequest request, Action<ServiceResponse> callback)
        {
            Post("/accounts/unlink", GetHeaders(session), request, callback);
        }

        public void MarkAccountAsRead(Session session, MarkAccountAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/accounts/read", GetHeaders(session), request, callback);
        }

        public void MarkHelpTopicAsRead(Session session, MarkHelpTopicAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/help/read", GetHeaders(session), request, callback);
        }

        public void MarkArticleAsRead(Session session, MarkArticleAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/articles/read", GetHeaders(session), request, callback);
        }

        public void MarkArticleAsShared(Session session, MarkArticleAsSharedRequest request, Action<ServiceResponse> callback)
        {
            Post("/articles/shared", GetHeaders(session), request, callback);
        }

        public void MarkBalanceAsPrimary(Session session, MarkBalanceAsPrimaryRequest request, Action<ServiceResponse> callback)
        {
            // Marking a balance as primary is sent as a POST to a fixed route; which balance is
            // meant travels in the request body.
            Post("/balances/primary", GetHeaders(session), request, callback);
        }

        public void MarkBillAsRead(Session session, MarkBillAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/bills/read", GetHeaders(session), request, callback);
        }

        public void MarkNotificationsAsRead(Session session, MarkNotificationsAsReadRequest request, Action<ServiceResponse> callback)
        {
            // Read, seen and received are three distinct notification states, each set through its
            // own route.
            Post("/notifications/read", GetHeaders(session), request, callback);
        }

        public void MarkNotificationsAsSeen(Session session, MarkNotificationsAsSeenRequest request, Action<ServiceResponse> callback)
        {
            Post("/notifications/seen", GetHeaders(session), request, callback);
        }

        public void MarkNotificationAsReceived(Session session, MarkNotificationAsReceivedRequest request, Action<ServiceResponse> callback)
        {
            Post("/notifications/received", GetHeaders(session), request, callback);
        }

        public void MarkReminderAsRead(Session session, MarkReminderAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/reminders/read", GetHeaders(session), request, callback);
        }

        public void MarkSuggestionAsRead(Session session, MarkSuggestionAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/read", GetHeaders(session), request, callback);
        }

        public void MarkServiceAsRead(Session session, MarkServiceAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/services/read", GetHeaders(session), request, callback);
        }

        public void MarkSubServiceAsRead(Session session, MarkSubServiceAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/subservices/read", GetHeaders(session), request, callback);
        }

        public void EnrollSubscription(Session session, EnrollSubscriptionRequest request, Action<ServiceResponse> callback)
        {
            // Enroll, cancel and account update for subscriptions are three separate POSTs under
            // /subscriptions, each with its own request type.
            Post("/subscriptions/enroll", GetHeaders(session), request, callback);
        }

        public void CancelSubscription(Session session, CancelSubscriptionRequest request, Action<ServiceResponse> callback)
        {
            Post("/subscriptions/cancel", GetHeaders(session), request, callback);
        }

        public void UpdateSubscriptionAccount(Session session, UpdateSubscriptionAccountRequest request, Action<ServiceResponse> callback)
        {
            Post("/subscriptions/update", GetHeaders(session), request, callback);
        }

        public void GetNotification(Session session, string notificationId, Action<ServiceResponse> callback)
        {
            // GetNotification takes a bare id string, while RemoveNotification takes a
            // Notification object; both end up at "/notifications/{id}".
            var path = string.Format("/notifications/{0}", notificationId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetNotifications(Session session, Action<ServiceResponse> callback)
        {
            Get("/notifications", GetHeaders(session), callback);
        }

        /// <summary>
        /// The notification's Id is used in the path; the notification must not be null.
        /// </summary>
        public void RemoveNotification(Session session, Notification notification, Action<ServiceResponse> callback)
        {
            // For a notification whose Id is "n5" this builds "/notifications/n5"; a null
            // notification throws NullReferenceException here, before any request or log line.
            var path = string.Format("/notifications/{0}", notification.Id);
            Delete(path, GetHeaders(session), callback);
        }
        public void GetDevices(Session session, Action<ServiceResponse> callback)
        {
            Get("/devices", GetHeaders(session), callback);
        }

        public void GetDevice(Session session, string deviceId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/devices/{0}", deviceId);
            // Same path as RemoveDevice and UpdateDevice; GET here only reads the device.
            Get(path, GetHeaders(session), callback);
        }

        public void GetStatementLink(Session session, DocumentLinkRequest request, Action<ServiceResponse> callback)
        {
            // A POST that returns a ServiceResponse, unlike GetStatement, which returns raw bytes
            // from a caller-supplied address.
            Post("/documents/link", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// The session is accepted but not used: the statement address is fetched without
        /// authorization, so it has to be usable as-is.
        /// </summary>
        public void GetStatement(Session session, string address, Action<byte[]> callback)
        {
            // The address string is passed to the HTTP layer unchanged as the URL, and only a
            // User-Agent may be added. The callback receives bytes, not a ServiceResponse.
            GetData(address, GetHeaders(), callback);
        }

        /// <summary>
        /// Has no request body, so it uses the body-less POST overload.
        /// </summary>
        public void EnrollInStatements(Session session, Action<ServiceResponse> callback)
        {
            // The body-less overload chain passes a null timeout, so this call uses the same
            // default timeout as the other posts.
            Post("/documents/enroll", GetHeaders(session), callback);
        }

        public void GetLocation(GetLocationRequest request, Action<ServiceResponse> callback)
        {
            // GetLocation sends no session, so it can be called before any user or device exists.
            Post("/location", GetHeaders(), request, callback);
        }

        /// <summary>
        /// A PNG reply is wrapped as an updated logo stamped with the current UTC time; any other
        /// content type, including a JSON error body, goes through the normal error mapping so
        /// callers still see the server's error.
        /// </summary>
        public void GetLogo(Session session, string logoId, Action<ServiceResponse> callback)
        {
            // For logoId "L1" the url is "/records/logo/L1". It is relative, like the other
            // endpoint paths, unlike the absolute URLs used for marketing images and ad pings.
            var url = string.Format("/records/logo/{0}", logoId);
            // Captured before the request is handed off, so the duration logged in the callback
            // covers the full round trip.
            var start = DateTime.UtcNow;

            httpClient.Get(url, GetHeaders(session), null, (httpResponse, ex) =>
            {
                ServiceResponse response;
                // Type is judged by the Content-Type header only; the body bytes are not
                // inspected.
                if (IsPng(httpResponse))
                {
                    // Updated is taken when the reply is handled, not from start, so it marks when
                    // the bytes arrived.
                    var logo = new Logo
                    {
                        Id = logoId,
                        Data = httpResponse.EntityBody,
                        Updated = DateTime.UtcNow
                    };

                    // Only LogosUpdated is filled; Error stays unset, so Log records this reply as
                    // Success.
                    response = new ServiceResponse
                    {
                        LogosUpdated = new[] { logo }
                    };
                }
                else
                {
                    // A null httpResponse makes IsPng false, so transport failures also land here
                    // and get an error from MapToResponse when no parsed body exists.
                    response = GetServiceResponse(httpResponse, ex);
                }

                // Unlike the shared helpers, no "Request initiated" line is logged for image
                // requests, only the completion line.
                Log("GET", url, start, response, ex);

                // The callback is invoked without a null check, so callers must supply one.
                callback(response);
            });
        }

        /// <summary>
        /// Same flow as GetLogo, but the result is placed in LargeLogosUpdated so the caller can
        /// keep the two sizes apart.
        /// </summary>
        public void GetLargeLogo(Session session, string logoId, Action<ServiceResponse> callback)
        {
            // For logoId "L1" this gives "/records/large-logo/L1", a separate route from the small
            // logo.
            var url = string.Format("/records/large-logo/{0}", logoId);
            var start = DateTime.UtcNow;

            httpClient.Get(url, GetHeaders(session), null, (httpResponse, ex) =>
            {
                ServiceResponse response = null;
                // Uses the same Content-Type test as GetLogo, so a large logo must also be served
                // as PNG to be accepted.
                if (IsPng(httpResponse))
                {
                    var logo = new Logo
                    {
                        Id = logoId,
                        Data = httpResponse.EntityBody,
                        Updated = DateTime.UtcNow
                    };

                    // Only LargeLogosUpdated is filled, so code that reads LogosUpdated will not
                    // see this result.
                    response = new ServiceResponse
                    {
                        LargeLogosUpdated = new[] { logo }
                    };
                }
                else
                {
                    response = GetServiceResponse(httpResponse, ex);
                }

                Log("GET", url, start, response, ex);

                callback(response);
            });
        }

        /// <summary>
        /// Agent images are accepted only as JPEG; a PNG reply is treated like any non-image reply
        /// and mapped as an error.
        /// </summary>
        public void GetAgentImage(Session session, string agentId, Action<ServiceResponse> callback)
        {
            // For agentId "a3" the path is "/agents/image/a3"; the image is fetched with the
            // caller's bearer token.
            var path = string.Format("/agents/image/{0}", agentId);
            var start = DateTime.UtcNow;

            httpClient.Get(path, GetHeaders(session), null, (httpResponse, ex) =>
            {
                ServiceResponse response;
                if (IsJpg(httpResponse))
                {
                    var image = new AgentImage
                    {
                        Id = agentId,
                        Data = httpResponse.EntityBody,
                        Updated = DateTime.UtcNow
                    };

                    // The reply is wrapped in a one-element AgentImagesUpdated array, the same
                    // shape the logo methods use for their own fields.
                    response = new ServiceResponse
                    {
                        AgentImagesUpdated = new[] { image }
                    };
                }
                else
                {
                    response = GetServiceResponse(httpResponse, ex);
                }

                Log("GET", path, start, response, ex);

                callback(response);
            });
        }

        /// <summary>
        /// Fetches from an absolute URL with no headers at all, so no User-Agent or authorization
        /// is sent. The callback receives null for anything that is not JPEG or PNG, with no error
        /// detail.
        /// </summary>
        public void GetMarketingImage(string imageUrl, Action<MarketingImage> callback)
        {
            // No "Request initiated" line is logged for this call, so start serves only the
            // completion line's duration.
            var start = DateTime.UtcNow;

            httpClient.Get(imageUrl, new Dictionary<string, string>(), null, (httpResponse, ex) =>
            {
                MarketingImage image = null;
                // Either image type is accepted, unlike the agent and logo methods, which each
                // accept one. A JPEG reply passes the first test; a PNG reply fails it and passes
                // the second.
                if (IsJpg(httpResponse) || IsPng(httpResponse))
                {
                    // Url records the requested address alongside the bytes, so the receiver can
                    // tell which request the image belongs to.
                    image = new MarketingImage
                    {
                        Data = httpResponse.EntityBody,
                        Url = imageUrl
                    };
                }

                // Passes a null response, so the completion line always shows Success; only the
                // exception entry reveals a failure.
                Log("GET", imageUrl, start, null, ex);

                // The callback gets null both for a non-image reply and for a transport failure,
                // so it cannot tell the two apart.
                callback(image);
            });
        }

        public void GetBillers(Session session, Action<ServiceResponse> callback)
        {
            // GetBillers reads "/billers", separate from "/services"; the two lists come from
            // different routes.
            Get("/billers", GetHeaders(session), callback);
        }

        public void GetServices(Session session, Action<ServiceResponse> callback)
        {
            Get("/services", GetHeaders(session), callback);
        }

        public void GetService(Session session, string serviceId, Action<ServiceResponse> callback)
        {
            // For serviceId "s9" the path is "/services/s9", which RemoveService and UpdateService
            // also use with DELETE and POST.
            var path = string.Format("/services/{0}", serviceId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetSuggestion(Session session, string suggestionId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/suggestions/{0}", suggestionId);
            Get(path, GetHeaders(session), callback);
        }

        /// <summary>
        /// The path is built from biller.Id, and the same id keys the reminders and suggestions
        /// routes below.
        /// </summary>
        public void RemoveService(Session session, Biller biller, Action<ServiceResponse> callback)
        {
            // For a biller whose Id is "b2" this gives "/services/b2"; a null biller throws before
            // any request is made.
            var path = string.Format("/services/{0}", biller.Id);
            Delete(path, GetHeaders(session), callback);
        }

        public void SendDownloadLink(Session session, SendDownloadLinkRequest request, Action<ServiceResponse> callback)
        {
            Post("/app/download", GetHeaders(session), request, callback);
        }

        public void SyncService(Session session, SyncServiceRequest request, Action<ServiceResponse> callback)
        {
            // Syncing is a POST to a fixed route with the target in the body, not an id in the
            // path.
            Post("/services/sync", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// The reminder is addressed by the biller's id, not by a separate reminder id.
        /// </summary>
        public void UpdateReminder(Session session, Biller biller, UpdateReminderRequest request, Action<ServiceResponse> callback)
        {
            // For biller Id "b2" this posts to "/reminders/b2", the same path GetReminder reads
            // and RemoveReminder deletes.
            var path = string.Format("/reminders/{0}", biller.Id);
            Post(path, GetHeaders(session), request, callback);
        }

        public void UpdateAccount(Session session, Account account, UpdateAccountRequest request, Action<ServiceResponse> callback)
        {
            // For account Id "acc1" the path is "/accounts/acc1", shared with GetAccount (GET) and
            // RemoveAccount (DELETE).
            var path = string.Format("/accounts/{0}", account.Id);
            Post(path, GetHeaders(session), request, callback);
        }

        public void UpdateAccountAddress(Session session, UpdateAccountAddressRequest request, Action<ServiceResponse> callback)
        {
            // Address and visibility updates use fixed routes, so the account they apply to must
            // be identified inside the request body, unlike UpdateAccount.
            Post("/accounts/address", GetHeaders(session), request, callback);
        }

        public void UpdateAccountVisibility(Session session, UpdateAccountVisibilityRequest request, Action<ServiceResponse> callback)
        {
            Post("/accounts/visibility", GetHeaders(session), request, callback);
        }

        public void UpdateSubServiceNickname(Session session, UpdateSubServiceNicknameRequest request, Action<ServiceResponse> callback)
        {
            // The three sub-service updates (nickname, visibility, settings) are separate routes,
            // each with its own request type.
            Post("/subservices/nickname", GetHeaders(session), request, callback);
        }

        public void UpdateSubServiceVisibility(Session session, UpdateSubServiceVisibilityRequest request, Action<ServiceResponse> callback)
        {
            Post("/subservices/visibility", GetHeaders(session), request, callback);
        }

        public void UpdateSubServiceAdvancedSettings(Session session, UpdateSubServiceAdvancedSettingsRequest request, Action<ServiceResponse> callback)
        {
            Post("/subservices/settings", GetHeaders(session), request, callback);
        }

        public void UpdateService(Session session, Biller biller, UpdateServiceRequest request, Action<ServiceResponse> callback)
        {
            // Posts to "/services/{biller.Id}", the same path RemoveService deletes; only the HTTP
            // method differs.
            var path = string.Format("/services/{0}", biller.Id);
            Post(path, GetHeaders(session), request, callback);
        }

        public void UpdateSuggestions(Session session, UpdateSuggestionsRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/update", GetHeaders(session), request, callback);
        }

        public void UpdateSupportCaseRating(Session session, SupportCaseRatingRequest request, Action<ServiceResponse> callback)
        {
            Post("/cases/rate", GetHeaders(session), request, callback);
        }

        public void AddReminder(Session session, AddReminderRequest request, Action<ServiceResponse> callback)
        {
            // Creation posts to "/reminders/create", while UpdateReminder posts to
            // "/reminders/{biller.Id}" on the same route prefix.
            Post("/reminders/create", GetHeaders(session), request, callback);
        }

        public void AddSuggestion(Session session, AddSuggestionRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/create", GetHeaders(session), request, callback);
        }

        public void ClearSuggestions(Session session, ClearSuggestionsRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/clear", GetHeaders(session), request, callback);
        }

        public void AddUserSuggestion(Session session, AddUserSuggestionRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/user", GetHeaders(session), request, callback);
        }

        public void ConfirmSuggestion(Session session, ConfirmSuggestionRequest request, Action<ServiceResponse> callback)
        {
            // Confirm, unconfirm, dismiss and forward are separate POST routes under /suggestions,
            // each with its own request type.
            Post("/suggestions/confirm", GetHeaders(session), request, callback);
        }

        public void UnconfirmSuggestion(Session session, UnconfirmSuggestionRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/unconfirm", GetHeaders(session), request, callback);
        }

        public void DismissSuggestion(Session session, DismissSuggestionRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/dismiss", GetHeaders(session), request, callback);
        }

        public void ForwardSuggestion(Session session, ForwardSuggestionRequest request, Action<ServiceResponse> callback)
        {
            Post("/suggestions/forward", GetHeaders(session), request, callback);
        }

        public void GetSuggestedSyncBillers(Session session, GetSuggestedSyncBillersRequest request, Action<ServiceResponse> callback)
        {
            // A read-style query sent as POST, so its parameters travel in the JSON body instead
            // of the query string.
            Post("/suggestions/syncbillers", GetHeaders(session), request, callback);
        }

        public void AddService(Session session, AddServiceRequest request, Action<ServiceResponse> callback)
        {
            Post("/services/create", GetHeaders(session), request, callback);
        }

        public void GetAccounts(Session session, Action<ServiceResponse> callback)
        {
            Get("/accounts", GetHeaders(session), callback);
        }

        public void ArchivePayday(Session session, ArchivePaydayRequest request, Action<ServiceResponse> callback)
        {
            // Archiving paydays, reminders and services uses separate /archive routes, each taking
            // its target in the body.
            Post("/paydays/archive", GetHeaders(session), request, callback);
        }

        public void ArchiveReminder(Session session, ArchiveReminderRequest request, Action<ServiceResponse> callback)
        {
            Post("/reminders/archive", GetHeaders(session), request, callback);
        }

        public void ArchiveService(Session session, ArchiveServiceRequest request, Action<ServiceResponse> callback)
        {
            Post("/services/archive", GetHeaders(session), request, callback);
        }

        public void AddAccount(Session session, AddAccountRequest request, Action<ServiceResponse> callback)
        {
            Post("/accounts/create", GetHeaders(session), request, callback);
        }

        public void GetAccount(Session session, string accountId, Action<ServiceResponse> callback)
        {
            // For accountId "acc1" this reads "/accounts/acc1", the path UpdateAccount posts to.
            var path = string.Format("/accounts/{0}", accountId);
            Get(path, GetHeaders(session), callback);
        }

        public void RemoveAccount(Session session, Account account, Action<ServiceResponse> callback)
        {
            // Takes an Account object rather than an id string and uses only its Id; a null
            // account throws here.
            var path = string.Format("/accounts/{0}", account.Id);
            Delete(path, GetHeaders(session), callback);
        }

        /// <summary>
        /// The parameter is a service id, used as the reminder key in the path.
        /// </summary>
        public void GetReminder(Session session, string serviceId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/reminders/{0}", serviceId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetReminders(Session session, Action<ServiceResponse> callback)
        {
            Get("/reminders", GetHeaders(session), callback);
        }

        public void RemoveReminder(Session session, Biller biller, Action<ServiceResponse> callback)
        {
            // Removing a reminder deletes "/reminders/{biller.Id}", the same key UpdateReminder
            // and GetReminder use.
            var path = string.Format("/reminders/{0}", biller.Id);
            Delete(path, GetHeaders(session), callback);
        }

        public void RemoveSuggestion(Session session, Biller biller, Action<ServiceResponse> callback)
        {
            // For biller Id "b2" this deletes "/suggestions/b2", which shares its prefix with
            // routes such as "/suggestions/create" and "/suggestions/clear".
            var path = string.Format("/suggestions/{0}", biller.Id);
            Delete(path, GetHeaders(session), callback);
        }

        public void UpdateDevice(Session session, string id, UpdateDeviceRequest request, Action<ServiceResponse> callback)
        {
            // Takes the device id as a string, whereas UpdatePayday and UpdateAccount take the
            // model object and read its Id.
            var path = string.Format("/devices/{0}", id);
            Post(path, GetHeaders(session), request, callback);
        }

        /// <summary>
        /// Like GetToken, this authenticates through the device credentials in the body and sends
        /// no bearer token.
        /// </summary>
        public void UpdateDeviceChannel(Session session, string channelUri, Action<ServiceResponse> callback)
        {
            // Reads the session directly, so a null session throws before sending; only the three
            // device credentials and the channel are sent, not the DeviceInfo fields that GetToken
            // adds.
            var request = new UpdateDeviceChannelRequest
            {
                UserId = session.UserId,
                DeviceId = session.DeviceId,
                DeviceKey = session.DeviceKey,
                ChannelUri = channelUri
            };
            // As in GetToken, the session is not passed to GetHeaders, so no bearer token is
            // added.
            Post("/devices/channel", GetHeaders(), request, callback);
        }

        /// <summary>
        /// Same endpoint as UpdatePasswordAuthenticated but with no bearer token; the server tells
        /// the two cases apart by the presence of the Authorization header.
        /// </summary>
        public void UpdatePassword(UpdatePasswordRequest request, Action<ServiceResponse> callback)
        {
            Post("/password", GetHeaders(), request, callback);
        }

        public void UpdatePasswordAuthenticated(Session session, UpdatePasswordRequest request, Action<ServiceResponse> callback)
        {
            // Identical to UpdatePassword except that GetHeaders receives the session, adding the
            // Authorization header; the route and request type are the same.
            Post("/password", GetHeaders(session), request, callback);
        }

        public void ResetPassword(ResetPasswordRequest request, Action<ServiceResponse> callback)
        {
            // Reset and resend-code are sent without a session, like UpdatePassword, so they work
            // before sign-in.
            Post("/password/reset", GetHeaders(), request, callback);
        }

        public void ResendPasswordResetCode(ResendPasswordResetCodeRequest request, Action<ServiceResponse> callback)
        {
            Post("/password/resend", GetHeaders(), request, callback);
        }

        public void GetRecord(Session session, string recordId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/records/{0}", recordId);
            // For recordId "r4" this reads "/records/r4". The logo routes live under
            // "/records/logo/" and "/records/large-logo/", so those ids must not be used here.
            Get(path, GetHeaders(session), callback);
        }

        public void GetRecords(Session session, GetRecordsRequest request, Action<ServiceResponse> callback)
        {
            // Batch, category, search and suggested lookups are all POSTs under /records, so their
            // criteria travel in the JSON body.
            Post("/records/batch", GetHeaders(session), request, callback);
        }

        public void GetRecordsByCategory(Session session, GetRecordsByCategoryRequest request, Action<ServiceResponse> callback)
        {
            Post("/records/category", GetHeaders(session), request, callback);
        }

        public void SearchHelpTopics(Session session, SearchHelpTopicsRequest request, Action<ServiceResponse> callback)
        {
            Post("/help/search", GetHeaders(session), request, callback);
        }

        public void SearchRecords(Session session, SearchRecordsRequest request, Action<ServiceResponse> callback)
        {
            Post("/records/search", GetHeaders(session), request, callback);
        }

        public void GetSuggestedRecords(Session session, GetSuggestedRecordsRequest request, Action<ServiceResponse> callback)
        {
            Post("/records/suggested", GetHeaders(session), request, callback);
        }

        public void GetSupportTree(Session session, Action<ServiceResponse> callback)
        {
            Get("/support/tree", GetHeaders(session), callback);
        }

        public void PayBill(Session session, PayBillRequest request, Action<ServiceResponse> callback)
        {
            // Payment goes through the shared generic Post with the default timeout; the reply
            // reaches the caller as a ServiceResponse like any other call.
            Post("/bills/pay", GetHeaders(session), request, callback);
        }

        public void DismissArticle(Session session, DismissArticleRequest request, Action<ServiceResponse> callback)
        {
            Post("/articles/dismiss", GetHeaders(session), request, callback);
        }

        public void DismissNotifications(Session session, DismissNotificationsRequest request, Action<ServiceResponse> callback)
        {
            Post("/notifications/dismiss", GetHeaders(session), request, callback);
        }

        public void DismissBill(Session session, DismissBillRequest request, Action<ServiceResponse> callback)
        {
            // DismissBill and UndismissBill are separate routes; the same request shape is not
            // reused between them.
            Post("/bills/dismiss", GetHeaders(session), request, callback);
        }

        public void UndismissBill(Session session, UndismissBillRequest request, Action<ServiceResponse> callback)
        {
            Post("/bills/undismiss", GetHeaders(session), request, callback);
        }

        public void ConfirmPaidPaymentPendingBill(Session session, ConfirmPaidPaymentPendingBillRequest request, Action<ServiceResponse> callback)
        {
            Post("/bills/confirmpaidpaymentpending", GetHeaders(session), request, callback);
        }

        public void UpdateBill(Session session, UpdateBillRequest request, Action<ServiceResponse> callback)
        {
            Post("/bills/update", GetHeaders(session), request, callback);
        }

        public void CancelBill(Session session, CancelBillRequest request, Action<ServiceResponse> callback)
        {
            Post("/bills/cancel", GetHeaders(session), request, callback);
        }

        public void AddPayday(Session session, AddPaydayRequest request, Action<ServiceResponse> callback)
        {
            Post("/paydays/create", GetHeaders(session), request, callback);
        }

        public void UpdatePayday(Session session, Payday payday, UpdatePaydayRequest request, Action<ServiceResponse> callback)
        {
            // For a payday whose Id is "p1" this posts to "/paydays/p1", the same path
            // RemovePayday deletes and GetPayday reads.
            var path = string.Format("/paydays/{0}", payday.Id);
            Post(path, GetHeaders(session), request, callback);
        }

        public void RemovePayday(Session session, Payday payday, Action<ServiceResponse> callback)
        {
            var path = string.Format("/paydays/{0}", payday.Id);
            // A null payday throws NullReferenceException before the request or the start log
            // line.
            Delete(path, GetHeaders(session), callback);
        }

        public void GetPayday(Session session, string paydayId, Action<ServiceResponse> callback)
        {
            var path = string.Format("/paydays/{0}", paydayId);
            Get(path, GetHeaders(session), callback);
        }

        public void GetPaydays(Session session, Action<ServiceResponse> callback)
        {
            Get("/paydays", GetHeaders(session), callback);
        }

        public void UpdatePaystub(Session session, UpdatePaystubRequest request, Action<ServiceResponse> callback)
        {
            Post("/paystubs/update", GetHeaders(session), request, callback);
        }

        public void MarkPaystubAsRead(Session session, MarkPaystubAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/paystubs/read", GetHeaders(session), request, callback);
        }

        public void SkipPaystub(Session session, SkipPaystubRequest request, Action<ServiceResponse> callback)
        {
            // Skip and unskip for paystubs are paired routes, each with its own request type.
            Post("/paystubs/skip", GetHeaders(session), request, callback);
        }

        public void UnskipPaystub(Session session, UnskipPaystubRequest request, Action<ServiceResponse> callback)
        {
            Post("/paystubs/unskip", GetHeaders(session), request, callback);
        }

        public void GetBillerIssues(Session session, Action<ServiceResponse> callback)
        {
            // The issue list is a GET, while a single issue is fetched by POST to
            // "/billerissues/issue" with the selection in the body.
            Get("/billerissues", GetHeaders(session), callback);
        }

        public void GetBillerIssue(Session session, GetBillerIssueRequest request, Action<ServiceResponse> callback)
        {
            Post("/billerissues/issue", GetHeaders(session), request, callback);
        }

        public void GetCurrentBillerIssue(Session session, GetCurrentBillerIssueRequest request, Action<ServiceResponse> callback)
        {
            Post("/billerissues/current", GetHeaders(session), request, callback);
        }

        public void SubscribeBillerIssue(Session session, UpdateBillerIssueSubscriptionRequest request, Action<ServiceResponse> callback)
        {
            // Subscribe and unsubscribe share UpdateBillerIssueSubscriptionRequest; only the route
            // tells the server which action is meant.
            Post("/billerissues/subscribe", GetHeaders(session), request, callback);
        }

        public void UnsubscribeBillerIssue(Session session, UpdateBillerIssueSubscriptionRequest request, Action<ServiceResponse> callback)
        {
            Post("/billerissues/unsubscribe", GetHeaders(session), request, callback);
        }

        public void MarkBillerIssueAsRead(Session session, MarkBillerIssueAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/billerissues/read", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// The home "month" endpoint returns the shards for this request.
        /// </summary>
        public void GetShards(Session session, GetShardsRequest request, Action<ServiceResponse> callback)
        {
            Post("/home/month", GetHeaders(session), request, callback);
        }

        public void GetBalanceShards(Session session, GetBalanceShardsRequest request, Action<ServiceResponse> callback)
        {
            // Balance shards come from "/home/balances", a sibling of the month route GetShards
            // uses.
            Post("/home/balances", GetHeaders(session), request, callback);
        }

        public void GetSummary(Session session, GetSummaryRequest request, Action<ServiceResponse> callback)
        {
            // The summary posts to "/home" itself, the parent of the shard routes.
            Post("/home", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// Crash upload uses a 6 second timeout rather than the HTTP layer's default, bounding how
        /// long the request can take.
        /// </summary>
        public void AddCrashes(Session session, AddCrashesRequest request, Action<ServiceResponse> callback)
        {
            // This is the only method that passes a non-null timeout, and it does so through the
            // five-argument generic Post overload.
            var timeout = TimeSpan.FromSeconds(6);
            Post("/diagnostics/crashes", GetHeaders(session), request, timeout, callback);
        }

        public void AddLogs(Session session, AddLogsRequest request, Action<ServiceResponse> callback)
        {
            // Logs upload through the four-argument Post, so, unlike crashes, they get the HTTP
            // layer's default timeout.
            Post("/diagnostics/logs", GetHeaders(session), request, callback);
        }

        public void SendTestNotification(Session session, Action<ServiceResponse> callback)
        {
            // An action triggered with a GET and no body; the server's reply is mapped like any
            // other GET.
            Get("/diagnostics/test-notifications", GetHeaders(session), callback);
        }

        public void AddFeedback(Session session, AddFeedbackRequest request, Action<ServiceResponse> callback)
        {
            Post("/feedback/create", GetHeaders(session), request, callback);
        }

        public void CheckVersion(CheckVersionRequest request, Action<ServiceResponse> callback)
        {
            // Sent without a session, so the version check can run before any sign-in.
            Post("/version", GetHeaders(), request, callback);
        }

        public void GetReceipts(Session session, Action<ServiceResponse> callback)
        {
            // Reads "/receipts/recent". A single receipt is read at "/receipts/{id}", so the id
            // "recent" would reach the list route.
            Get("/receipts/recent", GetHeaders(session), callback);
        }

        public void GetReceipt(Session session, string receiptId, Action<ServiceResponse> callback)
        {
            // For receiptId "rc1" this gives "/receipts/rc1".
            var path = string.Format("/receipts/{0}", receiptId);
            Get(path, GetHeaders(session), callback);
        }

        public void CancelReceipt(Session session, CancelReceiptRequest request, Action<ServiceResponse> callback)
        {
            Post("/receipts/cancel", GetHeaders(session), request, callback);
        }

        public void AddReceiptFollowUpResponse(Session session, AddReceiptFollowUpResponseRequest request, Action<ServiceResponse> callback)
        {
            Post("/receipts/add-followup-response", GetHeaders(session), request, callback);
        }

        public void MarkReceiptAsRead(Session session, MarkReceiptAsReadRequest request, Action<ServiceResponse> callback)
        {
            Post("/receipts/read", GetHeaders(session), request, callback);
        }

        public void GetPaymentOptions(Session session, GetPaymentOptionsRequest request, Action<ServiceResponse> callback)
        {
            // Payment options are queried by POST, so the bill in question is described in the
            // body.
            Post("/bills/paymentoptions", GetHeaders(session), request, callback);
        }

        public void GetCoupons(Session session, Action<ServiceResponse> callback)
        {
            Get("/coupons", GetHeaders(session), callback);
        }

        public void SendUserTip(Session session, SendUserTipRequest request, Action<ServiceResponse> callback)
        {
            Post("/usertips/send", GetHeaders(session), request, callback);
        }

        public void DismissTipShard(Session session, Action<ServiceResponse> callback)
        {
            // Dismissing the tip shard is done with a GET that carries no body.
            Get("/usertips/dismissshard", GetHeaders(session), callback);
        }

        public void UpdateAutoPaySettings(Session session, UpdateAutoPaySettingsRequest request, Action<ServiceResponse> callback)
        {
            Post("/autopay/update", GetHeaders(session), request, callback);
        }

        public void CancelAutoPay(Session session, CancelAutoPayRequest request, Action<ServiceResponse> callback)
        {
            // Auto-pay update, cancel and upsell-seen are separate POSTs under /autopay.
            Post("/autopay/cancel", GetHeaders(session), request, callback);
        }

        public void UpdateAutoPayUpsellSeen(Session session, UpdateAutoPayUpsellSeenRequest request, Action<ServiceResponse> callback)
        {
            Post("/autopay/upsell", GetHeaders(session), request, callback);
        }

        /// <summary>
        /// Conversion ping to Google Ad Services. The parameters are inserted into the query string
        /// unescaped, so callers must pass values that are already URL-safe. The reply is ignored,
        /// and the callback runs whether the request succeeded or failed.
        /// </summary>
        public void SendAdwordsInstall(string id, string label, string rdid, string bundleId, string lat, Action callback)
        {
            // idtype is fixed to idfa here, whereas the bill-payment ping takes it as a parameter.
            var url = string.Format(
                "https://www.googleadservices.com/pagead/conversion/{0}/?label={1}&rdid={2}&bundleid={3}&idtype=idfa&lat={4}",
                id,
                label,
                rdid,
                bundleId,
                lat
            );

            // No start line is logged for ad pings, so this value is used only to compute the
            // completion line's duration.
            var start = DateTime.UtcNow;

            // An empty header dictionary is passed, so not even the User-Agent that GetHeaders
            // would add is sent.
            httpClient.Get(url, new Dictionary<string, string>(), null, (httpResponse, ex) =>
            {
                // Passing null as the response means the completion line reads Code=Success even
                // when the reply was an error status.
                Log("GET", url, start, null, ex);

                // The callback is optional for these fire-and-forget pings, unlike the other
                // methods, which invoke it unconditionally.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Same fire-and-forget ping as SendAdwordsInstall, adding the id type, app version and
        /// payment amount as strings placed into the query unescaped.
        /// </summary>
        public void SendAdwordsPayBill(string id, string label, string rdid, string bundleId, string idType, string lat, string appVersion, string amount, Action callback)
        {
            // For example, id "1", label "x", rdid "r", bundleId "b", idType "t", lat "0",
            // appVersion "2.0" and amount "9.99" give
            // ".../conversion/1/?label=x&rdid=r&bundleid=b&idtype=t&lat=0&appversion=2.0&value=9.99".
            var url = string.Format(
                "https://www.googleadservices.com/pagead/conversion/{0}/?label={1}&rdid={2}&bundleid={3}&idtype={4}&lat={5}&appversion={6}&value={7}",
                id,
                label,
                rdid,
                bundleId,
                idType,
                lat,
                appVersion,
                amount
            );

            // Taken before sending so the completion log shows the full time to the reply.
            var start = DateTime.UtcNow;

            // As in SendAdwordsInstall, an empty header dictionary means no User-Agent or
            // Authorization header is sent.
            httpClient.Get(url, new Dictionary<string, string>(), null, (httpResponse, ex) =>
            {
                // The response body and status are not inspected, so failures show up in the log
                // only through ex.
                Log("GET", url, start, null, ex);

                // The callback takes no arguments, so the caller learns only that the ping
                // finished, not whether it succeeded.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Only the media type before any ';' parameters is compared, so "image/jpeg;
        /// charset=binary" still matches. A null response is false, but a response with a null
        /// ContentType would throw here.
        /// </summary>
        private static bool IsJpg(HttpResponse response)
        {
            // Only the first ';' segment is compared and it is not trimmed, so "image/JPEG"
            // matches, but "image/jpeg ;q" does not, because of the trailing space.
            return response != null && string.Equals("image/jpeg", response.ContentType.Split(';')[0], StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same rule as IsJpg for "image/png": parameters after ';' are ignored and the comparison
        /// ignores case.
        /// </summary>
        private static bool IsPng(HttpResponse response)
        {
            // For example, "image/png; name=a" yields "image/png" and matches, while "image/x-png"
            // does not.
            return response != null && string.Equals("image/png", response.ContentType.Split(';')[0], StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Without a session, no Authorization header is sent, which is how the unauthenticated
        /// calls (user and device creation, token, password reset, version check) are made. With a
        /// session, the access token is sent as a bearer token as-is, so a null token yields
        /// "Bearer " with nothing after it.
        /// </summary>
        private Dictionary<string, string> GetHeaders(Session session = null)
        {
            // A new dictionary is built on every call, so headers added for one request never leak
            // into another.
            var headers = new Dictionary<string, string>();

            // Read on every call, so a change to AppInfo.UserAgentName affects the next request
            // made.
            var userAgentName = AppInfo.UserAgentName;
            // User-Agent is added only when the app supplies a name, leaving the HTTP layer's
            // default otherwise.
            if (userAgentName != null)
            {
                // The dictionary is freshly created, so Add cannot hit a duplicate key here.
                headers.Add("User-Agent", userAgentName);
            }

            if (session != null)
            {
                // For an access token "t1" this sends "Authorization: Bearer t1". The token is
                // read at call time, so a token refreshed on the session is picked up by the next
                // request.
                headers.Add("Authorization", "Bearer " + session.AccessToken);
            }

            return headers;
        }

        /// <summary>
        /// Every request helper records the start time before sending, so the logged duration
        /// covers the whole round trip up to the callback.
        /// </summary>
        private void Get(string url, Dictionary<string, string> headers, Action<ServiceResponse> callback)
        {
            // The start time is taken before the start log line and the send, so both count toward
            // the logged duration.
            var start = DateTime.UtcNow;
            Log("GET", url);

            httpClient.Get(url, headers, null, (httpResponse, ex) =>
            {
                // Turns any outcome, including a null response with an exception, into a
                // ServiceResponse before it is logged.
                var serviceResponse = GetServiceResponse(httpResponse, ex);
                Log("GET", url, start, serviceResponse, ex);

                // The callback is called after logging, so the completion line is written even if
                // the callback throws.
                callback(serviceResponse);
            });
        }

        /// <summary>
        /// Returns the raw body bytes rather than a ServiceResponse; the callback gets null when
        /// there is no response, and an error body is passed through as bytes. The mapped
        /// ServiceResponse is used only for logging.
        /// </summary>
        private void GetData(string url, Dictionary<string, string> headers, Action<byte[]> callback)
        {
            var start = DateTime.UtcNow;
            Log("GET", url);

            httpClient.Get(url, headers, null, (httpResponse, ex) =>
            {
                // The mapped response feeds only the log's error code; the caller never sees it.
                var serviceResponse = GetServiceResponse(httpResponse, ex);
                Log("GET", url, start, serviceResponse, ex);

                // The null-conditional returns null when no response arrived; otherwise the body
                // bytes are returned whatever the status.
                callback(httpResponse?.EntityBody);
            });
        }

        /// <summary>
        /// Same flow as Get but through httpClient.Delete; nothing is sent as a body, so the target
        /// must be in the url.
        /// </summary>
        private void Delete(string url, Dictionary<string, string> headers, Action<ServiceResponse> callback)
        {
            var start = DateTime.UtcNow;
            Log("DELETE", url);

            // The completion lambda maps, logs and then calls back, in the same order as Get and
            // Post.
            httpClient.Delete(url, headers, null, (httpResponse, ex) =>
            {
                var serviceResponse = GetServiceResponse(httpResponse, ex);
                Log("DELETE", url, start, serviceResponse, ex);

                callback(serviceResponse);
            });
        }

        /// <summary>
        /// Posts with no timeout of its own, leaving the HTTP layer's default in effect.
        /// </summary>
        private void Post<TRequest>(string url, Dictionary<string, string> headers, TRequest request, Action<ServiceResponse> callback)
        {
            // Forwards a null timeout; TRequest is inferred from the request argument, so this
            // resolves to the five-argument generic overload.
            Post(url, headers, request, null, callback);
        }

        /// <summary>
        /// Declares the body as JSON and passes the typed request object to the HTTP layer, which
        /// builds the body from it.
        /// </summary>
        private void Post<TRequest>(string url, Dictionary<string, string> headers, TRequest request, TimeSpan? timeout, Action<ServiceResponse> callback)
        {
            var start = DateTime.UtcNow;
            Log("POST", url);

            httpClient.Post(url, headers, HttpContentType.Json, request, timeout, (httpResponse, ex) =>
            {
                var serviceResponse = GetServiceResponse(httpResponse, ex);
                // Logging happens before the callback, so every post leaves a completion line
                // before caller code runs.
                Log("POST", url, start, serviceResponse, ex);

                callback(serviceResponse);
            });
        }

        /// <summary>
        /// Posts with no body; the content type is still declared as JSON.
        /// </summary>
        private void Post(string url, Dictionary<string, string> headers, Action<ServiceResponse> callback)
        {
            // The null literal binds to TimeSpan? here, because TRequest cannot be inferred from a
            // bare null, so this reaches the body-less overload with the default timeout.
            Post(url, headers, null, callback);
        }

        private void Post(string url, Dictionary<string, string> headers, TimeSpan? timeout, Action<ServiceResponse> callback)
        {
            var start = DateTime.UtcNow;
            Log("POST", url);

            // A null body is passed where the generic overload passes the request object; the JSON
            // content type is declared all the same.
            httpClient.Post(url, headers, HttpContentType.Json, null, timeout, (httpResponse, ex) =>
            {
                var serviceResponse = GetServiceResponse(httpResponse, ex);
                Log("POST", url, start, serviceResponse, ex);

                callback(serviceResponse);
            });
        }

        /// <summary>
        /// Logs the start of a request; the matching completion entry comes from the overload that
        /// takes the start time.
        /// </summary>
        private void Log(string method, string path)
        {
            // The tag "DorladexService" is shared with the completion and exception entries, so
            // one request's lines can be grouped in the log.
            logger.LogInfo("DorladexService", "Request initiated. Method={0} Path={1}", method, path);
        }

        /// <summary>
        /// Logs one completion line per request with its duration formatted as minutes, seconds and
        /// milliseconds; for example, 1.25 seconds logs as "00:01.250". Durations over an hour
        /// wrap, since hours are not in the format.
        /// </summary>
        private void Log(string method, string path, DateTime start, ServiceResponse response, Exception ex)
        {
            // The backslashes escape ':' and '.', which TimeSpan custom format strings require;
            // without them ToString throws FormatException.
            var duration = (DateTime.UtcNow - start).ToString("mm\\:ss\\.fff");

            // A null response or a response without an error is logged as Code=Success with an
            // empty message, so image and ad calls that pass null always log Success and rely on
            // the exception entry below to show failure.
            var error = response != null ? response.Error : null;
            // A ServiceError is taken as the failure signal; HTTP status codes are not logged
            // directly.
            var code = error != null ? error.Code : "Success";
            // Success lines carry an empty Message, so every completion line has the same fields.
            var message = error != null ? error.Message : string.Empty;

            // One completion line is written per request, whether or not it failed.
            logger.LogInfo("DorladexService", "Request completed. Method={0} Path={1} Duration={2} Code={3} Message={4}", method, path, duration, code, message);

            // The exception is logged in addition to the completion line, so a failed request
            // produces two entries.
            if (ex != null)
            {
                // The exception goes through LogException with a fixed message; the method and
                // path appear only in the completion line above it.
                logger.LogException("DorladexService", ex, "Service request failed.");
            }
        }

        /// <summary>
        /// Prefers the body the HTTP layer already parsed into a ServiceResponse; only when there
        /// is none (no response, or no parsed body) is a synthetic error built, so callers always
        /// receive a non-null ServiceResponse from this method.
        /// </summary>
        private ServiceResponse GetServiceResponse(HttpResponse httpResponse, Exception ex)
        {
            // Stays null when no response arrived, which forces the fallback below.
            ServiceResponse response = null;

            if (httpResponse != null)
            {
                // A body the HTTP layer parsed wins even on a failing status, so server-supplied
                // error codes reach the caller unchanged.
                response = httpResponse.ServiceResponse;
            }

            if (response == null)
            {
                // Reached when no response arrived or nothing was parsed from the body;
                // MapToResponse then builds an error from the exception and status.
                response = MapToResponse(httpResponse, ex);
            }

            return response;
        }

        /// <summary>
        /// Builds an error-only response. The default is a server internal error, used whenever the
        /// exception is not an HttpException or carries a status not listed below, including when
        /// both arguments are null.
        /// </summary>
        private ServiceResponse MapToResponse(HttpResponse httpResponse, Exception ex)
        {
            // Starts as a server internal error, so any case the checks below do not match keeps
            // this value.
            ServiceError error = ServiceError.ServerInternalError();

            // The as-cast yields null for other exception types and for a null ex, which skips the
            // switch.
            var httpException = ex as HttpException;
            if (httpException != null)
            {
                // Only five statuses are mapped; any other HttpExceptionStatus falls through the
                // switch and keeps the internal-error default.
                switch (httpException.Status)
                {
                    case HttpExceptionStatus.NetworkUnavailable:
                        error = ServiceError.ClientNetworkUnavailable();
                        break;
                    case HttpExceptionStatus.RequestCanceled:
                        error = ServiceError.RequestCanceled();
                        break;
                    case HttpExceptionStatus.ResourceNotFound:
                        error = ServiceError.ResourceNotFound();
                        break;
                    case HttpExceptionStatus.SecureChannelFailure:
                        error = ServiceError.SecureChannelFailure();
                        break;
                    case HttpExceptionStatus.Timeout:
                        error = ServiceError.Timeout();
                        break;
                }
            }

            // Runs after the exception mapping on purpose: an HTTP 404 status overrides whatever
            // the exception produced, so a not-found reply is reported as ResourceNotFound even if
            // the exception status was, for example, a timeout.
            if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.NotFound)
            {
                // For example, a reply with status 404 and a Timeout exception ends up as
                // ResourceNotFound, because this check runs last.
                error = ServiceError.ResourceNotFound();
            }

            // The result carries only Error; no data fields are set, so callers check Error to
            // detect failure.
            return new ServiceResponse
            {
                Error = error
            };
        }
    }
}
