namespace Dorladex.Backup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Content;
    using Dorladex.Logging;
    using Dorladex.Models;
    
    /// <summary>
    /// Implementation of local backup based on SharedPreferences. Intended for use
    /// on certain OEM platforms until backup is better supported
    /// </summary>
    internal sealed class SharedPreferencesBackup : DorladexLocalBackup
    {
        private DorladexLogger logger;
    
        /// <summary>
        /// Initializes a new instance of SharedPreferencesBackup.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public SharedPreferencesBackup(DorladexLogger logger)
            : base()
        {
            this.logger = logger;
        }
    
        /// <summary>
        /// Gets a value indicating whether backup is supported or not.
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
        /// <param name="item">
        /// The item to backup.
        /// </param>
        /// <param name="callback">
        /// The callback to invoke when back up is complete.
        /// </param>
        public override void Backup(string file, object item, Action<bool> callback)
        {
            this.logger.LogInfo("SharedPreferencesBackup", "Backup() called. File={0}", file);
    
            // An exact type match is required, so a subclass of Session is rejected. A null item
            // throws here, before the try block.
            if (item.GetType() == typeof(Session))
            {
                try
                {
                    Session session = (Session)item;
    
                    ISharedPreferencesEditor editor = global::Android.App.Application.Context.GetSharedPreferences(file, FileCreationMode.Private).Edit();
                    // Clear removes keys from earlier backups in this preferences file, so it
                    // holds only the current session.
                    editor.Clear();
                    // The "_" key marks a completed backup. Restore checks for it to decide
                    // whether the file exists.
                    editor.PutString("_", "true");
                    editor.PutString("device_id", session.DeviceId);
                    editor.PutString("device_key", session.DeviceKey);
                    editor.PutString("device_sck", session.DeviceSecurityCodeKey);
                    editor.PutString("uid", session.UserId);
                    // Commit writes synchronously, so the data is stored before success is
                    // reported.
                    editor.Commit();
    
                    this.logger.LogInfo("SharedPreferencesBackup", "File saved. File={0}", file);
    
                    // Every outcome reports through Defer, so the callback never runs inside this
                    // call.
                    this.Defer(() =>
                    {
                        callback(true);
                    });
                }
                catch (Exception ex)
                {
                    this.logger.LogException("SharedPreferencesBackup", ex, "Backup failed with exception. File={0}", file);
    
                    this.Defer(() =>
                    {
                        callback(false);
                    });
                }
            }
            else
            {
                this.logger.LogInfo("SharedPreferencesBackup", "Backup not supported for type. File={0}", file);
    
                this.Defer(() =>
                {
                    callback(false);
                });
            }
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
        public override void Restore(string file, object item, Action<bool> callback)
        {
            this.logger.LogInfo("SharedPreferencesBackup", "Restore() called. File={0}", file);
    
            if (item.GetType() == typeof(Session))
            {
                try
                {
                    ISharedPreferences preferences = global::Android.App.Application.Context.GetSharedPreferences(file, FileCreationMode.Private);
                    // Without the "_" marker, the file is treated as absent and no session field
                    // is changed.
                    if (preferences.Contains("_"))
                    {
                        // The cast to string throws if any stored value is not a string. A key
                        // missing from the preferences throws at the indexing below. Both end in
                        // the catch and report false.
                        Dictionary<string, string> data = preferences.All.ToDictionary(kvp => kvp.Key, kvp => (string)kvp.Value);
    
                        // The fields are assigned one by one. A failure partway through leaves the
                        // session partly restored while reporting false.
                        Session session = (Session)item;
                        session.DeviceId = data["device_id"];
                        session.DeviceKey = data["device_key"];
                        session.DeviceSecurityCodeKey = data["device_sck"];
                        session.UserId = data["uid"];
    
                        this.logger.LogInfo("SharedPreferencesBackup", "File restored. File={0}", file);
    
                        this.Defer(() =>
                        {
                            callback(true);
                        });
                    }
                    else
                    {
                        this.logger.LogInfo("SharedPreferencesBackup", "File does not exist. File={0}", file);
    
                        this.Defer(() =>
                        {
                            callback(false);
                        });
                    }
                }
                catch (Exception ex)
                {
                    this.logger.LogException("SharedPreferencesBackup", ex, "Failed to restore file. File={0}", file);
    
                    this.Defer(() =>
                    {
                        callback(false);
                    });
                }
            }
            else
            {
                this.logger.LogInfo("SharedPreferencesBackup", "Backup not supported for type. File={0}", file);
    
                this.Defer(() =>
                {
                    callback(false);
                });
            }
        }
    }
}
