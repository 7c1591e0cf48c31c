/*
 * Keeps the coupon collection stored as "coupons.dat" in step with incoming changes. Each hook
 * edits the shared Item collection in place and calls SaveAsync only when something actually
 * changed. Loading appends to the existing collection and deleting clears it, so the same
 * collection object stays in use.
 */
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Serialization;

namespace Dorladex
{
    internal class CouponCollectionFile : CollectionCacheFile<CouponCollection, Coupon>
    {
        // Constructors
        public CouponCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
            : base(logger, backupCloud, backupLocal, "coupons.dat", new CouponCollection())
        {
        }

        // Overrides
        protected override void OnMerge(ICollection<Coupon> coupons)
        {
            if (Item.Merge(coupons))
                SaveAsync();
        }
        protected override void OnRemove(ICollection<Coupon> coupons)
        {
            // A coupon that is not present is ignored, and one save covers the whole batch.
            bool changed = false;
            foreach (Coupon coupon in coupons)
                if (Item.Remove(coupon))
                    changed = true;
            if (changed)
                SaveAsync();
        }
        protected override void OnAddOrUpdate(ICollection<Coupon> coupons)
        {
            bool changed = false;

            // Add anything new
            foreach (Coupon coupon in coupons)
            {
                Coupon existing = Item.GetById(coupon.Id);
                if (existing == null)
                {
                    Item.Add(coupon);
                    changed = true;
                }
                else
                {
                    // Compared before Merge because Merge alters existing. A nonzero result means
                    // the incoming copy compares differently, and after a successful merge the
                    // object is removed from Item and added back.
                    int comparisonValue = existing.CompareTo(coupon);
                    if(existing.Merge(coupon))
                    {
                        if (comparisonValue != 0)
                        {
                            Item.Remove(existing);
                            Item.Add(existing);
                        }
                        changed = true;
                    }
                }
            }

            // Save if changed
            if (changed)
                SaveAsync();
        }
        /// <summary>
        /// Adds the loaded coupons to whatever Item already holds rather than replacing it.
        /// </summary>
        protected override void OnLoad(CouponCollection item)
        {
            Item.AddRange(item);
        }
        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
