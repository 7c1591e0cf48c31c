/*
 * Caches suggested records in suggested.dat and applies remove, merge and add-or-update batches to
 * Item, saving asynchronously only when a batch changed something. Besides the override hooks, it
 * offers a public Clear that empties the collection and always requests a save. OnDelete also
 * empties Item but requests no save.
 */
namespace Dorladex
{
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class SuggestedRecordCollectionFile : CollectionCacheFile<SuggestedRecordCollection, SuggestedRecord>
    {
        public SuggestedRecordCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "suggested.dat", new SuggestedRecordCollection()) { }

        protected override void OnRemove(ICollection<SuggestedRecord> records)
        {
            var changed = false;
            foreach (var record in records)
            {
                // A record absent from Item is skipped; one successful removal in the batch is
                // enough to save.
                if (Item.Remove(record))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        protected override void OnMerge(ICollection<SuggestedRecord> records)
        {
            // Item.Merge returns true only if the batch changed the collection.
            if (Item.Merge(records))
            {
                SaveAsync();
            }
        }

        protected override void OnAddOrUpdate(ICollection<SuggestedRecord> records)
        {
            var changed = false;
            foreach (var record in records)
            {
                // Records are matched by Id, so two records with the same Id in one batch result
                // in one add followed by one merge.
                var other = Item.GetById(record.Id);
                if (other == null)
                {
                    Item.Add(record);
                    changed = true;
                }
                else
                {
                    // The order is read before Merge may alter other; a nonzero result means the
                    // merged record is removed and added back.
                    var compare = other.CompareTo(record);
                    if (other.Merge(record))
                    {
                        if (compare != 0)
                        {
                            Item.Remove(other);
                            Item.Add(other);
                        }
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        /// <summary>
        /// SaveAsync is called even when Item was already empty, so Clear always schedules a write
        /// of the empty collection.
        /// </summary>
        public void Clear()
        {
            Item.Clear();
            SaveAsync();
        }

        protected override void OnLoad(SuggestedRecordCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
