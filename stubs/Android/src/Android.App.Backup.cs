// Stands in for Mono.Android: Android.App.Backup (BackupManager and the backup agents; the device has no backup
// transport).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.App.Backup
{
    public interface IBackupHelper : IJavaObject
    {
    }

    /// <summary>Schedules backups. The device has no backup transport, so nothing is sent and restores fail.</summary>
    public class BackupManager : Java.Lang.Object
    {
        private readonly Context context;

        public BackupManager(Context context)
        {
            this.context = context;
        }

        internal static int PendingChanges { get; private set; }

        public void DataChanged()
        {
            // Only counts the call. Android's DataChanged asks the backup service to schedule a
            // backup for the package.
            PendingChanges++;
        }

        /// <summary>Returns non-zero (an error): there is no transport to restore from.</summary>
        public int RequestRestore(RestoreObserver observer)
        {
            return -1;
        }
    }

    public abstract class RestoreObserver : Java.Lang.Object
    {
        protected RestoreObserver()
        {
        }

        protected RestoreObserver(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void RestoreStarting(int numPackages)
        {
        }

        public virtual void RestoreFinished(int error)
        {
        }
    }

    public abstract class BackupAgent : ContextWrapper
    {
        protected BackupAgent()
            : base(null)
        {
        }

        protected BackupAgent(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class BackupAgentHelper : BackupAgent
    {
        private readonly Dictionary<string, IBackupHelper> helpers = new Dictionary<string, IBackupHelper>();

        public BackupAgentHelper()
        {
        }

        protected BackupAgentHelper(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public void AddHelper(string keyPrefix, IBackupHelper helper)
        {
            helpers[keyPrefix] = helper;
        }
    }

    public class FileBackupHelper : Java.Lang.Object, IBackupHelper
    {
        /// <summary>
        /// The context is ignored. Android resolves the listed file names against that context's
        /// files folder.
        /// </summary>
        public FileBackupHelper(Context context, params string[] files)
        {
            Files = files;
        }

        internal string[] Files { get; }
    }
}
