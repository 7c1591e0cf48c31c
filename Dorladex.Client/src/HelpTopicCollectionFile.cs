/*
 * Holds the help topic cache in help.dat and applies incoming topic batches to Item. Merge, remove
 * and add-or-update each save asynchronously only when at least one topic changed. Load appends a
 * read collection to Item, and delete clears Item without saving.
 */
namespace Dorladex
{
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class HelpTopicCollectionFile : CollectionCacheFile<HelpTopicCollection, HelpTopic>
    {
        public HelpTopicCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "help.dat", new HelpTopicCollection()) { }

        protected override void OnMerge(ICollection<HelpTopic> topics)
        {
            // Item.Merge reports whether any topic changed; a false result leaves the file
            // untouched.
            if (Item.Merge(topics))
            {
                SaveAsync();
            }
        }

        protected override void OnRemove(ICollection<HelpTopic> topics)
        {
            var changed = false;
            // The changed flag collects results across the whole batch, so topics missing from
            // Item do not stop the others and at most one save is requested.
            foreach (var topic in topics)
            {
                if (Item.Remove(topic))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        protected override void OnAddOrUpdate(ICollection<HelpTopic> topics)
        {
            var changed = false;
            foreach (var topic in topics)
            {
                // Topics are matched by Id: a new Id is added outright, and a known Id is merged
                // into the stored topic.
                var other = Item.GetById(topic.Id);
                if (other == null)
                {
                    Item.Add(topic);
                    changed = true;
                }
                else
                {
                    // CompareTo runs before Merge because Merge may change other; when they
                    // differed, other is removed and re-added once it holds the merged values.
                    var compare = other.CompareTo(topic);
                    if (other.Merge(topic))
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

        protected override void OnLoad(HelpTopicCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
