namespace Dorladex.Backup
{
    using System;
    using Dorladex.Logging;
    using Dorladex.Scheduling;
    
    /// <summary>
    /// Provides a platform neutral interface for controlling the backup and restore behavior. Actual
    /// implementations are provided by client platform assemblies that need them. 
    /// </summary>
    internal abstract class DorladexCloudBackup
    {
        /// <summary>
        /// Initializes a new instance of DorladexCloudBackup.
        /// </summary>
        protected DorladexCloudBackup()
            : base()
        {
        }
    
        /// <summary>
        /// Creates a platform-specific backup that uses cloud-based backup features.
        /// </summary>
        /// <param name="client">
        /// The client to attach to.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <returns>
        /// A platform-specific backup.
        /// </returns>
        public static DorladexCloudBackup CreateBackup(DorladexClient client, DorladexLogger logger)
        {
            // This always returns the Android cloud backup. The client is passed along so restore
            // failures can be reported on it.
            return new AndroidBackup(client, logger);
        }
    
        /// <summary>
        /// Gets a value indicating whether backup is supported or not.
        /// </summary>
        /// <returns>
        /// true when supported; otherwise, false.
        /// </returns>
        public virtual bool IsSupported()
        {
            // The base reports no support. Callers should check this before calling Backup or
            // Restore.
            return false;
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
        public virtual void Backup(string file, Action<bool> callback)
        {
        }
    
        /// <summary>
        /// Restores the specified file.
        /// </summary>
        /// <param name="file">
        /// The file to restore,
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when the restore is complete.
        /// </param>
        public virtual void Restore(string file, Action<bool> callback)
        {
            // The default restore throws rather than reporting false through the callback.
            throw new NotSupportedException();
        }
    
        /// <summary>
        /// Runs the specified call back on the application's UI thread.
        /// </summary>
        /// <param name="callback">
        /// The callback to run.
        /// </param>
        protected void Defer(Action callback)
        {
            // Callbacks are deferred through the scheduler instead of being invoked directly. Per
            // the summary, this places them on the UI thread.
            Scheduler.Defer(callback);
        }
    }
}
