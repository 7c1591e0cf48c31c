/*
 * Keeps the reminder cache in reminders.dat in step with server batches that merge, remove or
 * add-or-update reminders in Item. Each path gathers whether anything changed and requests a
 * single asynchronous save only then. Load appends a read collection to Item, and delete clears
 * Item with no save.
 */
namespace Dorladex
{
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class ReminderCollectionFile : CollectionCacheFile<ReminderCollection, Reminder>
    {
        public ReminderCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "reminders.dat", new ReminderCollection()) { }

        protected override void OnMerge(ICollection<Reminder> reminders)
        {
            // Item.Merge does the per-reminder work and returns whether the collection changed.
            if (Item.Merge(reminders))
            {
                SaveAsync();
            }
        }

        protected override void OnRemove(ICollection<Reminder> reminders)
        {
            var changed = false;
            // Removal is tried for every reminder in the batch, and a reminder absent from Item
            // simply leaves changed as it was.
            foreach (var reminder in reminders)
            {
                if (Item.Remove(reminder))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        /// <summary>
        /// An empty batch, or one whose merges change nothing, leaves changed false and skips the
        /// save.
        /// </summary>
        protected override void OnAddOrUpdate(ICollection<Reminder> reminders)
        {
            var changed = false;
            foreach (var reminder in reminders)
            {
                // A reminder with an unknown Id is added; a known Id is merged into the stored
                // reminder instead of being replaced.
                var other = Item.GetById(reminder.Id);
                if (other == null)
                {
                    Item.Add(reminder);
                    changed = true;
                }
                else
                {
                    // Taken before Merge because Merge may change other; if the stored and
                    // incoming reminder compared unequal, the merged one is removed and added
                    // again.
                    var compare = other.CompareTo(reminder);
                    if (other.Merge(reminder))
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

        protected override void OnLoad(ReminderCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
