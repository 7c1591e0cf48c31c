/*
 * Wraps server calls for paydays, paystubs, devices, billers and suggestions, invites, support
 * messages and cases, notifications and records as asynchronous methods that answer through
 * callbacks. Most methods build a request object from their arguments and pass Execute two
 * lambdas: one starts the service call with the session, and one handles the response. In most
 * methods that handler runs UpdateFromResponse before the caller's callback. Load methods first
 * wait for the matching cache load, answer from cached data when it is present, and otherwise fall
 * back to a Refresh method that asks the server. Refresh methods have an overload with a force
 * flag that skips the freshness check, and record lookups ask the server only when the
 * record-category cache misses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Requests;
using Newtonsoft.Json;
namespace Dorladex
{
    public partial class DorladexClient : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Sends the biller's id with SummaryRead fixed to true, so this method can only mark a
        /// summary read, never unread. The biller's Id is read while the request is built, so a
        /// null biller throws before any server call starts.
        /// </summary>
        public void MarkServiceSummaryAsRead(Biller biller, Action<ServiceError> callback)
        {
            var request = new MarkServiceAsReadRequest
                          {
                              ServiceId = biller.Id,
                              SummaryRead = true
                          };
            // Execute is given a lambda that starts the service call with a response handler,
            // followed by that handler, which runs once the response arrives.
            Execute(onResponse => service.MarkServiceAsRead(Session, request, onResponse),
                    response =>
                    {
                        // Every server call in this file goes through UpdateFromResponse before
                        // the callback, so local state already reflects the response when the
                        // caller is notified, even on error.
                        UpdateFromResponse(response);
                        // Only response.Error is passed on. Callers read any changed data from the
                        // client's state after the callback fires.
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// The callback gets null when a cached list is accepted. Otherwise it gets whatever error
        /// RefreshDevices reports, so a null result does not tell the caller which path was taken.
        /// </summary>
        public void LoadDevices(Action<ServiceError> callback)
        {
            cache.LoadDevices(() =>
                              {
                                  // DateTime.MinValue marks a list that has never been fetched.
                                  // Any earlier refresh, however old, is treated as good enough
                                  // and no server call is made.
                                  if (LocalSettings.DevicesLastRefreshed != DateTime.MinValue)
                                      callback(null);
                                  else
                                      RefreshDevices(error => callback(error));
                              });
        }
        /// <summary>
        /// Looks the device up in the cached list and asks the server for that single device only
        /// when the id is not there. A cached entry is returned however old it is, because no
        /// freshness check is made on this path.
        /// </summary>
        public void LoadDevice(string deviceId, Action<Device> callback)
        {
            cache.LoadDevices(() =>
                              {
                                  // The lookup runs inside the cache load callback, so it sees
                                  // whatever that load produced instead of a list that may still
                                  // be empty.
                                  var device = Devices.GetById(deviceId);
                                  if (device != null)
                                      callback(device);
                                  else
                                      RefreshDevice(deviceId, error =>
                                                              {
                                                                  // The device is re-read from the cache after the
                                                                  // refresh; the refresh error is dropped, so a failed
                                                                  // fetch gives the caller null.
                                                                  device = Devices.GetById(deviceId);
                                                                  callback(device);
                                                              });
                              });
        }
        /// <summary>
        /// Always calls the server for one device. There is no freshness test or force flag here,
        /// unlike RefreshPaydays and RefreshPayday.
        /// </summary>
        public void RefreshDevice(string deviceId, Action<ServiceError> callback)
        {
            // The cache is loaded first so UpdateFromResponse merges into a populated list rather
            // than one later overwritten by the cache load.
            cache.LoadDevices(() =>
                              {
                                  Execute(onResponse => service.GetDevice(Session, deviceId, onResponse),
                                          response =>
                                          {
                                              UpdateFromResponse(response);
                                              callback(response.Error);
                                          });
                              });
        }
        /// <summary>
        /// Forwards every schedule field as given without checking which ones fit the chosen
        /// frequency. Nullable arguments that are null stay null in the request, and the new payday
        /// is not handed back; the callback receives only the error.
        /// </summary>
        public void AddPayday(PaydayFrequency frequency, PaydayDayOfWeek dayOfWeek, PaydayDayOfMonth dayOfMonth, DateTime? startDate, int? dayOfMonth1, int? dayOfMonth2, decimal? amount, string nickname, Action<ServiceError> callback)
        {
            // DayOfMonth takes the PaydayDayOfMonth argument, while DayOfMonth1 and DayOfMonth2
            // take the two nullable integers, so the request carries both forms of the day of
            // month side by side. StartDate is converted by ToDateString, which also handles the
            // null case for the other date fields in this file.
            var request = new AddPaydayRequest
                          {
                              Nickname = nickname,
                              Amount = amount,
                              DayOfWeek = dayOfWeek,
                              DayOfMonth = dayOfMonth,
                              DayOfMonth1 = dayOfMonth1,
                              DayOfMonth2 = dayOfMonth2,
                              Frequency = frequency,
                              StartDate = ToDateString(startDate)
                          };
            Execute(onResponse => service.AddPayday(Session, request, onResponse), response =>
                                                                                    {
                                                                                        UpdateFromResponse(response);
                                                                                        callback(response.Error);
                                                                                    });
        }
        /// <summary>
        /// Only the nickname and the notifications flag are sent, so frequency, days and amount
        /// cannot be changed through this method. The payday object is passed to the service call
        /// next to the request instead of being copied into it.
        /// </summary>
        public void UpdatePayday(Payday payday, string nickname, bool notificationsDisabled, Action<ServiceError> callback)
        {
            var request = new UpdatePaydayRequest
                          {
                              Nickname = nickname,
                              NotificationsDisabled = notificationsDisabled
                          };
            Execute(onResponse => service.UpdatePayday(Session, payday, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// No request object is built; the payday is handed straight to the service call. Because
        /// UpdateFromResponse runs first, a caller that reloads the list inside the callback sees
        /// the state after removal.
        /// </summary>
        public void RemovePayday(Payday payday, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemovePayday(Session, payday, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Accepts any cached list that has been refreshed at least once. On the very first load it
        /// delegates to the non-forced RefreshPaydays, which still runs the transient validity
        /// check before asking the server.
        /// </summary>
        public void LoadPaydays(Action<ServiceError> callback)
        {
            cache.LoadPaydays(() =>
                              {
                                  // Same rule as LoadDevices: any earlier refresh skips the
                                  // server; staleness is handled only by RefreshPaydays.
                                  if (LocalSettings.PaydaysLastRefreshed != DateTime.MinValue)
                                      callback(null);
                                  else
                                      RefreshPaydays(error => callback(error));
                              });
        }
        /// <summary>
        /// Non-forced refresh: when IsTransientCacheValid accepts the last refresh time, the
        /// callback fires without a server call.
        /// </summary>
        public void RefreshPaydays(Action<ServiceError> callback)
        {
            RefreshPaydays(false, callback);
        }
        /// <summary>
        /// The cache load runs before the freshness test, so a server call, when one is made, only
        /// starts after the cached list is in place and can be merged into.
        /// </summary>
        public void RefreshPaydays(bool force, Action<ServiceError> callback)
        {
            cache.LoadPaydays(() =>
                              {
                                  // Without force, a cached list inside the transient validity
                                  // window is returned without a server call; force always
                                  // fetches.
                                  if (!force && IsTransientCacheValid(LocalSettings.PaydaysLastRefreshed))
                                  {
                                      // A fresh cache counts as success, so the callback receives
                                      // a null error even though no request was sent.
                                      callback(null);
                                  }
                                  else
                                  {
                                      // GetPaydays asks for the whole list and carries only the
                                      // session; the response is merged into the payday list
                                      // before the callback.
                                      Execute(onResponse => service.GetPaydays(Session, onResponse),
                                              response =>
                                              {
                                                  UpdateFromResponse(response);
                                                  callback(response.Error);
                                              });
                                  }
                              });
        }
        /// <summary>
        /// Summary lookup: any cached entry for the id is accepted, whether or not it is marked
        /// Detailed.
        /// </summary>
        public void LoadPayday(string paydayId, Action<Payday> callback)
        {
            LoadPayday(paydayId, false, callback);
        }
        /// <summary>
        /// For example, with detailed set to true and a cached payday whose Detailed is false, the
        /// lookup falls to RefreshPayday without force, and IsCachedPaydayValid then decides
        /// whether the server is asked at all. With detailed false and the same entry, the cached
        /// payday is returned at once and no refresh runs.
        /// </summary>
        public void LoadPayday(string paydayId, bool detailed, Action<Payday> callback)
        {
            cache.LoadPaydays(() =>
                              {
                                  // The lookup runs only after the cache load completes, so a
                                  // payday already stored locally is found without a server round
                                  // trip.
                                  var payday = Paydays.GetById(paydayId);
                                  // A summary entry from the list is enough unless detailed data
                                  // is asked for; then a payday not yet marked Detailed is
                                  // fetched.
                                  if (payday != null && (!detailed || payday.Detailed))
                                      callback(payday);
                                  else
                                      RefreshPayday(paydayId, error =>
                                                              {
                                                                  // The payday is looked up again after the refresh
                                                                  // because UpdateFromResponse replaces cache entries;
                                                                  // on error this may still be the old entry or null.
                                                                  payday = Paydays.GetById(paydayId);
                                                                  // The refresh error is not passed on, so this
                                                                  // callback cannot tell a failed refresh from a
                                                                  // successful one except through what the lookup
                                                                  // returns.
                                                                  callback(payday);
                                                              });
                              });
        }
        /// <summary>
        /// Non-forced refresh of one payday. Note that force comes before the id in the overload
        /// below, unlike the single-argument order in RefreshPaydays.
        /// </summary>
        public void RefreshPayday(string paydayId, Action<ServiceError> callback)
        {
            RefreshPayday(false, paydayId, callback);
        }
        /// <summary>
        /// Unlike RefreshPaydays, the freshness test here is made per payday by id through
        /// IsCachedPaydayValid, not on the list's last refresh time.
        /// </summary>
        public void RefreshPayday(bool force, string paydayId, Action<ServiceError> callback)
        {
            cache.LoadPaydays(() =>
                              {
                                  // Without force, a payday that passes the cache check is not
                                  // fetched again.
                                  if (!force && IsCachedPaydayValid(paydayId))
                                  {
                                      // As with the list refresh, a cache hit reports success with
                                      // a null error and no server call.
                                      callback(null);
                                  }
                                  else
                                  {
                                      // Fetches one payday by id. LoadPayday depends on this
                                      // response being merged by UpdateFromResponse, because it
                                      // looks the payday up again in Paydays afterwards.
                                      Execute(onResponse => service.GetPayday(Session, paydayId, onResponse),
                                              response =>
                                              {
                                                  UpdateFromResponse(response);
                                                  callback(response.Error);
                                              });
                                  }
                              });
        }
        /// <summary>
        /// The paystub is named by both its payday id and its own id. Amount and date may be null
        /// and go through as null, with the date passed through ToDateString, and updateFuture is
        /// forwarded unchanged; this method does not itself touch any other paystub.
        /// </summary>
        public void UpdatePaystub(Payday payday, Paystub paystub, decimal? amount, DateTime? date, bool updateFuture, Action<ServiceError> callback)
        {
            var request = new UpdatePaystubRequest
                          {
                              PaydayId = payday.Id,
                              PaystubId = paystub.Id,
                              Amount = amount,
                              Date = ToDateString(date),
                              UpdateFuture = updateFuture
                          };
            Execute(onResponse => service.UpdatePaystub(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Neither the payday nor the paystub may be null, because both Id values are read while
        /// the request is built. The callback carries only the error.
        /// </summary>
        public void MarkPaystubAsRead(Payday payday, Paystub paystub, Action<ServiceError> callback)
        {
            var request = new MarkPaystubAsReadRequest
                          {
                              PaydayId = payday.Id,
                              PaystubId = paystub.Id
                          };
            Execute(onResponse => service.MarkPaystubAsRead(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Skip and unskip send requests of the same shape. The new skipped state is not returned,
        /// so callers read it from the client's state after the callback.
        /// </summary>
        public void SkipPaystub(Payday payday, Paystub paystub, Action<ServiceError> callback)
        {
            var request = new SkipPaystubRequest
                          {
                              PaydayId = payday.Id,
                              PaystubId = paystub.Id
                          };
            Execute(onResponse => service.SkipPaystub(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Mirror of SkipPaystub with its own request type. Calling it on a paystub that is not
        /// skipped is passed to the server as is, because no state is checked here.
        /// </summary>
        public void UnskipPaystub(Payday payday, Paystub paystub, Action<ServiceError> callback)
        {
            var request = new UnskipPaystubRequest
                          {
                              PaydayId = payday.Id,
                              PaystubId = paystub.Id
                          };
            Execute(onResponse => service.UnskipPaystub(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Uses InviteType.Sms and sets FromName, unlike ForwardSuggestionViaText, which uses
        /// InviteType.Text and sends no sender name.
        /// </summary>
        public void ForwardSuggestion(Biller biller, string name, string phoneNumber, string fromName, Action<Invite, ServiceError> callback)
        {
            // The biller's Id is sent as SuggestionId, and PhoneNumber is filled while
            // EmailAddress is left unset.
            var request =
                new ForwardSuggestionRequest
                {
                    SuggestionId = biller.Id,
                    Name = name,
                    PhoneNumber = phoneNumber,
                    FromName = fromName,
                    Type = InviteType.Sms
                };
            ForwardSuggestion(request, callback);
        }
        /// <summary>
        /// FromName is not assigned, so it keeps the request type's default value, which differs
        /// from ForwardSuggestion above.
        /// </summary>
        public void ForwardSuggestionViaText(Biller biller, string name, string phoneNumber, Action<Invite, ServiceError> callback)
        {
            var request =
                new ForwardSuggestionRequest
                {
                    SuggestionId = biller.Id,
                    Name = name,
                    PhoneNumber = phoneNumber,
                    Type = InviteType.Text
                };
            ForwardSuggestion(request, callback);
        }
        /// <summary>
        /// Fills EmailAddress instead of PhoneNumber. The name argument is sent in every forwarding
        /// variant.
        /// </summary>
        public void ForwardSuggestionViaEmail(Biller biller, string name, string emailAddress, Action<Invite, ServiceError> callback)
        {
            var request =
                new ForwardSuggestionRequest
                {
                    SuggestionId = biller.Id,
                    Name = name,
                    EmailAddress = emailAddress,
                    Type = InviteType.Email
                };
            ForwardSuggestion(request, callback);
        }
        /// <summary>
        /// Shared by the three public forwarding methods. Unlike most calls in this file, it hands
        /// back an invite as well as an error.
        /// </summary>
        void ForwardSuggestion(ForwardSuggestionRequest request, Action<Invite, ServiceError> callback)
        {
            Execute(onResponse => service.ForwardSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        // On an error response the invite is always null, even if the response
                        // also listed invites, so the caller gets either an error or a possible
                        // invite but never both.
                        if (response.Error != null)
                            callback(null, response.Error);
                        else
                        {
                            // A forwarded suggestion may come back as a new invite or as an update
                            // to an existing one; added invites win. If both lists are empty the
                            // callback gets a null invite with a null error.
                            var invite = (response.InvitesAdded != null ? response.InvitesAdded.FirstOrDefault() : null)
                                         ?? (response.InvitesUpdated != null ? response.InvitesUpdated.FirstOrDefault() : null);
                            callback(invite, null);
                        }
                    });
        }
        /// <summary>
        /// Sends free text tagged with its source. Nothing about the stored message is returned,
        /// only the error.
        /// </summary>
        public void AddMessage(string content, MessageSource source, Action<ServiceError> callback)
        {
            // Support requests carry the app version and the always-finish-activities developer
            // setting along with the content.
            var request = new AddMessageRequest
                          {
                              AppVersion = AppInfo.Version,
                              Content = content,
                              IsAlwaysFinishActivitiesEnabled = DeviceInfo.IsAlwaysFinishActivitiesEnabled,
                              Source = source
                          };
            Execute(onResponse => service.AddMessage(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// No argument is checked here: supportTreeId, answers, helpTopicId and message go to the
        /// server exactly as passed, along with the app version and device setting.
        /// </summary>
        public void AddSupportCase(string supportTreeId, string message, SupportTreeItemAnswer[] answers, string helpTopicId, Action<SupportCase, ServiceError> callback)
        {
            var request = new AddSupportCaseRequest
                          {
                              Answers = answers,
                              AppVersion = AppInfo.Version,
                              HelpTopicId = helpTopicId,
                              IsAlwaysFinishActivitiesEnabled = DeviceInfo.IsAlwaysFinishActivitiesEnabled,
                              Message = message,
                              SupportTreeId = supportTreeId
                          };
            Execute(onResponse => service.AddSupportCase(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        // Only a response with exactly one added case yields that case; zero or
                        // several give null. The server error is passed either way, so a case and
                        // an error can arrive together.
                        if (response.SupportCasesAdded != null && response.SupportCasesAdded.Length == 1)
                            callback(response.SupportCasesAdded[0], response.Error);
                        else
                            callback(null, response.Error);
                    });
        }
        /// <summary>
        /// The image comes from the client's screenshot field, not from a parameter, so that field
        /// must be set before this call for any screenshot data to be sent.
        /// </summary>
        public void AddSupportCaseWithScreenshot(string message, Action<SupportCase, ServiceError> callback)
        {
            var request = new AddSupportCaseWithScreenshotRequest
                          {
                              AppVersion = AppInfo.Version,
                              Data = screenshot,
                              IsAlwaysFinishActivitiesEnabled = DeviceInfo.IsAlwaysFinishActivitiesEnabled,
                              Message = message
                          };
            // The screenshot field is cleared once the request holds it, so it is sent at most
            // once; a second call sends whatever the field holds then, which may be null.
            screenshot = null;
            // Forces a collection right after the field is released, before the upload starts; the
            // request still holds the data, so only other unreachable objects are freed here.
            GC.Collect();
            // The response is handled the same way as in AddSupportCase: one added case is
            // returned, passed along with any error.
            Execute(onResponse => service.AddSupportCaseWithScreenshot(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        if (response.SupportCasesAdded != null && response.SupportCasesAdded.Length == 1)
                            callback(response.SupportCasesAdded[0], response.Error);
                        else
                            callback(null, response.Error);
                    });
        }
        /// <summary>
        /// The case is identified only by its Id. The new message is not returned, and the callback
        /// receives only the error.
        /// </summary>
        public void AddSupportCaseMessage(SupportCase supportCase, string content, Action<ServiceError> callback)
        {
            var request = new AddSupportCaseMessageRequest
                          {
                              AppVersion = AppInfo.Version,
                              Content = content,
                              IsAlwaysFinishActivitiesEnabled = DeviceInfo.IsAlwaysFinishActivitiesEnabled,
                              SupportCaseId = supportCase.Id
                          };
            Execute(onResponse => service.AddSupportCaseMessage(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Sends an empty request, so what gets cleared is decided by the server. The client sees
        /// the result only through UpdateFromResponse.
        /// </summary>
        public void ClearMessages(Action<ServiceError> callback)
        {
            var request = new ClearMessagesRequest();
            Execute(onResponse => service.ClearMessages(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// id, proofs and suggestionId are forwarded without checks. The result is a biller taken
        /// from the response instead of just an error.
        /// </summary>
        public void AddService(string id, string[] proofs, string suggestionId, Action<Biller, ServiceError> callback)
        {
            var request = new AddServiceRequest
                          {
                              Id = id,
                              Proofs = proofs,
                              SuggestionId = suggestionId
                          };
            Execute(onResponse => service.AddService(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        // Starts as null so that a response without billers, including an error
                        // response, gives the callback null.
                        Biller biller = null;
                        // An added biller is preferred over an updated one; both lists are checked
                        // for null, and if neither has entries the callback receives null
                        // alongside the error.
                        if (response.BillersAdded != null && response.BillersAdded.Any())
                            biller = response.BillersAdded.First();
                        else if (response.BillersUpdated != null && response.BillersUpdated.Any())
                            biller = response.BillersUpdated.First();
                        // The biller and the error are passed together. A caller should check the
                        // error before relying on a non-null biller.
                        callback(biller, response.Error);
                    });
        }
        /// <summary>
        /// Same pattern as ClearMessages: an empty request whose effect reaches the client only
        /// through UpdateFromResponse.
        /// </summary>
        public void ClearSuggestions(Action<ServiceError> callback)
        {
            var request = new ClearSuggestionsRequest();
            Execute(onResponse => service.ClearSuggestions(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Only the suggestion's Id is copied into a new Record; no other SuggestedRecord data is
        /// used.
        /// </summary>
        public void AddSuggestion(SuggestedRecord suggestion, BillerCategory? category, Action<Biller, ServiceError> callback)
        {
            var record = new Record
                         {
                             Id = suggestion.Id
                         };
            // A suggested record carries only its id here; it is flagged as coming from
            // suggestions and not from search.
            AddSuggestion(record, category, true, false, callback);
        }
        /// <summary>
        /// fromSuggested and fromSearch are forwarded unchanged, so callers of this overload may
        /// set both to true or both to false. The category may be null and is sent as null.
        /// </summary>
        public void AddSuggestion(Record record, BillerCategory? category, bool fromSuggested, bool fromSearch, Action<Biller, ServiceError> callback)
        {
            var request = new AddSuggestionRequest
                          {
                              RecordId = record.Id,
                              Category = category,
                              FromSuggested = fromSuggested,
                              FromSearch = fromSearch
                          };
            Execute(onResponse => service.AddSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        Biller biller = null;
                        // Only added billers are considered here, unlike AddService; an existing
                        // biller returned as updated yields null.
                        if (response.BillersAdded != null && response.BillersAdded.Length > 0)
                            biller = response.BillersAdded[0];
                        callback(biller, response.Error);
                    });
        }
        /// <summary>
        /// billerName is sent as the request's Nickname. No biller is returned, only the error.
        /// </summary>
        public void AddUserSuggestion(BillerCategory category, string billerName, string websiteUrl, string suggestionId, Action<ServiceError> callback)
        {
            var request = new AddUserSuggestionRequest
                          {
                              Category = category,
                              Nickname = billerName,
                              WebsiteUrl = websiteUrl,
                              SuggestionId = suggestionId
                          };
            Execute(onResponse => service.AddUserSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Sends the biller's Id as SuggestionId, the same mapping that ConfirmSuggestion and
        /// UnconfirmSuggestion use.
        /// </summary>
        public void DismissSuggestion(Biller biller, Action<ServiceError> callback)
        {
            var request = new DismissSuggestionRequest
                          {
                              SuggestionId = biller.Id
                          };
            Execute(onResponse => service.DismissSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// The biller is required, because its Id is read unconditionally. The record is optional.
        /// </summary>
        public void ConfirmSuggestion(Biller biller, Record record, Action<ServiceError> callback)
        {
            var request = new ConfirmSuggestionRequest
                          {
                              SuggestionId = biller.Id
                          };
            // RecordId stays unset when no record is given, so the suggestion is confirmed without
            // a linked record.
            if (record != null)
                request.RecordId = record.Id;
            Execute(onResponse => service.ConfirmSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Undoes a confirmation by suggestion id alone, with no record id sent even if one was
        /// linked.
        /// </summary>
        public void UnconfirmSuggestion(Biller biller, Action<ServiceError> callback)
        {
            var request = new UnconfirmSuggestionRequest
            {
                SuggestionId = biller.Id
            };
            Execute(onResponse => service.UnconfirmSuggestion(Session, request, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// The biller object goes straight to the service call with no request wrapper, like
        /// RemovePayday and RemoveNotification.
        /// </summary>
        public void RemoveService(Biller biller, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemoveService(Session, biller, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// The notification object is handed to the service call whole. The callback carries only
        /// the error.
        /// </summary>
        public void RemoveNotification(Notification notification, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemoveNotification(Session, notification, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Unlike the other removals, only device.Id is passed, so a null device throws before the
        /// call starts.
        /// </summary>
        public void RemoveDevice(Device device, Action<ServiceError> callback)
        {
            Execute(onResponse => service.RemoveDevice(Session, device.Id, onResponse),
                    response =>
                    {
                        UpdateFromResponse(response);
                        callback(response.Error);
                    });
        }
        /// <summary>
        /// Looks the id up in the collection given by the record-category cache load and asks the
        /// server only on a miss. A cached record is returned without any freshness check.
        /// </summary>
        public void LoadRecord(string recordId, Action<Record> callback)
        {
            cache.LoadRecordCategories(collection =>
                                       {
                                           var record = collection.GetRecord(recordId);
                                           if (record != null)
                                           {
                                               callback(record);
                                           }
                                           else
                                           {
                                               // Only the first entry of RecordsUpdated is used,
                                               // and FirstOrDefault yields null when that array is
                                               // empty. A null RecordsUpdated leaves record as null
                                               // from the cache miss.
                                               Execute(onResponse => service.GetRecord(Session, recordId, onResponse),
                                                       response =>
                                                       {
                                                           // On a cache miss the server answer is not merged
                                                           // into the cache here, and a failed call is not
                                                           // reported; the callback then receives null.
                                                           if (response.RecordsUpdated != null)
                                                               record = response.RecordsUpdated.FirstOrDefault();
                                                           callback(record);
                                                       });
                                           }
                                       });
        }
        /// <summary>
        /// The callback receives the error first and the collection second, which is the reverse of
        /// the order used by the other two-value callbacks in this file.
        /// </summary>
        public void LoadRecords(IEnumerable<string> recordIds, Action<ServiceError, RecordCollection> callback)
        {
            cache.LoadRecordCategories(collection =>
                                       {
                                           // For example, with ids a, b and c where only a and b
                                           // are cached, records holds two entries against three
                                           // ids, so the server path is taken for all three.
                                           var records = collection.GetRecords(recordIds);
                                           // Uses the cache only when every requested id was found
                                           // there; a single miss sends the whole id list to the
                                           // server. Duplicate ids in the input count twice on the
                                           // right side, so a list with duplicates may never match
                                           // the cached count and always goes to the server.
                                           if (records.Count() == recordIds.Count())
                                           {
                                               callback(null, records);
                                           }
                                           else
                                           {
                                               // Partial cache hits are discarded so the result
                                               // holds only server records, not a mix of cached and
                                               // fetched ones.
                                               records.Clear();
                                               // recordIds is enumerated again here, after
                                               // GetRecords and Count, so the sequence must yield
                                               // the same ids every time it is read for the count
                                               // and the request to agree.
                                               var request = new GetRecordsRequest
                                                             {
                                                                 RecordIds = recordIds.ToArray()
                                                             };
                                               Execute(onResponse =>
                                                           service.GetRecords(Session, request, onResponse),
                                                       response =>
                                                       {
                                                           // On error the callback gets a null collection, and
                                                           // the emptied records object is not passed on.
                                                           if (response.Error != null)
                                                           {
                                                               callback(response.Error, null);
                                                           }
                                                           else
                                                           {
                                                               // The server records are added to the same records
                                                               // object that was cleared above, so the returned
                                                               // collection holds only what this response
                                                               // contained.
                                                               if (response.RecordsUpdated != null)
                                                                   records.AddRange(response.RecordsUpdated);
                                                               // A successful response with no records is reported
                                                               // as an internal server error, so the caller always
                                                               // gets either an error or a non-empty collection,
                                                               // never both null.
                                                               if (records.Count == 0)
                                                                   callback(ServiceError.ServerInternalError(), null);
                                                               else
                                                                   callback(null, records);
                                                           }
                                                       });
                                           }
                                       });
        }
    }
}
