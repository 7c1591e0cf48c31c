namespace Dorladex.Backup
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.App.Backup;
    using Dorladex.Logging;
    
    /// <summary>
    /// Implementation of DorladexCloudBackup for Android.
    /// </summary>
    internal sealed class AndroidBackup : DorladexCloudBackup
    {
        private readonly DorladexClient client;
        private readonly DorladexLogger logger;
        private readonly List<Action<bool>> restoreCallbacks;
        private bool restoreInProgress;
    
        /// <summary>
        /// Initializes a new instance of AndroidBackup.
        /// </summary>
        /// <param name="client">
        /// The client.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public AndroidBackup(DorladexClient client, DorladexLogger logger)
        {
            this.client = client;
            this.logger = logger;
            this.restoreCallbacks = new List<Action<bool>>();
        }
    
        /// <summary>
        /// Gets a value indicating whether backup is supported.
        /// </summary>
        /// <returns>
        /// true when supported; otherwise, false.
        /// </returns>
        public override bool IsSupported()
        {
            return true;
        }
    
        /// <summary>
        /// Backs up the specified file.
        /// </summary>
        /// <param name="file">
        /// The file to back up.
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when back up is complete.
        /// </param>
        public override void Backup(string file, Action<bool> callback)
        {
            // Unlike the local backup, this one runs the callback synchronously, on the caller's
            // thread.
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
    
            try
            {
                BackupManager manager = new BackupManager(Application.Context);
                // DataChanged only schedules a backup with the system. Success here means the
                // request was made, not that data was saved.
                manager.DataChanged();
    
                this.logger.LogInfo("AndroidBackup", "Backup triggered. File={0}", file);
                // The file name is only logged; the system backs up whatever the app's backup
                // agent provides.
                callback(true);
            }
            catch (Exception ex)
            {
                this.logger.LogException("AndroidBackup", ex, "Unable to trigger backup. File={0}", file);
                callback(false);
            }
        }
    
        /// <summary>
        /// Restores the specified file.
        /// </summary>
        /// <param name="file">
        /// The file to restore.
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when the restore is complete.
        /// </param>
        public override void Restore(string file, Action<bool> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
    
            try
            {
                // While a restore is pending, new callers join its callback list and no second
                // request is made.
                if (this.restoreInProgress)
                {
                    this.restoreCallbacks.Add(callback);
                }
                else
                {
                    // On Pie and later, restore reports false right away without calling the
                    // backup manager.
                    if (DeviceInfo.IsLevelPie)
                    {
                        this.logger.LogInfo("AndroidBackup", "Restore not available on Pie+");
                        callback(false);    
                    }
                    else
                    {
                        BackupManager manager = new BackupManager(Application.Context);
                        BackupRestoreObserver observer = new BackupRestoreObserver(this);
                        // A non-zero result means no restore is started and the observer will not
                        // report back, so the callback is answered here.
                        int result = manager.RequestRestore(observer);
                        
                        this.logger.LogInfo("AndroidBackup", "Restore requested. Result={0}", result);
                        if (result != 0)
                        {
                            // no restore
                            callback(false);
                        }
                        else
                        {
                            // The flag and the list are set only after a successful request, so
                            // the observer's completion answers every waiter.
                            this.restoreInProgress = true;
                            this.restoreCallbacks.Add(callback);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.LogException("AndroidBackup", ex, "Unable to restore backup. File={0}", file);
                // On an exception the callback gets false, but any waiters already queued stay
                // pending.
                callback(false);
            }
        }
    
        /// <summary>
        /// Completes the restore process.
        /// </summary>
        /// <param name="result">
        /// The result of the restore.
        /// </param>
        private void RestoreCompleted(int result)
        {
            this.logger.LogInfo("AndroidBackup", "Restore completed. Result={0}", result);
            
            // -1 == restore request denied, has not received an an IBackupTransport
            // -1000 == restore error, actual result code from Android
            bool succeeded = true;
            if ((result != 0)
                && (result != 1)
                && (result != -1)
                && (result != -1000))
            {
                // Codes 0, 1, -1 and -1000 are not reported as errors. Any other code is added to
                // the client's errors.
                this.client.AddError(string.Format("Restore failed. Error={0}", result));
                succeeded = false;
            }
    
            // The list is copied and cleared before the callbacks run. A callback that calls
            // Restore again then starts a new request instead of being lost in the cleared list.
            List<Action<bool>> callbacks = new List<Action<bool>>(this.restoreCallbacks);
    
            this.restoreInProgress = false;
            this.restoreCallbacks.Clear();
    
            foreach (var callback in callbacks)
            {
                // Every waiter receives false for the codes reported as errors above, and true
                // otherwise.
                callback(succeeded);
            }
        }
    
        /// <summary>
        /// Observer for restore events.
        /// </summary>
        private class BackupRestoreObserver : RestoreObserver
        {
            private readonly AndroidBackup backup;
    
            /// <summary>
            /// Initializes a new instance of BackupRestoreObserver.
            /// </summary>
            /// <param name="backup">
            /// The backup.
            /// </param>
            public BackupRestoreObserver(AndroidBackup backup)
            {
                this.backup = backup;
            }
    
            /// <summary>
            /// Notifies the observer that the restore has finished.
            /// </summary>
            /// <param name="error">
            /// If zero, the restore was successful.
            /// </param>
            public override void RestoreFinished(int error)
            {
                // The base call runs before the client is notified.
                base.RestoreFinished(error);
                this.backup.RestoreCompleted(error);
            }
        }
    }
}
