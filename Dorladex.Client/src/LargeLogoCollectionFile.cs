/*
 * Applies the same caching pattern to the logos stored as "logos-large.dat". Each hook changes
 * Item in place and saves only when a change occurred.
 */
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;

namespace Dorladex
{
    internal class LargeLogoCollectionFile : CollectionCacheFile<LogoCollection, Logo>
    {
        // Constructors
        public LargeLogoCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
            : base(logger, backupCloud, backupLocal, "logos-large.dat", new LogoCollection())
        {
        }

        // Overrides
        protected override void OnRemove(ICollection<Logo> logos)
        {
            bool changed = false;
            foreach (Logo logo in logos)
                if (Item.Remove(logo))
                    changed = true;
            if (changed)
                SaveAsync();
        }
        protected override void OnMerge(ICollection<Logo> logos)
        {
            if (Item.Merge(logos))
                SaveAsync();
        }
        protected override void OnAddOrUpdate(ICollection<Logo> logos)
        {
            bool changed = false;

            // Add anything new
            foreach (Logo logo in logos)
            {
                // An unknown Id adds the logo. A known one is merged into the existing object,
                // which is not removed and added back, and counts as a change only if Merge says
                // so.
                Logo existing = Item.GetById(logo.Id);
                if (existing == null)
                {
                    Item.Add(logo);
                    changed = true;
                }
                else if (existing.Merge(logo))
                    changed = true;
            }

            // Save if changed
            if (changed)
                SaveAsync();
        }
        /// <summary>
        /// Appends the loaded logos to Item, and OnDelete empties that same collection.
        /// </summary>
        protected override void OnLoad(LogoCollection item)
        {
            Item.AddRange(item);
        }
        protected override void OnDelete()
        {
            this.Item.Clear();
        }
    }
}
