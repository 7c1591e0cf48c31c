/*
 * Maintains the cached messages in messages.dat by applying merge, remove and add-or-update
 * batches to Item. Each path counts a change and issues one SaveAsync at the end only if something
 * actually changed. Load appends a read collection to Item, and delete clears Item without saving.
 */
namespace Dorladex
{
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class MessageCollectionFile : CollectionCacheFile<MessageCollection, Message>
    {
        public MessageCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "messages.dat", new MessageCollection()) { }

        protected override void OnMerge(ICollection<Message> messages)
        {
            // A merge that changes nothing returns false, so no save is queued.
            if (Item.Merge(messages))
            {
                SaveAsync();
            }
        }

        protected override void OnRemove(ICollection<Message> messages)
        {
            var changed = false;
            // A message that is not in Item makes Remove return false and is ignored; any single
            // successful removal marks the batch changed.
            foreach (var message in messages)
            {
                if (Item.Remove(message))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        protected override void OnAddOrUpdate(ICollection<Message> messages)
        {
            var changed = false;
            foreach (var message in messages)
            {
                // Messages are matched by Id, so a repeated Id within one batch merges the later
                // copy into the earlier one.
                var other = Item.GetById(message.Id);
                if (other == null)
                {
                    Item.Add(message);
                    changed = true;
                }
                else
                {
                    // Comparison precedes Merge, which may modify other; a nonzero result means
                    // the stored copy is taken out and added again after merging.
                    var compare = other.CompareTo(message);
                    if (other.Merge(message))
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

        protected override void OnLoad(MessageCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
