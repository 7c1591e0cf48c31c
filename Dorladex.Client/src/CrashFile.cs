namespace Dorladex
{
	using Backup;
	using Logging;
	using Models;
	using Serialization;

	/// <summary>
	/// Represents a cached file containing a single <see cref="Crash" />.
	/// </summary>
	class CrashFile : CacheFile<Crash>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CrashFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public CrashFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "crash.dat", null, DorladexFileSerializerVersionMismatchHandling.Ignore)
		{
		}

		/// <summary>
		/// Updates the specified <see cref="Crash"/> if required.
		/// </summary>
		/// <param name="crash">The crash.</param>
		public void Update(Crash crash)
		{
			// Compared by reference with Equals or the == operator of Crash; assigning the same
			// instance skips the save.
			if (Item != crash)
			{
				Item = crash;
				// Saved synchronously when the queue is idle.
				Save();
			}
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected override void OnLoad(Crash item)
		{
			// Replaces the item outright; the null from the constructor means no crash was
			// recorded.
			Item = item;
		}

		/// <summary>
		/// Handles the case where the item is being deleted from disk.
		/// </summary>
		protected override void OnDelete()
		{
			// Returns to the null "no crash" state used at construction.
			Item = null;
		}
	}
}
