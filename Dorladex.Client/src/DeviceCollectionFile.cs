namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of device files.
	/// </summary>
	class DeviceCollectionFile : CollectionCacheFile<DeviceCollection, Device>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public DeviceCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "devices.dat", new DeviceCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="devices">The devices.</param>
		protected override void OnMerge(ICollection<Device> devices)
		{
			// A save is queued only when the collection reports that the merge changed something.
			if (Item.Merge(devices))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="devices">The devices.</param>
		protected override void OnRemove(ICollection<Device> devices)
		{
			// One save for the whole batch; unknown devices are ignored.
			var saveRequired = false;
			foreach (var device in devices)
				if (Item.Remove(device))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="devices">The devices.</param>
		protected override void OnAddOrUpdate(ICollection<Device> devices)
		{
			var saveRequired = false;
			// Each incoming device is matched to a cached one by Id; an unknown Id is added.
			foreach (var parcel in devices)
			{
				var existingDevice = Item.GetById(parcel.Id);
				if (existingDevice == null)
				{
					Item.Add(parcel);
					saveRequired = true;
				}
				else
				{
					// Compared before Merge, because the merge changes the existing device.
					var originalOrder = existingDevice.CompareTo(parcel);
					if (existingDevice.Merge(parcel))
					{
						// Re-added so the collection can place the device again after its sort
						// order changed.
						if (originalOrder != 0)
						{
							Item.Remove(existingDevice);
							Item.Add(existingDevice);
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
		protected override void OnLoad(DeviceCollection item)
		{
			// Adds into the existing instance so earlier references to Item stay valid.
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
