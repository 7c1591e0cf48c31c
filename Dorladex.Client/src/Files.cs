/*
 * Keeps cached data for shard ranges, paydays, session, settings and update in memory, each tied
 * to its own .dat file through the CacheFile base classes, together with a logger and cloud and
 * local backup objects. The two collection files look up each incoming item by month or by id,
 * then add it or merge it into the held Item. The single-object files merge into Item or replace
 * it. SaveAsync runs at most once per call, and only when something changed. The load hooks fold
 * what was read into the current Item, and the delete hooks clear it or reset it.
 */
using System;
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;

namespace Dorladex
{
    class ShardRangeCollectionFile : CollectionCacheFile<ShardRangeCollection, ShardRange>
    {
        public ShardRangeCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "shards.dat", new ShardRangeCollection()) { }

        public void UpdateShard(ShardRange range, Shard shard)
        {
            SaveAsync();
        }

        protected override void OnRemove(ICollection<ShardRange> ranges) => throw new NotSupportedException();

        protected override void OnMerge(ICollection<ShardRange> ranges) => throw new NotSupportedException();

        /// <summary>
        /// Builds a whole batch before saving. For example, two ranges for months not yet held are
        /// both added, and SaveAsync runs only once, after the loop.
        /// </summary>
        protected override void OnAddOrUpdate(ICollection<ShardRange> ranges)
        {
            var modified = false;

            foreach (var range in ranges)
            {
                // Ranges are matched by year and month. An incoming range for the same month
                // merges into the stored one instead of being added again.
                var item = Item.GetByDate(range.Year, range.Month);

                if (item == null)
                {
                    Item.Add(range);
                    modified = true;
                }
                else
                {
                    // The comparison is taken before Merge, while the stored item still holds its
                    // old values.
                    var compareResult = item.CompareTo(range);

                    if (item.Merge(range))
                    {
                        // If the two items compared unequal, the stored item is removed and added
                        // again after the merge. This way the collection receives it with its
                        // merged values, not with the values it was first added with.
                        if (compareResult != 0)
                        {
                            Item.Remove(item);
                            Item.Add(item);
                        }

                        modified = true;
                    }
                }
            }

            if (modified)
                SaveAsync();
        }

        protected override void OnLoad(ShardRangeCollection item) => Item.AddRange(item);

        protected override void OnDelete() => Item.Clear();
    }

    class PaydayCollectionFile : CollectionCacheFile<PaydayCollection, Payday>
    {
        public PaydayCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "paydays.dat", new PaydayCollection()) { }

        /// <summary>
        /// Saves only when the collection's Merge reports a change.
        /// </summary>
        protected override void OnMerge(ICollection<Payday> paydays)
        {
            if (Item.Merge(paydays))
                SaveAsync();
        }

        protected override void OnRemove(ICollection<Payday> paydays)
        {
            var modified = false;

            foreach (var model in paydays)
            {
                // Remove returning false for a payday that isn't held leaves modified unchanged,
                // so removing only unknown paydays writes nothing.
                if (Item.Remove(model))
                    modified = true;
            }

            if (modified)
                SaveAsync();
        }

        protected override void OnAddOrUpdate(ICollection<Payday> paydays)
        {
            var modified = false;

            foreach (var payday in paydays)
            {
                // Paydays are matched by Id. The add, merge and re-insert steps that follow work
                // the same way as in the shard file.
                var item = Item.GetById(payday.Id);

                if (item == null)
                {
                    Item.Add(payday);
                    modified = true;
                }
                else
                {
                    var compareResult = item.CompareTo(payday);

                    if (item.Merge(payday))
                    {
                        if (compareResult != 0)
                        {
                            Item.Remove(item);
                            Item.Add(item);
                        }

                        modified = true;
                    }
                }
            }

            if (modified)
                SaveAsync();
        }

        /// <summary>
        /// Loaded items are appended to the current collection rather than replacing it.
        /// </summary>
        protected override void OnLoad(PaydayCollection item) => Item.AddRange(item);

        protected override void OnDelete() => Item.Clear();
    }

    class SessionFile : CacheFile<Session>
    {
        /// <summary>
        /// Version mismatches in the stored file are ignored. Both cloud and key-value backup are
        /// switched on for the session.
        /// </summary>
        public SessionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "session.dat", new Session(), DorladexFileSerializerVersionMismatchHandling.Ignore)
        {
            IsCloudBackupEnabled = true;
            IsKeyValueBackupEnabled = true;
        }

        public void Merge(Session session)
        {
            if (Item.Merge(session))
                SaveAsync();
        }

        /// <summary>
        /// Merges the loaded session into the current Item rather than replacing it, so values set
        /// before loading go through Session.Merge.
        /// </summary>
        protected override void OnLoad(Session item) => Item.Merge(item);

        protected override void OnDelete() => Item = new Session();
    }

    class SettingsFile : CacheFile<Settings>
    {
        /// <summary>
        /// Only cloud backup is switched on here, with no key-value backup.
        /// </summary>
        public SettingsFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "settings.dat", new Settings(), DorladexFileSerializerVersionMismatchHandling.Ignore)
        {
            IsCloudBackupEnabled = true;
        }

        public void Merge(Settings settings)
        {
            if (Item.Merge(settings))
                SaveAsync();
        }

        protected override void OnLoad(Settings item) => Item.Merge(item);

        protected override void OnDelete() => Item = new Settings();
    }

    class UpdateFile : CacheFile<Update>
    {
        /// <summary>
        /// Starts with a null Item, so no update is held until one is loaded or set.
        /// </summary>
        public UpdateFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "update.dat", null, DorladexFileSerializerVersionMismatchHandling.Ignore) { }

        public void Update(Update update)
        {
            // Saves only when the new value differs by the != comparison, so passing the same
            // update again writes nothing.
            if (Item != update)
            {
                Item = update;
                SaveAsync();
            }
        }

        protected override void OnLoad(Update update) => Item = update;

        protected override void OnDelete() => Item = null;
    }

    static class ListExtensions
    {
        /// <summary>
        /// Returns a snapshot of the list and then empties it. An empty list gives an empty array.
        /// </summary>
        public static T[] Reset<T>(this System.Collections.Generic.List<T> list)
        {
            var arr = list.ToArray();
            list.Clear();
            return arr;
        }
    }
}
