namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;

	/// <summary>
	/// Represents a cached file that stores a collection of items.
	/// </summary>
	/// <typeparam name="T">The type of collection contained in the file.</typeparam>
	/// <typeparam name="U">The type of item contained in the collection.</typeparam>
	abstract class CollectionCacheFile<T, U> : CacheFile<T>
		where T : ICollection<U>, new()
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionCacheFile{T,U}"/> class.
		/// </summary>
		/// <param name="logger">The logger to use.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		/// <param name="file">The file to manage.</param>
		/// <param name="item">The item to use if loading fails.</param>
		protected CollectionCacheFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal, string file, T item)
			: base(logger, backupCloud, backupLocal, file, item)
		{
		}

		/// <summary>
		/// Asynchronously operates on the specified items, adding or updating any as required.
		/// </summary>
		/// <param name="items">The items to operate on.</param>
		public void Add(ICollection<U> items)
		{
			// While the file is not loaded, the change is applied only after loading, so it is not
			// lost under data read later from disk.
			if (IsLoaded)
				OnAddOrUpdate(items);
			else
				LoadAsync(() => OnAddOrUpdate(items));
		}

		/// <summary>
		/// Asynchronously removes the specified items.
		/// </summary>
		/// <param name="items">The items to operate on.</param>
		public void Remove(ICollection<U> items)
		{
			if (IsLoaded)
				OnRemove(items);
			else
				LoadAsync(() => OnRemove(items));
		}

		/// <summary>
		/// Merges the specified items by combining all and replacing duplicates.  Notifications are called even if duplicates are found and
		/// nothing is updated.
		/// </summary>
		/// <param name="items">The items to merge.</param>
		public void Merge(ICollection<U> items)
		{
			if (IsLoaded)
				OnMerge(items);
			else
				LoadAsync(() => OnMerge(items));
		}

		/// <summary>
		/// Updates the specified item by adding new or updating existing.  Notifications are only called if changes are made.
		/// </summary>
		/// <param name="items">The items to update.</param>
		public void Update(ICollection<U> items)
		{
			// Same path as Add; both add new items and update existing ones.
			if (IsLoaded)
				OnAddOrUpdate(items);
			else
				LoadAsync(() => OnAddOrUpdate(items));
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="items">The items to operate on.</param>
		protected abstract void OnMerge(ICollection<U> items);

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="items">The items to operate on.</param>
		protected abstract void OnRemove(ICollection<U> items);

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="items">The items to operate on.</param>
		protected abstract void OnAddOrUpdate(ICollection<U> items);
	}
}
