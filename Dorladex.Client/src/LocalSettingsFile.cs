namespace Dorladex
{
	using Backup;
	using Logging;
	using Models;
	using Serialization;

	/// <summary>
	/// Represents a cached file containing a hidden <see cref="LocalSettings" />.
	/// </summary>
	class LocalSettingsFile : CacheFile<LocalSettings>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LocalSettingsFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public LocalSettingsFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "local.dat", new LocalSettings(), DorladexFileSerializerVersionMismatchHandling.Ignore)
		{
			// Only this file turns backups on, so it is the only one that can restore from
			// key/value or cloud backup.
			IsCloudBackupEnabled = true;
			IsKeyValueBackupEnabled = true;
		}

		/// <summary>
		/// Merges the specified settings.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void Merge(LocalSettings settings)
		{
			// Saves only when Merge reports a change; an identical settings object writes nothing.
			if (Item.Merge(settings))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item has been restored from a backup.  This might be because the cache file failed to load or because
		/// the cache file doesn't exist.
		/// </summary>
		/// <param name="item">The item if any that was restored.</param>
		protected override void OnRestore(LocalSettings item)
		{
			// The cached part is reset before merging, so only the backed-up settings carry into
			// this device's state.
			item.ResetCache();
			// Unlike OnLoad, this goes through Merge and queues a save, so the restored settings
			// are written to a local file.
			Merge(item);
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected override void OnLoad(LocalSettings item)
		{
			// Merged into the default settings instead of replacing them, so defaults stay for
			// values the file lacks. No save is made here.
			Item.Merge(item);
		}

		/// <summary>
		/// Handles the case where the item is being deleted from disk.
		/// </summary>
		protected override void OnDelete()
		{
			// Replaced with a new instance, so code holding the old Item keeps the old settings.
			Item = new LocalSettings();
		}
	}
}
