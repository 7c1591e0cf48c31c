namespace Dorladex.Backup
{
    using System;
    using Dorladex.Logging;
    using Dorladex.Scheduling;
    
    /// <summary>
    /// Provides a platform neutral interface for controlling the backup and restore behavior. Actual
    /// implementations are provided by client platform assemblies that need them. 
    /// </summary>
    internal abstract class DorladexLocalBackup
    {
        /// <summary>
        /// Initializes a new instance of DorladexLocalBackup.
        /// </summary>
        protected DorladexLocalBackup()
            : base()
        {
        }
    
        /// <summary>
        /// Creates a platform-specific backup that uses local-device backup features.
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
        public static DorladexLocalBackup CreateBackup(DorladexClient client, DorladexLogger logger)
        {
            // The client argument is not used by the local backup; only the logger is passed on.
            return new SharedPreferencesBackup(logger);
        }
    
        /// <summary>
        /// Gets a value indicating whether backup is supported or not.
        /// </summary>
        /// <returns>
        /// true when supported; otherwise, false.
        /// </returns>
        public virtual bool IsSupported()
        {
            // The base reports no support. Subclasses that store data override this.
            return false;
        }
    
        /// <summary>
        /// Backs up the specified file.
        /// </summary>
        /// <param name="file">
        /// The file to back up.
        /// </param>
        /// <param name="item">
        /// The item to backup.
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when back up is complete.
        /// </param>
        public virtual void Backup(string file, object item, Action<bool> callback)
        {
        }
    
        /// <summary>
        /// Restores the specified file.
        /// </summary>
        /// <param name="file">
        /// The file to restore,
        /// </param>
        /// <param name="item">
        /// The item to restore.
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when the restore is complete.
        /// </param>
        public virtual void Restore(string file, object item, Action<bool> callback)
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
            Scheduler.Defer(callback);
        }
    }
}
