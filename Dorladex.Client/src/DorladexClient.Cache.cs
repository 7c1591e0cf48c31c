/*
 * Folds service responses into the local cache and its refresh timestamps, and decides whether
 * cached items are still fresh enough to use. UpdateFromResponse stamps per-item refresh times on
 * a copy of LocalSettings and stores that copy. It then works out per-collection timestamps and
 * either resets local settings or applies them. The IsCached*Valid helpers look an item up, read
 * its stored refresh time and compare it with one of several time windows. The account and crash
 * request helpers pass a service call to Execute and run each response through UpdateFromResponse
 * before their own follow-up work.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Runtime.CompilerServices;

using Dorladex.Models.Requests;
using Dorladex.Models;
using Dorladex.Logging;

using ThreadTimer = System.Threading.Timer;

using Object = System.Object;

namespace Dorladex
{
    public partial class DorladexClient : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Captures one UTC "now" so every timestamp written for this response matches. Detailed
        /// updates get now. Non-detailed updates and removals get MinValue, so the next validity
        /// check for that item fails and it is fetched again.
        /// </summary>
        private void UpdateFromResponse(ServiceResponse response)
        {
            DateTime now = DateTime.UtcNow;
            // null marks a collection the response did not carry; the same null fills the unused
            // slots of the UpdateLocalSettings call below.
            DateTime? unchanged;
            unchanged = null;
            // MinValue works as "stale" because MinValue plus any of the cache windows is still
            // earlier than the present. For example, IsTransientCacheValid(MinValue) compares a
            // date near year 1 with UtcNow and returns false when signed in.
            DateTime reset = DateTime.MinValue;
            // All per-item stamps are written to this copy, and the copy is handed to the cache in
            // one call at the end of the block.
            LocalSettings clone = LocalSettings.Clone();
            clone.UpdateAccountLastRefreshed(
                response.AccountsUpdated,
                (a) => a.Detailed ? now : reset);
            clone.UpdateAccountLastRefreshed(
                response.AccountsRemoved,
                (a) => reset);
            clone.UpdateArticleLastRefreshed(
                response.ArticlesUpdated,
                (a) => a.Detailed ? now : reset);
            clone.UpdateArticleLastRefreshed(
                response.ArticlesRemoved,
                (a) => reset);
            clone.UpdateHelpTopicLastRefreshed(
                response.HelpTopicsUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdateHelpTopicLastRefreshed(
                response.HelpTopicsRemoved,
                (i) => reset);
            clone.UpdateReminderLastRefreshed(
                response.RemindersUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdateReminderLastRefreshed(
                response.RemindersRemoved,
                (i) => reset);
            clone.UpdateBillerLastRefreshed(
                response.BillersUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdateBillerLastRefreshed(
                response.BillersRemoved,
                (i) => reset);
            clone.UpdateServiceLastRefreshed(
                response.ServicesUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdateServiceLastRefreshed(
                response.ServicesRemoved,
                (i) => reset);
            clone.UpdatePaydayLastRefreshed(
                response.PaydaysUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdatePaydayLastRefreshed(
                response.PaydaysRemoved,
                (i) => reset);
            clone.UpdateSupportCaseLastRefreshed(
                response.SupportCasesUpdated,
                (i) => i.Detailed ? now : reset);
            clone.UpdateSupportCaseLastRefreshed(
                response.SupportCasesRemoved,
                (i) => reset);
            // Biller issues are only stamped from the updated list; the response offers no removal
            // list for them here.
            clone.UpdateBillerIssueLastRefreshed(
                response.BillerIssuesUpdated,
                (i) => i.Detailed ? now : reset);
            // Receipts, shard ranges, record categories and coupons are stamped with now whether
            // or not they are detailed.
            clone.UpdateReceiptLastRefreshed(
                response.ReceiptsUpdated,
                (i) => now);
            clone.UpdateReceiptLastRefreshed(
                response.ReceiptsRemoved,
                (i) => reset);
            clone.UpdateBillShardRangeLastRefreshed(
                response.ShardRanges,
                (i) => now);
            clone.UpdateBalanceShardRangeLastRefreshed(
                response.BalanceShardRanges,
                (i) => now);
            clone.UpdateRecordCategoryLastRefreshed(
                response.RecordCategories,
                (i) => now);
            clone.UpdateCouponLastRefreshed(
                response.CouponsAdded,
                (i) => now);
            clone.UpdateCouponLastRefreshed(
                response.CouponsUpdated,
                (i) => now);
            clone.UpdateCouponLastRefreshed(
                response.CouponsRemoved,
                (i) => reset);
            // Stores the per-item stamps before the per-collection stamps are worked out and
            // applied below.
            cache.UpdateLocalSettings(clone);
            // Payment options are only appended; nothing in this method removes any.
            if (response.BillPaymentOptionsAdded != null)
            {
                BillPaymentOptions.Add(response.BillPaymentOptionsAdded);
            }
            // Each collection timestamp is now when the response carried that collection,
            // otherwise null.
            DateTime? accounts = response.Accounts != null ? now : unchanged;
            DateTime? articles = response.Articles != null ? now : unchanged;
            DateTime? billers = response.Billers != null ? now : unchanged;
            DateTime? devices = response.Devices != null ? now : unchanged;
            DateTime? invites = response.Invites != null ? now : unchanged;
            DateTime? messages = response.Messages != null ? now : unchanged;
            DateTime? notifications = response.Notifications != null ? now : unchanged;
            DateTime? helpTopics = response.HelpTopics != null ? now : unchanged;
            DateTime? paydays = response.Paydays != null ? now : unchanged;
            DateTime? records = response.ServiceRecords != null ? now : unchanged;
            DateTime? services = response.Services != null ? now : unchanged;
            DateTime? session = response.Session != null ? now : unchanged;
            DateTime? settings = response.Settings != null ? now : unchanged;
            DateTime? supportTree = response.SupportTree != null ? now : unchanged;
            DateTime? suggestedRecords = response.SuggestedRecords != null ? now : unchanged;
            // The two invalidation flags map to MinValue rather than now, so the matching shard
            // data reads as stale instead of freshly loaded.
            DateTime? shardsInvalidated = response.ShardsInvalidated ? reset : unchanged;
            DateTime? balanceShardsInvalidated = response.BalanceShardsInvalidated ? reset : unchanged;
            DateTime? supportCases = response.SupportCases != null ? now : unchanged;
            DateTime? receipts = response.Receipts != null ? now : unchanged;
            DateTime? billerIssues = response.BillerIssues != null ? now : unchanged;
            DateTime? coupons = response.Coupons != null ? now : unchanged;
            // A session without detail does not count as a refresh of the session timestamp.
            if (response.Session != null &&
                !response.Session.Detailed)
            {
                session = unchanged;
            }
            // Compares against the current Settings before the response is applied. On a zip code
            // change, records are cleared here, before cache.UpdateFromResponse, so records
            // carried in this same response are stored after the clear and survive it.
            if (response.Settings != null &&
                response.Settings.ZipCode != Settings.ZipCode)
            {
                records = reset;
                suggestedRecords = reset;
                cache.ClearRecords();
            }
            cache.UpdateFromResponse(response);
            // When the server says the cache is invalid, all local timestamps are reset instead of
            // the computed ones being applied.
            if (response.CacheInvalidated)
            {
                ResetLocalSettings();
            }
            else
            {
                // Arguments are positional, so their order must match the UpdateLocalSettings
                // parameter list exactly; the null runs fill the slots this response does not set.
                UpdateLocalSettings(
                    null,
                    null,
                    session,
                    settings,
                    notifications,
                    billers,
                    services,
                    accounts,
                    devices,
                    helpTopics,
                    invites,
                    paydays,
                    records,
                    shardsInvalidated,
                    balanceShardsInvalidated,
                    suggestedRecords,
                    messages,
                    articles,
                    supportCases,
                    receipts,
                    billerIssues,
                    null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null,
                    supportTree,
                    null, null, null, null, null, null, null, null,
                    null, null,
                    coupons);
            }
            // Logs are sent only after the cache and settings reflect the response.
            SendLogs(response);
        }

        /// <summary>
        /// Example: with a 5-minute window and a last refresh at 10:00, a check at 10:04 returns
        /// true and one at 10:06 returns false.
        /// </summary>
        private bool IsTransientCacheValid(DateTime lastRefreshed)
        {
            //  in the event that we're not fully signed in, ignore the "cache"
            if (!this.IsSignedIn())
            {
                return true;
            }
            // The comparison is strict, so a check at exactly lastRefreshed plus the window counts
            // as stale.
            return (lastRefreshed.Add(TransientCacheTimeWindow) > DateTime.UtcNow);
        }

        private bool IsPersistentCacheValid(DateTime lastRefreshed)
        {
            //  in the event that we're not fully signed in, ignore the "cache"
            if (!this.IsSignedIn())
            {
                return true;
            }
            return (lastRefreshed.Add(PersistentCacheTimeWindow) > DateTime.UtcNow);
        }

        /// <summary>
        /// Unlike the transient and persistent checks, the long-term, logo and agent image checks
        /// apply their window whether or not the client is signed in.
        /// </summary>
        private bool IsLongTermCacheValid(DateTime lastRefreshed)
        {
            return (lastRefreshed.Add(LongTermCacheTimeWindow) > DateTime.UtcNow);
        }

        private bool IsLogoCacheValid(DateTime lastRefreshed)
        {
            return (lastRefreshed.Add(LogoCacheTimeWindow) > DateTime.UtcNow);
        }

        private bool IsAgentImageCacheValid(DateTime lastRefreshed)
        {
            return (lastRefreshed.Add(AgentImageCacheTimeWindow) > DateTime.UtcNow);
        }

        /// <summary>
        /// Checks the stored PIN entry time against the stored timeout. When ignoreTimeout is set,
        /// the seconds from PinTimeout.Immediate are used instead. A failed check also clears
        /// PinLastEntered, so it keeps failing until a new entry is recorded.
        /// </summary>
        private bool IsPinEntryValid(bool ignoreTimeout = false)
        {
            var lastEntry = LocalSettings.PinLastEntered;
            var timeout = TimeSpan.FromSeconds(ignoreTimeout ?
                PinTimeout.Immediate.GetSeconds() :
                LocalSettings.PinTimeout.GetSeconds());
            // The first condition treats a last entry in the future, such as after the clock moves
            // back, as invalid. Example: entry at 12:00:00 with a 60-second timeout is valid at
            // 12:00:30 and invalid at 12:01:01.
            var invalid = DateTime.UtcNow < lastEntry || DateTime.UtcNow > (lastEntry + timeout);
            if (invalid)
            {
                UpdateLocalSettings(pinLastEntered: DateTime.MinValue);
            }
            return !invalid;
        }

        /// <summary>
        /// An id with no cached receipt is never valid. An id with a receipt but no stored
        /// timestamp reads as MinValue, because TryGetValue writes default(DateTime) on a miss, so
        /// it is stale when signed in.
        /// </summary>
        private bool IsCachedReceiptValid(string receiptId)
        {
            if (Receipts.GetById(receiptId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.ReceiptLastRefreshed.TryGetValue(receiptId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        /// <summary>
        /// Logos and agent images carry their own Updated time rather than an entry in
        /// LocalSettings.
        /// </summary>
        private bool IsCachedLogoValid(Logo logo)
        {
            if (logo == null)
            {
                return false;
            }
            return IsLogoCacheValid(logo.Updated);
        }

        private bool IsCachedAgentImageValid(AgentImage image)
        {
            if (image == null)
            {
                return false;
            }
            return IsAgentImageCacheValid(image.Updated);
        }

        private bool IsCachedBillerValid(string billerId)
        {
            if (Billers.GetById(billerId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.BillerLastRefreshed.TryGetValue(billerId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        private bool IsCachedAccountValid(string accountId)
        {
            if (Accounts.GetById(accountId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.AccountLastRefreshed.TryGetValue(accountId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        private bool IsCachedPaydayValid(string paydayId)
        {
            if (Paydays.GetById(paydayId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.PaydayLastRefreshed.TryGetValue(paydayId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        private bool IsCachedArticleValid(string articleId)
        {
            if (Articles.GetById(articleId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.ArticleLastRefreshed.TryGetValue(articleId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        private bool IsCachedHelpTopicValid(string topicId)
        {
            if (HelpTopics.GetById(topicId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.HelpTopicLastRefreshed.TryGetValue(topicId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        private bool IsCachedSupportCaseValid(string caseId)
        {
            if (SupportCases.GetById(caseId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.SupportCaseLastRefreshed.TryGetValue(caseId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        /// <summary>
        /// Biller issues are looked up and timestamped by record id rather than by an issue id.
        /// </summary>
        private bool IsCachedBillerIssueValid(string recordId)
        {
            if (BillerIssues.GetByRecordId(recordId) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            LocalSettings.BillerIssueLastRefreshed.TryGetValue(recordId, out lastRefreshed);
            return IsTransientCacheValid(lastRefreshed);
        }

        /// <summary>
        /// The timestamp key is built from year and month through ShardRange.GetId, which must
        /// match the key used when the range was stamped in UpdateFromResponse.
        /// </summary>
        private bool IsCachedBillShardRangeValid(int year, int month)
        {
            if (ShardRanges.GetByDate(year, month) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            var id = Models.ShardRange.GetId(year, month);
            LocalSettings.BillShardRangeLastRefreshed.TryGetValue(id, out lastRefreshed);
            return IsLongTermCacheValid(lastRefreshed);
        }

        /// <summary>
        /// Keyed by range type through BalanceShardRange.GetId and checked against the long-term
        /// window.
        /// </summary>
        private bool IsCachedBalanceShardRangeValid(BalanceShardRangeType type)
        {
            if (BalanceShardRanges.GetByType(type) == null)
            {
                return false;
            }
            DateTime lastRefreshed = DateTime.MinValue;
            var id = Models.BalanceShardRange.GetId(type);
            LocalSettings.BalanceShardRangeLastRefreshed.TryGetValue(id, out lastRefreshed);
            return IsLongTermCacheValid(lastRefreshed);
        }

        /// <summary>
        /// Unlike the other helpers, this one does not check whether the category is present in a
        /// collection; only its stored timestamp and the persistent window decide.
        /// </summary>
        private bool IsCachedRecordCategoryValid(BillerCategory category)
        {
            DateTime lastRefreshed = DateTime.MinValue;
            var id = Models.RecordCategory.GetId(category);
            LocalSettings.RecordCategoryLastRefreshed.TryGetValue(id, out lastRefreshed);
            return IsPersistentCacheValid(lastRefreshed);
        }

        /// <summary>
        /// The callback receives the first added account, or null when the response lists none,
        /// together with the response error. The cache is updated before the callback runs.
        /// </summary>
        private void AddAccount(
            AddAccountRequest request,
            Action<Account, ServiceError> callback)
        {
            Execute(
                (onResponse) => service.AddAccount(Session, request, onResponse),
                (response) =>
                {
                    UpdateFromResponse(response);
                    Account account = response.AccountsAdded != null ?
                        response.AccountsAdded.FirstOrDefault() : null;
                    callback(account, response.Error);
                });
        }

        /// <summary>
        /// The response is applied to the cache before the caller hears of the result, error or
        /// not.
        /// </summary>
        private void UpdateAccount(
            Account account,
            UpdateAccountRequest request,
            Action<ServiceError> callback)
        {
            Execute(
                (onResponse) => service.UpdateAccount(Session, account, request, onResponse),
                (response) =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                });
        }

        /// <summary>
        /// Builds the request from the account id and the hidden flag, then follows the same
        /// response path as UpdateAccount.
        /// </summary>
        private void UpdateAccountVisibility(
            Account account,
            bool hidden,
            Action<ServiceError> callback)
        {
            var request = new UpdateAccountVisibilityRequest()
            {
                AccountId = account.Id,
                Hidden = hidden,
            };
            Execute(
                (onResponse) =>
                    service.UpdateAccountVisibility(Session, request, onResponse),
                (response) =>
                {
                    UpdateFromResponse(response);
                    callback(response.Error);
                });
        }

        /// <summary>
        /// Uploads a batch of crashes with device details. The device id is taken from the current
        /// session when there is one, otherwise it is sent as null.
        /// </summary>
        private void AddCrashes(Crash[] crashes)
        {
            string deviceId = null;
            var session = Session;
            if (session != null)
            {
                deviceId = session.DeviceId;
            }
            string deviceProperties = null;
            // Failure to gather configuration info is swallowed, so the upload still goes ahead
            // with null DeviceProperties.
            try
            {
                deviceProperties = DeviceInfo.GatherConfigurationInfo();
            }
            catch { }
            var request = new AddCrashesRequest()
            {
                DeviceType = DeviceInfo.Type,
                DeviceName = DeviceInfo.Name,
                DeviceProperties = deviceProperties,
                DeviceId = deviceId,
                Crashes = crashes,
            };
            Execute(
                (onResponse) =>
                    service.AddCrashes(Session, request, onResponse),
                (response) =>
                {
                    // Records the latest Occurred time in the batch before the response is
                    // applied.
                    UpdateLocalSettings(lastCrashOccured: crashes.Max(c => c.Occurred));
                    UpdateFromResponse(response);
                    var error = response.Error;
                    // A "Timeout" error is handled like success and the stored crashes are
                    // cleared. Any other error is logged and the crashes are kept.
                    if (error != null && error.Code != "Timeout")
                    {
                        logger.LogWarning("DorladexClient", "Failed to upload logs: {0}", error.Message);
                    }
                    else
                    {
                        cache.ClearCrashes();
                    }
                    // Runs whether the upload succeeded or not.
                    InitializeAfterCrash();
                });
        }

        /// <summary>
        /// ExpiresIn is read as minutes because of AddMinutes. A non-positive value or a session
        /// that was never refreshed counts as expired. Otherwise five minutes are taken off as a
        /// margin: refreshed at 10:00 with ExpiresIn 60 gives expiry after 10:55.
        /// </summary>
        private bool IsTokenExpired()
        {
            if (Session.ExpiresIn <= 0 ||
                LocalSettings.SessionLastRefreshed == DateTime.MinValue)
            {
                return true;
            }
            int expiresIn = (Session.ExpiresIn - 5);
            return (LocalSettings.SessionLastRefreshed.AddMinutes(expiresIn) < DateTime.UtcNow);
        }

        /// <summary>
        /// True when the session holds no device security code key, null and empty alike.
        /// </summary>
        private bool NeedsDeviceSecurityKey()
        {
            return String.IsNullOrEmpty(Session.DeviceSecurityCodeKey);
        }

        /// <summary>
        /// Queues the work item before starting the refresh.
        /// </summary>
        private void RefreshToken(DorladexClientWorkItem workItem)
        {
            workItems.Add(workItem);
            RefreshToken();
        }
    }
}
