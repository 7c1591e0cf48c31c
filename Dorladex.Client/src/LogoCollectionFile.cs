namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of logo cache files.
	/// </summary>
	class LogoCollectionFile : CollectionCacheFile<LogoCollection, Logo>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LogoCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public LogoCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "logos.dat", new LogoCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="logos">The logos.</param>
		protected override void OnMerge(ICollection<Logo> logos)
		{
			// A save is queued only when the merge changed the collection.
			if (Item.Merge(logos))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="logos">The logos.</param>
		protected override void OnRemove(ICollection<Logo> logos)
		{
			// Removed logos are saved once per batch; logos not found are ignored.
			var saveRequired = false;
			foreach (var logo in logos)
				if (Item.Remove(logo))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="logos">The logos.</param>
		protected override void OnAddOrUpdate(ICollection<Logo> logos)
		{
			var saveRequired = false;
			foreach (var logo in logos)
			{
				// Matched by Id; a new Id is added.
				var existingLogo = Item.GetById(logo.Id);
				if (existingLogo == null)
				{
					Item.Add(logo);
					saveRequired = true;
				}
				else if (existingLogo.Merge(logo))
				{
					saveRequired = true;
				}
			}
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected override void OnLoad(LogoCollection item)
		{
			// Adds into the existing collection so earlier references to Item stay valid.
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
