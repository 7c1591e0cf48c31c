namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dorladex.Models;
    using Dorladex.Scheduling;

    /// <summary>
    /// Follows billers or shards whose sync is running and refreshes them until every registered
    /// callback has completed, timed out, or been told the biller was removed. There is one
    /// ActiveSyncData per ServiceId.
    /// </summary>
    internal class ActiveSyncManager
    {
        private readonly DorladexClient client;
        private readonly List<ActiveSyncData> activeSyncs;

        public ActiveSyncManager(DorladexClient client)
        {
            this.client = client;
            this.activeSyncs = new List<ActiveSyncData>();
        }

        public void MonitorServiceUntilComplete(Biller biller, Action<ActiveSyncStatus> callback)
        {
            // Completes as soon as the sync stops. The timeout predicate is always false, so only
            // completion or removal ends this watch.
            this.MonitorService(
                        new ActiveSyncData(biller),
                        (d) => !d.GetIsSyncInProgress(),
                        (d) => false,
                        callback
            );
        }

        public void MonitorServiceUntilComplete(Shard shard, Action<ActiveSyncStatus> callback)
        {
            // A shard-based watch always counts as in progress until a refresh associates a biller
            // with it; after that the biller's state decides.
            this.MonitorService(
                        new ActiveSyncData(shard),
                        (d) => !d.GetIsSyncInProgress(),
                        (d) => false,
                        callback
            );
        }

        public void MonitorServiceUntilStatusChange(Biller biller, Action<ActiveSyncStatus> callback)
        {
            // The status is captured now, so any later change of SyncStatus, not only completion,
            // satisfies the predicate.
            var status = biller.SyncStatus;
            this.MonitorService(
                        new ActiveSyncData(biller),
                        (d) => status != d.SyncStatus,
                        (d) => d.Duration >= ActiveSyncManager.SyncTimeout,  
                        callback
            );
        }
        
        private void MonitorService(ActiveSyncData data, Predicate<ActiveSyncData> completion, Predicate<ActiveSyncData> timeout, Action<ActiveSyncStatus> callback)
        {
            // If we're already monitoring this biller, just add another callback and return.
            var existingSync = this.activeSyncs.FirstOrDefault((a) => a.ServiceId == data.ServiceId);
            // When a second request comes in for the same ServiceId, it attaches to the existing
            // watch, so no duplicate refresh loop is started. Its own data object is dropped, so
            // the timeout counts from the first request.
            if (existingSync != null)
            {
                client.Logger.LogWarning("ActiveSyncManager", "Already monitoring biller. ID={0}", data.ServiceId);
                existingSync.AddCallback(new ActiveSyncCallback(callback, completion, timeout));
                return;
            }

            // If the biller is still syncing, add it to the active syncs and schedule a refresh.
            if (data.GetIsSyncInProgress())
            {
                client.Logger.LogInfo("ActiveSyncManager", "Monitoring initiated. Biller={0} ID={1} SyncStatus={2}", data.DisplayName, data.ServiceId, data.SyncStatus);
                // The data is registered before the shards are marked and the refresh is
                // scheduled, so that a request for the same ServiceId arriving meanwhile finds the
                // existing watch.
                data.AddCallback(new ActiveSyncCallback(callback, completion, timeout));
                this.activeSyncs.Add(data);
                this.UpdateBalanceShards(data);
                this.ScheduleRefresh(data);
                return;
            }

            // If the biller is not syncing, invoke the callback immediately.
            client.Logger.LogInfo("ActiveSyncManager", "Attempting to monitor biller that is not syncing. Biller={0} ID={1} SyncStatus={2}", data.DisplayName, data.ServiceId, data.SyncStatus);
            // For a biller that is not syncing, the caller still gets a single Completed, and
            // nothing is registered.
            callback?.Invoke(ActiveSyncStatus.Completed);   
        }

        /// <summary>
        /// Marks every cached shard of this service as syncing, so that callers reading the ranges
        /// see the sync immediately.
        /// </summary>
        private void UpdateBalanceShards(ActiveSyncData data)
        {
            // Update the balance shard on any balance shard range that contains a shard for the service being synced.
            foreach (var range in client.BalanceShardRanges)
            {
                // ToArray takes a snapshot of the matching shards before they are modified.
                foreach (var shard in range.Shards.Where((s) => s.ServiceId == data.ServiceId).ToArray())
                {
                    shard.SyncInProgress = DateTime.UtcNow;
                    shard.SyncStatus = SyncStatus.InProgress;

                    // Setting this to the min value will force the SDK to refresh the balance shard after it syncs. Normally, 
                    // the shard will only be refreshed when the updated version of the parent range is sent from the server.
                    shard.Updated = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// One step of the refresh loop, which re-arms itself through Scheduler.Defer with an
        /// interval set by Delay. It stops once no callbacks remain or the sync is no longer
        /// running.
        /// </summary>
        private void ScheduleRefresh(ActiveSyncData data)
        {
            // Invoke any completion callbacks that are timed out and remove them.
            this.InvokeTimedOutCompletionCallbacks(data);

            // If there are no completion callbacks left after invoking those that are timed out, the sync is terminated. This can occur if the timeout 
            // thresholds are exceeded without a change to the biller's sync status. This is the primary way in which we detect failed syncs.
            if (!data.HasCallbacks())
            {
                client.Logger.LogInfo("ActiveSyncManager", "All monitoring callbacks timed out. Biller={0} ID={1} SyncStatus={2}", data.DisplayName, data.ServiceId, data.SyncStatus);
                return;
            }
            
            // If the biller's status is "InProgress", schedule another refresh. We do this regardless of cached copies being available because of the
            // short delay associated with the refresh. We want to avoid the complexity and potential logical errors involved in tracking and invoking
            // on different threads.
            if (data.GetIsSyncInProgress())
            {
                // Every refreshed state is pushed as InProgress. Callbacks whose completion
                // predicate holds receive it and are removed, and the rest stay registered.
                client.RefreshService(true, data.ServiceId, (error) =>
                {
                    // If the service cannot be found, invoke the completion callback with the removed status.
                    if (error != null && error.Code == "ResourceNotFound")
                    {
                        client.Logger.LogWarning("ActiveSyncManager", "Biller was removed during sync. ID={0}", data.ServiceId);
                        this.InvokeCompletionCallbacks(data, ActiveSyncStatus.Removed);
                        return;
                    }

                    // If the service was not removed, but we don't have an associated biller, try to find it and associate it so the sync can advance.
                    if (!data.HasAssociatedBiller())
                    {
                        // For a watch begun from a shard, the biller becomes known only once the
                        // refresh has loaded it. After it is associated, SyncStatus and
                        // in-progress come from the biller and no longer from fixed values.
                        var biller = client.Billers.GetById(data.ServiceId);
                        if (biller != null)
                        {
                            data.AssociateBiller(biller);
                        }
                    }

                    // Notify any interested listeners that the biller is updated.
                    this.InvokeCompletionCallbacks(data, ActiveSyncStatus.InProgress);
                    if (data.HasCallbacks())
                    {
                        // The delay is read again on each pass, so polling slows as the sync runs
                        // longer.
                        Scheduler.Defer(data.Delay, () => this.ScheduleRefresh(data));
                    }
                    else
                    {
                        client.Logger.LogInfo("ActiveSyncManager", "All monitoring callbacks completed. Biller={0} ID={1} SyncStatus={2}", data.DisplayName, data.ServiceId, data.SyncStatus);
                    }
                });
            }
            // Once the biller's status is no longer "InProgress", the monitoring is complete. Immediately invoke any remaining completion callbacks 
            // with the completed status.
            else
            {
                this.InvokeCompletionCallbacks(data, ActiveSyncStatus.Completed);
                client.Logger.LogInfo("ActiveSyncManager", "Sync completed. Biller={0} ID={1} SyncStatus={2}", data.DisplayName, data.ServiceId, data.SyncStatus);
            }
        }
        
        /// <summary>
        /// Runs before each refresh, so a callback can get TimedOut without any further network
        /// call. Looping over a copied array allows removal while iterating.
        /// </summary>
        private void InvokeTimedOutCompletionCallbacks(ActiveSyncData data)
        {
            // If a completion callback has timed out, invoke it with the "TimedOut" status and remove it from the sync.
            foreach (var callback in data.GetCallbacks())
            {
                if (callback.Timeout(data))
                {
                    var activeCallback = callback.Callback;
                    // The callback is removed before it is invoked, so one that calls back into
                    // the manager cannot be invoked a second time.
                    data.RemoveCallback(callback);
                    activeCallback?.Invoke(ActiveSyncStatus.TimedOut);
                }
            }

            // If there are no completion callbacks left after invoking those that are timed out, the sync is terminated.
            if (!data.HasCallbacks())
            {
                this.activeSyncs.Remove(data);
            }
        }
        
        private void InvokeCompletionCallbacks(ActiveSyncData data, ActiveSyncStatus status)
        {
            // Immediately refresh any balance shard ranges that were potentially updated by the sync. This will silently refresh
            // the balance shards if they are not already being refreshed.
            if (status == ActiveSyncStatus.Completed || status == ActiveSyncStatus.Removed)
            {
                // Only ranges holding a shard of this service are refreshed, and each Type only
                // once. The refresh results are ignored.
                foreach (var type in client.BalanceShardRanges.Where((r) => r.Shards.Contains((s) => s.ServiceId == data.ServiceId)).Select((r) => r.Type).Distinct())
                {
                    client.RefreshBalanceShardRange(true, type, (error, cached) => { });
                }
                client.RefreshAccounts(true, (error) => { });
                client.RefreshNotifications(true, (error) => { });
            }

            // If a completion callback has completed, invoke it with the specified status and remove it from the sync.
            foreach (var callback in data.GetCallbacks())
            {
                // A final status such as Completed or Removed ends every callback. InProgress ends
                // only those whose completion predicate is already satisfied.
                if (status != ActiveSyncStatus.InProgress || callback.Completion(data))
                {
                    var activeCallback = callback.Callback;
                    data.RemoveCallback(callback);
                    activeCallback?.Invoke(status);
                }
            }

            // If there are no completion callbacks left after invoking those that are complete, the sync is terminated.
            if (!data.HasCallbacks())
            {
                // Unregistering lets a later request for the same ServiceId start a new watch
                // instead of attaching to a finished one.
                this.activeSyncs.Remove(data);
            }
        }
        
        /// <summary>
        /// Applies only to watches started with MonitorServiceUntilStatusChange. It is also the age
        /// at which Delay goes from 2.5 to 5 seconds.
        /// </summary>
        private static readonly TimeSpan SyncTimeout = TimeSpan.FromSeconds(70);
        
        private class ActiveSyncCallback
        {
            private Action<ActiveSyncStatus> callback;

            private Predicate<ActiveSyncData> completion;

            private Predicate<ActiveSyncData> timeout;

            public ActiveSyncCallback(Action<ActiveSyncStatus> callback, Predicate<ActiveSyncData> completion, Predicate<ActiveSyncData> timeout)
            {
                this.callback = callback;
                this.completion = completion;
                this.timeout = timeout;
            }

            public Action<ActiveSyncStatus> Callback
            {
                get { return this.callback; }
            }

            public Predicate<ActiveSyncData> Completion
            {
                get { return this.completion; }
            }
            
            public Predicate<ActiveSyncData> Timeout
            {
                get { return this.timeout; }
            }
        }


        /// <summary>
        /// State for one watched service. It is built from either a biller or a shard, and a biller
        /// may be attached later. The start time is set at construction.
        /// </summary>
        private class ActiveSyncData
        {
            private Biller biller;
            private Shard shard;
            private List<ActiveSyncCallback> callbacks;
            private DateTime start;

            public ActiveSyncData(Biller biller)
                :this()
            {
                this.biller = biller;
            }

            public ActiveSyncData(Shard shard)
                :this()
            {
                this.shard = shard;
            }

            private ActiveSyncData()
            {
                this.callbacks = new List<ActiveSyncCallback>();
                this.start = DateTime.UtcNow;
            }

            public String DisplayName
            {
                get 
                { 
                    if (this.biller != null)
                    {
                        return this.biller.DisplayName; 
                    }
                    else if (this.shard != null)
                    {
                        return this.shard.DisplayName;
                    }
                    return null;
                }
            }

            public String ServiceId
            {
                get
                {
                    if (this.biller != null)
                    {
                        return this.biller.Id;
                    }
                    else if (this.shard != null)
                    {
                        return this.shard.ServiceId;
                    }
                    return null;
                }
            }

            public SyncStatus SyncStatus
            {
                get
                {
                    if (this.biller != null)
                    {
                        return this.biller.SyncStatus;
                    }
                    else if (this.shard != null)
                    {
                        // Without a biller, a shard-based watch reports InProgress. This keeps the
                        // loop going until a refresh associates the biller.
                        return SyncStatus.InProgress;
                    }
                    return SyncStatus.Unknown;
                }
            }
            
            public TimeSpan Delay
            {
                get
                {
                    // Polling starts at 2.5 seconds, then goes to 5 seconds from 70 seconds of
                    // age, then 30 seconds from 300 seconds. For example, a sync 100 seconds old
                    // is polled every 5 seconds.
                    var duration = DateTime.UtcNow - this.start;
                    if (duration.TotalSeconds >= 300)
                    {
                        return TimeSpan.FromSeconds(30);
                    }
                    else if (duration >= SyncTimeout)
                    {
                        return TimeSpan.FromSeconds(5);
                    }
                    else
                    {
                        return TimeSpan.FromMilliseconds(2500);
                    }
                }
            }

            public TimeSpan Duration
            {
                get { return DateTime.UtcNow - this.start; }
            }

            public void AddCallback(ActiveSyncCallback callback)
            {
                this.callbacks.Add(callback);
            }

            public void RemoveCallback(ActiveSyncCallback callback)
            {
                this.callbacks.Remove(callback);
            }

            public ActiveSyncCallback[] GetCallbacks()
            {
                // A copy is returned, so callers can remove callbacks while they iterate over it.
                return this.callbacks.ToArray();
            }

            public bool HasCallbacks()
            {
                return this.callbacks.Count > 0;
            }

            public bool GetIsSyncInProgress()
            {
                if (this.biller != null)
                {
                    return this.biller.GetIsSyncInProgress();
                }
                else if (this.shard != null)
                {
                    return true;
                }
                return false;
            }

            public bool HasAssociatedBiller()
            {
                return this.biller != null;
            }

            public void AssociateBiller(Biller biller)
            {
                this.biller = biller;
            }
        }
    }
}
