/*
 * Holds a single crash record in crash_ex.dat. It starts as null and ignores serializer version
 * mismatches.
 */
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;

namespace Dorladex
{
	internal class ExtensionCrashFile : CacheFile<Crash>
	{
		public ExtensionCrashFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "crash_ex.dat", null, DorladexFileSerializerVersionMismatchHandling.Ignore)
		{
		}

		public void Update(Crash crash)
		{
			// Passing the record already held writes nothing; any other value replaces it and is
			// saved with Save rather than SaveAsync.
			if (Item != crash)
			{
				Item = crash;
				Save();
			}
		}

		protected override void OnLoad(Crash item)
		{
			Item = item;
		}

		protected override void OnDelete()
		{
			Item = null;
		}
	}
}
