namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of biller cached files.
	/// </summary>
	class BillerCollectionFile : CollectionCacheFile<BillerCollection, Biller>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BillerCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public BillerCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "billers.dat", new BillerCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="billers">The billers.</param>
		protected override void OnRemove(ICollection<Biller> billers)
		{
			// One save covers all removed billers; unknown ones are skipped.
			var saveRequired = false;
			foreach (var biller in billers)
				if (Item.Remove(biller))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="billers">The billers.</param>
		protected override void OnMerge(ICollection<Biller> billers)
		{
			// The merge is left to the collection; no change means no save.
			if (Item.Merge(billers))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="billers">The billers.</param>
		protected override void OnAddOrUpdate(ICollection<Biller> billers)
		{
			var saveRequired = false;
			foreach (var biller in billers)
			{
				// Billers are matched by Id; an unknown Id is added as new.
				var existingBiller = Item.GetById(biller.Id);
				if (existingBiller == null)
				{
					Item.Add(biller);
					saveRequired = true;
				}
				else
				{
					// The order is taken before Merge changes the existing biller.
					var originalOrder = existingBiller.CompareTo(biller);
					if (existingBiller.Merge(biller))
					{
						// Remove and re-add so the collection can place the biller again once its
						// sort order changed.
						if (originalOrder != 0)
						{
							Item.Remove(existingBiller);
							Item.Add(existingBiller);
						}
						saveRequired = true;
					}
				}
			}
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected override void OnLoad(BillerCollection item)
		{
			// Adds into the existing instance so earlier holders of Item see the loaded billers.
			Item.AddRange(item);
		}

		/// <summary>
		/// Handles the case where the item is being deleted from disk.
		/// </summary>
		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
