/*
 * Turns the client's public calls for suggested records, search, reminders, accounts, devices,
 * services, sub-services, profile and receipts into service requests. Most methods build a request
 * object from their arguments and pass Execute a lambda that calls the matching service method.
 * The response handler then gives the response to UpdateFromResponse before passing
 * response.Error, and sometimes picked-out entities, to the caller's callback. Suggested records
 * and receipts first run a cache load. A freshness check on a LocalSettings timestamp then decides
 * whether the service is contacted at all, unless force is true. Results arrive only through
 * callbacks; no method here returns data directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Requests;

namespace Dorladex
{
	public partial class DorladexClient : INotifyPropertyChanged, IDisposable
	{
		#region Recs

		public void LoadRecordsByCategory(BillerCategory billerCategory, Action<RecordCollection> callback)
		{
			// Passes force as false, so a fresh-enough cache is not bypassed.
			LoadRecordsByCategory(false, billerCategory, callback);
		}

		#endregion

		#region SuggestedRecs

		public void LoadSuggestedRecords(Action<SuggestedRecordCollection, ServiceError> callback)
		{
			// The callback reads cache.SuggestedRecords only after the inner load finishes. On an
			// error the caller still gets whatever the cache currently holds, together with that
			// error.
			LoadSuggestedRecords(false, error => callback(cache.SuggestedRecords, error));
		}

		public void LoadSuggestedRecords(bool force, Action<SuggestedRecordCollection, ServiceError> callback)
		{
			// Same as the overload above, except that force true skips the freshness check and
			// always asks the service.
			LoadSuggestedRecords(force, error => callback(cache.SuggestedRecords, error));
		}

		public void LoadHighPrioritySuggestedRecords(Action<SuggestedRecordCollection, ServiceError> callback)
		{
			// Loads without forcing, then keeps only records whose IsHighPriority() is true. They
			// are copied into a new SuggestedRecordCollection, so the cache's own collection is
			// not handed out. If nothing matches, the callback gets an empty collection, not null,
			// and the error is passed through unchanged.
			LoadSuggestedRecords(false, error => {
				var recordsUpdated = cache.SuggestedRecords.Where(r => r.IsHighPriority());
				var recordsForCallback = new SuggestedRecordCollection();
				recordsForCallback.AddRange(recordsUpdated);
				callback(recordsForCallback, error);
			});
		}

		public void LoadSuggestedRecords(BillerCategory category, Action<SuggestedRecordCollection, ServiceError> callback)
		{
			// Same copy-and-filter pattern, keeping records whose SuggestedCategories contains the
			// given category. For example, a record tagged with two categories appears in the
			// results for either one.
			LoadSuggestedRecords(false, error => {
				var recordsUpdated = cache.SuggestedRecords.Where(r => r.SuggestedCategories.Contains(category));
				var recordsForCallback = new SuggestedRecordCollection();
				recordsForCallback.AddRange(recordsUpdated);
				callback(recordsForCallback, error);
			});
		}

		void LoadSuggestedRecords(bool force, Action<ServiceError> callback)
		{
			// The cache load runs first; the lambda below is what runs once it completes. Without
			// force, a valid timestamp from IsTransientCacheValid ends the call with a null error
			// and no service request.
			cache.LoadSuggestedRecords(
				() => {
					if (!force && IsTransientCacheValid(LocalSettings.SuggestedRecordsLastRefreshed)) {
						callback(null);
						return;
					}
					var request = new GetSuggestedRecordsRequest();
					Execute(onResponse => service.GetSuggestedRecords(Session, request, onResponse), response => {
						// The response is applied before the callback because every public
						// overload reads cache.SuggestedRecords inside its callback.
						UpdateFromResponse(response);
						callback(response.Error);
					});

				});
		}

		public void LoadSuggestedRecord(string recordId, Action<SuggestedRecord> callback)
		{
			// Searches all suggested records (non-forcing) for one id. The error is not passed on,
			// so the caller gets null both when the load failed and when the id is absent.
			LoadSuggestedRecords((collection, error) => {
				if (collection != null) {
					var suggestedRecord = collection.GetById(recordId);
					if (suggestedRecord != null) {
						callback(suggestedRecord);
						return;
					}
				}
				callback(null);
			});
		}

		#endregion

		#region Search

		public void SearchRecords(string query, BillerCategory? category, Action<Record[], ServiceError> callback)
		{
			// A null category is sent in the request as is.
			var request = new SearchRecordsRequest { Query = query, Category = category };
			Execute(onResponse => service.SearchRecords(Session, request, onResponse), response => {
				// UpdateFromResponse is not called here, so search results go only to the caller
				// and are not applied through the usual response path.
				callback(response.RecordsUpdated, response.Error);
			});
		}

		#endregion

		#region Suggested Sync Billers

		public void LoadSuggestedSyncBillers(Action<Biller[], ServiceError> callback)
		{
			// No filtering is done on the request side; all selection happens in the response
			// handler below.
			var request = new GetSuggestedSyncBillersRequest();
			Execute(onResponse => service.GetSuggestedSyncBillers(Session, request, onResponse), response => {
				// The response is applied before the Billers lookup below, so billers introduced
				// by this same response can pass the filter.
				UpdateFromResponse(response);
				if (response.Error != null) {
					// On any error the caller gets a null array, never a partial list.
					callback(null, response.Error);
					return;
				}
				var billers = new List<Biller>();
				// Keeps only suggestions whose Id is already present in Billers, in response
				// order. For example, if the response lists A, B, C and Billers holds A and C, the
				// callback gets [A, C].
				foreach (var suggestion in response.BillersUpdated) {
					if (Billers.GetById(suggestion.Id) != null) {
						billers.Add(suggestion);
					}
				}
				callback(billers.ToArray(), response.Error);
			});
		}

		#endregion

		#region Reminders

		public void AddReminder(string recordId, string nickname, ReminderFrequency frequency, DateTime dueDate, decimal amountDue, ReminderInterval interval, BillerCategory category, string websiteUrl, string suggestionId, Action<Biller, ServiceError> callback)
		{
			// The due date is converted with ToDateString before sending; the other arguments are
			// copied unchanged.
			var request = new AddReminderRequest {
				RecordId      = recordId,
				Nickname      = nickname,
				Frequency     = frequency,
				DueDate       = ToDateString(dueDate),
				AmountDue     = amountDue,
				Interval      = interval,
				Category      = category,
				WebsiteUrl    = websiteUrl,
				SuggestionId  = suggestionId
			};
			Execute(onResponse => service.AddReminder(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				Biller addedReminder = null;
				// The result is the first of BillersAdded. If that is null or empty, it is the
				// first of BillersUpdated. If both are null or empty, the callback gets a null
				// biller alongside response.Error.
				if (response.BillersAdded != null && response.BillersAdded.Any()) {
					addedReminder = response.BillersAdded.First();
				}
				else if (response.BillersUpdated != null && response.BillersUpdated.Any())	{
					addedReminder = response.BillersUpdated.First();
				}
				callback(addedReminder, response.Error);
			});
		}

		#endregion

		#region Accounts

		public void AddCardAccount(AccountOwnerType ownerType, string cardNumber, string cardholdersName, DateTime expirationDate, string securityCode, string address1, string address2, string city, string state, string zipCode, Action<Account, ServiceError> callback)
		{
			// Card accounts are sent with Subtype Unspecified, and the session's
			// DeviceSecurityCodeKey goes along with the security code.
			var request = new AddAccountRequest {
				Type              = AccountType.Card,
				Subtype           = AccountSubtype.Unspecified,
				OwnerType         = ownerType,
				CardNumber        = cardNumber,
				CardholdersName   = cardholdersName,
				ExpirationDate    = expirationDate,
				SecurityCode      = securityCode,
				Address1          = address1,
				Address2          = address2,
				City              = city,
				State             = state,
				ZipCode           = zipCode,
				DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey
			};
			AddAccount(request, callback);
		}

		public void AddBankAccount(AccountOwnerType accountOwnerType, AccountSubtype accountSubtype, string accountHoldersName, string routingNumber, string accountNumber, string address1, string address2, string city, string state, string zipCode, Action<Account, ServiceError> callback)
		{
			// The bank request also carries Session.DeviceSecurityCodeKey, though no security code
			// is set.
			var request = new AddAccountRequest {
				Type = AccountType.Bank,
				OwnerType = accountOwnerType,
				Subtype = accountSubtype,
				AccountHoldersName = accountHoldersName,
				AccountNumber = accountNumber,
				RoutingNumber = routingNumber,
				Address1 = address1,
				Address2 = address2,
				City = city,
				State = state,
				ZipCode = zipCode,
				DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey
			};
			AddAccount(request, callback);
		}

		public void RemoveAccount(Account account, Action<ServiceError> callback)
		{
			// The Account object itself is passed to the service, not a request built from it.
			Execute(onResponse => service.RemoveAccount(Session, account, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Devices

		/// <summary>
		/// Every field is optional, and nulls are sent as they are. The callback is optional too
		/// and is skipped when null.
		/// </summary>
		public void UpdateDevice(string id, DateTime? notificationsPromptDismissed = null, DateTime? inlineReviewDismissed = null, string properties = null, Action<ServiceError> callback = null)
		{
			var request = new UpdateDeviceRequest {
				InlineReviewDismissed = inlineReviewDismissed,
				NotificationsPromptDismissed = notificationsPromptDismissed,
				Properties = properties
			};
			Execute(onResponse => service.UpdateDevice(Session, id, request, onResponse), response => {
				UpdateFromResponse(response);
				if (callback != null) {
					callback(response.Error);
				}
			});
		}

		#endregion

		#region Device Channel

		public void UpdateDeviceChannel(string channelUri = null)
		{
			// Sends no device request. Instead it calls RefreshToken with true and the channel URI
			// through ExecuteBypassRefreshToken, and the empty response handler discards any
			// outcome.
			ExecuteBypassRefreshToken(onResponse => RefreshToken(true, channelUri, null), response => { });
		}

		#endregion

		#region Advertising IDs

		public void UpdateAdvertisingIds(string advertisingId = null)
		{
			// Returns at once in debug sessions, so no advertising id is sent.
			if (LocalSettings.IsDebugSession) return;
			// Same token-refresh route as UpdateDeviceChannel, with the advertising id as the
			// third argument and the channel URI left null.
			ExecuteBypassRefreshToken(onResponse => RefreshToken(true, null, advertisingId), response => { });
		}

		#endregion

		#region Update Account

		public void HideAccount(Account account, Action<ServiceError> callback)
		{
			// True means hidden; both visibility methods share UpdateAccountVisibility.
			UpdateAccountVisibility(account, true, callback);
		}

		public void UnhideAccount(Account account, Action<ServiceError> callback)
		{
			// Passes false to clear the hidden state.
			UpdateAccountVisibility(account, false, callback);
		}

		public void UpdateAccountAddress(Account account, bool updateAll, string address1, string address2, string city, string state, string zipCode, Action<ServiceError> callback)
		{
			// UpdateAll is passed through as given alongside the address fields.
			var request = new UpdateAccountAddressRequest {
				AccountId = account.Id,
				UpdateAll = updateAll,
				Address1  = address1,
				Address2  = address2,
				City      = city,
				State     = state,
				ZipCode   = zipCode,
			};
			Execute(onResponse => service.UpdateAccountAddress(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void UpdateAccountSecurityCode(PayableAccount account, string securityCode, Action<ServiceError> callback)
		{
			// Only the security code and the session's DeviceSecurityCodeKey are set; the other
			// request fields stay at their defaults.
			var request = new UpdateAccountRequest {SecurityCode = securityCode, DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey};
			// Builds a bare Account carrying only Id = PayableAccount.AccountId so the shared
			// UpdateAccount path can be reused.
			UpdateAccount(new Account { Id = account.AccountId }, request, callback);
		}

		public void UpdateAccountNickname(Account account, string nickname, Action<ServiceError> callback)
		{
			// Only Nickname is set on the request.
			var request = new UpdateAccountRequest { Nickname = nickname };
			UpdateAccount(account, request, callback);
		}

		#endregion

		#region Update Reminder

		public void UpdateReminder(Biller biller, string nickname, string number, ReminderFrequency? frequency, ReminderInterval? interval, DateTime? dueDate, BillerCategory? category, decimal? amountDue, string websiteUrl, Action<ServiceError> callback)
		{
			// All reminder fields are nullable here, and ToDateString is given the nullable due
			// date directly.
			var request = new UpdateReminderRequest {
				Nickname   = nickname,
				Number     = number,
				Category   = category,
				AmountDue  = amountDue,
				WebsiteUrl = websiteUrl,
				Frequency  = frequency,
				Interval   = interval,
				DueDate    = ToDateString(dueDate)
			};
			Execute(onResponse => service.UpdateReminder(Session, biller, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Bank Accounts

		public void UpdateBankAccount(Account account, AccountOwnerType ownerType, string accountHoldersName, string accountNumber, string routingNumber, Action<ServiceError> callback)
		{
			// Changes owner type, holder name and numbers only; no address fields are set.
			var request = new UpdateAccountRequest {
				AccountHoldersName = accountHoldersName,
				AccountNumber = accountNumber,
				OwnerType = ownerType,
				RoutingNumber = routingNumber
			};
			UpdateAccount(account, request, callback);
		}

		public void UpdateBankAccountHoldersName(Account account, string accountHoldersName, Action<ServiceError> callback)
		{
			// AccountHoldersNameSuspiciousOverride is set to true on every call of this method.
			var request = new UpdateAccountRequest {
				AccountHoldersName = accountHoldersName,
				AccountHoldersNameSuspiciousOverride = true
			};
			UpdateAccount(account, request, callback);
		}

		public void UpdateBankAccountHoldersName(PayableAccount account, string accountHoldersName, Action<ServiceError> callback)
		{
			// Adapts a PayableAccount by wrapping its AccountId in a bare Account, then reuses the
			// overload above.
			UpdateBankAccountHoldersName(new Account {
				Id = account.AccountId
			}, accountHoldersName, callback);
		}

		public void UpdatePartialBankAccount(Account account, AccountOwnerType ownerType, AccountSubtype subtype, string accountHoldersName, string accountNumber, string routingNumber, string address1, string address2, string city, string state, string zipCode, Action<ServiceError> callback)
		{
			// Unlike UpdateBankAccount, this also sends the address fields and the subtype.
			var request = new UpdateAccountRequest {
				AccountHoldersName = accountHoldersName,
				AccountNumber      = accountNumber,
				RoutingNumber      = routingNumber,
				Address1           = address1,
				Address2           = address2,
				City               = city,
				State              = state,
				ZipCode            = zipCode,
				Subtype            = subtype,
				OwnerType          = ownerType
			};
			UpdateAccount(account, request, callback);
		}

		#endregion

		#region Card Accounts

		public void UpdateCardAccount(Account account, AccountOwnerType ownerType, string cardNumber, string cardholdersName, string securityCode, DateTime expirationDate, Action<ServiceError> callback)
		{
			// Card updates also carry Session.DeviceSecurityCodeKey together with the security
			// code.
			var request = new UpdateAccountRequest {
				OwnerType       = ownerType,
				CardNumber      = cardNumber,
				CardholdersName = cardholdersName,
				SecurityCode    = securityCode,
				ExpirationDate  = expirationDate,
				DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey
			};
			UpdateAccount(account, request, callback);
		}

		public void UpdatePartialCardAccount(Account account, AccountOwnerType ownerType, string cardNumber, string cardholdersName, string securityCode, DateTime expirationDate, string address1, string address2, string city, string state, string zipCode, Action<ServiceError> callback)
		{
			// Same as UpdateCardAccount, with the address fields added.
			var request = new UpdateAccountRequest {
				OwnerType       = ownerType,
				CardNumber      = cardNumber,
				CardholdersName = cardholdersName,
				SecurityCode    = securityCode,
				ExpirationDate  = expirationDate,
				Address1        = address1,
				Address2        = address2,
				City            = city,
				State           = state,
				ZipCode         = zipCode,
				DeviceSecurityCodeKey = Session.DeviceSecurityCodeKey
			};
			UpdateAccount(account, request, callback);
		}

		#endregion

		#region Suggestions

		public void UpdateSuggestionDayOfMonth(Biller biller, int dayOfMonth, Action<ServiceError> callback)
		{
			// A single change is wrapped in a batch of one. The biller's Id is used as the
			// SuggestionId.
			var request = new UpdateSuggestionsRequest {
				Requests = new[] {
					new UpdateSuggestionRequest {
						// dayOfMonth is sent without any range check on this side.
						DayOfMonth = dayOfMonth,
						SuggestionId = biller.Id
					}
				}
			};
			Execute(onResponse => service.UpdateSuggestions(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Services

		public void UpdateService(Biller biller, string[] proofs, Action<ServiceError> callback)
		{
			// Only Proofs is set; this overload and the nickname one both end in the private
			// UpdateService.
			var request = new UpdateServiceRequest {
				Proofs = proofs,
			};
			UpdateService(biller, request, callback);
		}

		public void UpdateServiceNickname(Biller biller, string nickname, Action<ServiceError> callback)
		{
			// Only Nickname is set on the shared request type.
			var request = new UpdateServiceRequest {Nickname = nickname};
			UpdateService(biller, request, callback);
		}

		#endregion

		#region SubServices

		public void UpdateSubServiceNickname(Biller biller, SubService subService, string nickname, Action<ServiceError> callback)
		{
			// Sub-services are identified by the parent biller's Id together with the
			// sub-service's Id.
			var request = new UpdateSubServiceNicknameRequest {
				ServiceId    = biller.Id,
				SubServiceId = subService.Id,
				Nickname     = nickname
			};
			Execute(onResponse => service.UpdateSubServiceNickname(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void UpdateSubServiceVisibility(Biller biller, SubService subService, bool? billHidden, bool? balanceHidden, Action<ServiceError> callback)
		{
			// billHidden maps to Hidden and balanceHidden to BalanceHidden; nulls are sent as
			// given.
			var request = new UpdateSubServiceVisibilityRequest {
				ServiceId     = biller.Id,
				SubServiceId  = subService.Id,
				Hidden        = billHidden,
				BalanceHidden = balanceHidden
			};
			Execute(onResponse => service.UpdateSubServiceVisibility(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		public void UpdateSubServiceAdvancedSettings(Biller biller, SubService subService, bool? paidBillNotificationDisabled, bool? bankAutomaticPaymentEnabled, Action<ServiceError> callback)
		{
			// Both nullable flags are copied into the request as they are, nulls included.
			var request = new UpdateSubServiceAdvancedSettingsRequest
			{
				ServiceId                     = biller.Id,
				SubServiceId                  = subService.Id,
				PaidBillNotificationsDisabled = paidBillNotificationDisabled,
				BankAutomaticPaymentEnabled   = bankAutomaticPaymentEnabled
			};
			Execute(onResponse => service.UpdateSubServiceAdvancedSettings(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Private

		void UpdateService(Biller biller, UpdateServiceRequest request, Action<ServiceError> callback)
		{
			// Shared core for the two public UpdateService variants; only the request contents
			// differ between them.
			Execute(onResponse => service.UpdateService(Session, biller, request, onResponse), response => {
				UpdateFromResponse(response);
				callback(response.Error);
			});
		}

		#endregion

		#region Profile

		public void UpdateProfile(
			string name               = null,
			int?   birthYear          = null,
			string address1           = null,
			string address2           = null,
			string city               = null,
			string state              = null, 
			string zipCode            = null,
			string preferredName      = null,
			string ssn                = null, 
			bool   overrideNameVerification = false,
			Action<ServiceError> callback = null)
		{
			// Every parameter is optional and copied as is. ssn goes into SocialSecurityNumber,
			// and the callback is skipped when null.
			var request = new UpdateProfileRequest {
				Name       = name,
				PreferredName = preferredName,
				BirthYear  = birthYear,
				Address1   = address1,
				Address2   = address2,
				City       = city,
				ZipCode    = zipCode,
				State      = state,
				OverrideNameVerification = overrideNameVerification,
				SocialSecurityNumber     = ssn
			};
			Execute(onResponse => service.UpdateProfile(Session, request, onResponse), response => {
				UpdateFromResponse(response);
				if (callback != null) {
					callback(response.Error);
				}
			});
		}

		#endregion

		#region Payments

		void LoadReceiptsCore(Action callback)
		{
			// Accounts are loaded first, and their error is discarded. The receipts cache loads
			// after that, and then the callback runs with no error argument.
			LoadAccounts(error => {
				cache.LoadReceipts(() => {
					callback();
				});
			});
		}

		public void LoadReceipts(Action<ServiceError> callback)
		{
			LoadReceiptsCore(() => {
				// Any earlier refresh (a timestamp other than MinValue) ends the call with a null
				// error. Otherwise the first refresh goes through RefreshReceipts, which runs
				// LoadReceiptsCore again.
				if (LocalSettings.ReceiptsLastRefreshed != DateTime.MinValue) {
					callback(null);
					return;
				}
				RefreshReceipts(error => {
					callback(error);
				});
			});
		}

		public void LoadReceipt(string receiptId, Action<BillReceipt, ServiceError> callback)
		{
			LoadReceipts(error => {
				// A load error is reported with a null receipt, and no lookup is tried.
				if (error != null) {
					callback(null, error);
					return;
				}
				var receipt = Receipts.GetById(receiptId);
				if (receipt == null) {
					// A receipt missing from the cache triggers a non-forcing single-receipt
					// refresh, followed by a second lookup.
					RefreshReceipt(receiptId, error2 => {
						if (error2 != null) {
							callback(null, error2);
							return;
						}
						receipt = Receipts.GetById(receiptId);
						if (receipt == null) {
							// Still missing after the refresh, so the caller gets
							// ServiceError.PaymentNotFound() rather than a null error.
							callback(null, ServiceError.PaymentNotFound());
							return;
						}
						callback(receipt, null);
						return;
					});
					// This return stops the outer path from also calling the callback, so the
					// callback runs exactly once.
					return;
				}
				callback(receipt, null);
			});
		}

		public void RefreshReceipt(string receiptId, Action<ServiceError> callback)
		{
			// Passes force as false, so a receipt judged valid by IsCachedReceiptValid is not
			// fetched again.
			RefreshReceipt(false, receiptId, callback);
		}

		public void RefreshReceipt(bool force, string receiptId, Action<ServiceError> callback)
		{
			LoadReceiptsCore(() => {
				// The validity check runs only after the core load, so it sees the cache as just
				// loaded.
				if (!force && IsCachedReceiptValid(receiptId)) {
					callback(null);
					return;
				}
				Execute(onResponse => service.GetReceipt(
					Session,
					receiptId,
					onResponse
				), response => {
					// The fetched receipt is applied before the callback; LoadReceipt relies on
					// this for its second GetById lookup.
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		public void RefreshReceipts(Action<ServiceError> callback)
		{
			// Non-forcing; a fresh ReceiptsLastRefreshed skips the service call.
			RefreshReceipts(false, callback);
		}

		public void RefreshReceipts(bool force, Action<ServiceError> callback)
		{
			LoadReceiptsCore(() => {
				// Without force, a timestamp accepted by IsTransientCacheValid ends the call with
				// a null error.
				if (!force && IsTransientCacheValid(LocalSettings.ReceiptsLastRefreshed)) {
					callback(null);
					return;
				}
				Execute(onResponse => service.GetReceipts(
					Session,
					onResponse
				), response => {
					// The whole receipt list is applied before the callback reports only the
					// error.
					UpdateFromResponse(response);
					callback(response.Error);
				});
			});
		}

		#endregion
	}
}
