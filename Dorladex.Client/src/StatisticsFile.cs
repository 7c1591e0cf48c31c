/*
 * Persists a single Statistics object as "statistics.dat", passing Ignore as the version-mismatch
 * handling. Merge saves only when Item.Merge reports a change. Loading merges the stored values
 * into the current object, and deleting swaps in a fresh instance.
 */
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;

namespace Dorladex
{
    internal class StatisticsFile : CacheFile<Statistics>
    {
        // Constructors
        public StatisticsFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
            : base(logger, backupCloud, backupLocal, "statistics.dat", new Statistics(), DorladexFileSerializerVersionMismatchHandling.Ignore)
        {
        }

        // Methods
        public void Merge(Statistics statistics)
        {
            if (Item.Merge(statistics))
                SaveAsync();
        }

        // Overrides
        protected override void OnLoad(Statistics statistics)
        {
            Item.Merge(statistics);
        }
        protected override void OnDelete()
        {
            Item = new Statistics();
        }
    }
}
