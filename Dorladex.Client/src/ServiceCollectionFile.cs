namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of service cached files.
	/// </summary>
	class ServiceCollectionFile : CollectionCacheFile<ServiceCollection, Service>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public ServiceCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "services.dat", new ServiceCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="services">The services.</param>
		protected override void OnRemove(ICollection<Service> services)
		{
			// One save for the batch; services that are not found are ignored.
			var saveRequired = false;
			foreach (var service in services)
				if (Item.Remove(service))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="services">The services.</param>
		protected override void OnMerge(ICollection<Service> services)
		{
			// A save is queued only when the merge changed the collection.
			if (Item.Merge(services))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="services">The services.</param>
		protected override void OnAddOrUpdate(ICollection<Service> services)
		{
			var saveRequired = false;
			foreach (var service in services)
			{
				// Matched by Id; an unknown Id is added.
				var existingService = Item.GetById(service.Id);
				if (existingService == null)
				{
					Item.Add(service);
					saveRequired = true;
				}
				else
				{
					// Compared before Merge, because the merge changes the existing service.
					var originalOrder = existingService.CompareTo(service);
					if (existingService.Merge(service))
					{
						// Remove and re-add so the collection can place the service again after
						// its sort order changed.
						if (originalOrder != 0)
						{
							Item.Remove(existingService);
							Item.Add(existingService);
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
		protected override void OnLoad(ServiceCollection item)
		{
			// Adds into the existing collection so earlier holders of Item see the loaded
			// services.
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
