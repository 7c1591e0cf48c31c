/*
 * Caches balance shard ranges under balances.dat and matches each incoming range to the stored
 * range with the same Type, not by an id. Only add-or-update, load and delete are handled, because
 * remove and merge throw NotSupportedException. A save is requested only when a range is added or
 * a merge reports a change.
 */
namespace Dorladex
{
    using System;
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class BalanceShardRangeCollectionFile : CollectionCacheFile<BalanceShardRangeCollection, BalanceShardRange>
    {
        public BalanceShardRangeCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "balances.dat", new BalanceShardRangeCollection()) { }

        protected override void OnRemove(ICollection<BalanceShardRange> ranges)
        {
            throw new NotSupportedException();
        }

        protected override void OnMerge(ICollection<BalanceShardRange> ranges)
        {
            throw new NotSupportedException();
        }

        protected override void OnAddOrUpdate(ICollection<BalanceShardRange> ranges)
        {
            var changed = false;
            foreach (var range in ranges)
            {
                // If a batch has two ranges of the same Type, the first is added and the second is
                // merged into it.
                var other = Item.GetByType(range.Type);
                if (other == null)
                {
                    Item.Add(range);
                    changed = true;
                }
                else
                {
                    // Read before Merge can alter other; a nonzero result means the stored and
                    // incoming ranges compared unequal, so the merged range is removed and added
                    // again.
                    var compare = other.CompareTo(range);
                    if (other.Merge(range))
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

        protected override void OnLoad(BalanceShardRangeCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
