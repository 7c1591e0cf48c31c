namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of notification cached files.
	/// </summary>
	class NotificationCollectionFile : CollectionCacheFile<NotificationCollection, Notification>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public NotificationCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "notifications.dat", new NotificationCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="notifications">The notifications.</param>
		protected override void OnMerge(ICollection<Notification> notifications)
		{
			// Saved only when the merge reports that the notification collection changed.
			if (Item.Merge(notifications))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="notifications">The notifications.</param>
		protected override void OnRemove(ICollection<Notification> notifications)
		{
			// One save for the whole batch; notifications that are not present are ignored.
			var saveRequired = false;
			foreach (var notification in notifications)
				if (Item.Remove(notification))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="notifications">The notifications.</param>
		protected override void OnAddOrUpdate(ICollection<Notification> notifications)
		{
			var saveRequired = false;
			foreach (var notification in notifications)
			{
				// Matched by Id; an unknown Id is appended as a new notification.
				var existingNotification = Item.GetById(notification.Id);
				if (existingNotification == null)
				{
					Item.Add(notification);
					saveRequired = true;
				}
				else
				{
					// The order must be read before Merge, which can change the fields the
					// comparison uses.
					var originalOrder = existingNotification.CompareTo(notification);
					if (existingNotification.Merge(notification))
					{
						// Only a merge that changed the sort order moves the notification; one at
						// an equal order stays where it is.
						if (originalOrder != 0)
						{
							Item.Remove(existingNotification);
							Item.Add(existingNotification);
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
		protected override void OnLoad(NotificationCollection item)
		{
			// Loaded notifications go into the existing instance, keeping references to Item
			// valid.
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
