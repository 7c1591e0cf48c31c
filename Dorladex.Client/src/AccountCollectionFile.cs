namespace Dorladex
{
	using System.Collections.Generic;

	using Backup;
	using Logging;
	using Models;

	/// <summary>
	/// Represents a collection of cached account files.
	/// </summary>
	class AccountCollectionFile : CollectionCacheFile<AccountCollection, Account>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AccountCollectionFile"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="backupCloud">The cloud backup handler, if any.</param>
		/// <param name="backupLocal">The local backup handler, if any.</param>
		public AccountCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "accounts.dat", new AccountCollection())
		{
		}

		/// <summary>
		/// Handles the case where the item needs to be merged with the specified item.
		/// </summary>
		/// <param name="accounts">The accounts.</param>
		protected override void OnMerge(ICollection<Account> accounts)
		{
			// Merge is delegated to the collection, and a save is queued only when it reports a
			// change, so an unchanged merge writes nothing.
			if (Item.Merge(accounts))
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be removed.
		/// </summary>
		/// <param name="accounts">The accounts.</param>
		protected override void OnRemove(ICollection<Account> accounts)
		{
			// One save covers the whole batch, however many accounts were removed; nothing is
			// saved if none was found.
			var saveRequired = false;
			foreach (var account in accounts)
				if (Item.Remove(account))
					saveRequired = true;
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item is to be added or updated.
		/// </summary>
		/// <param name="accounts">The accounts.</param>
		protected override void OnAddOrUpdate(ICollection<Account> accounts)
		{
			var saveRequired = false;
			foreach (var account in accounts)
			{
				// Accounts are matched by Id only; an unknown Id is added as new.
				var existingAccount = Item.GetById(account.Id);
				if (existingAccount == null)
				{
					Item.Add(account);
					saveRequired = true;
				}
				else
				{
					// The order is read before Merge, since merging changes the existing account
					// and the comparison would then reflect the new values.
					var originalOrder = existingAccount.CompareTo(account);
					if (existingAccount.Merge(account))
					{
						// Remove and re-add so the collection can place the account again after a
						// merge changed how it sorts; when the order was equal it stays where it
						// is.
						if (originalOrder != 0)
						{
							Item.Remove(existingAccount);
							Item.Add(existingAccount);
						}
						saveRequired = true;
					}
				}
			}
			// Queued on the same file queue, so it runs after any load or save already in
			// progress.
			if (saveRequired)
				SaveAsync();
		}

		/// <summary>
		/// Handles the case where the item has been loaded from disk.
		/// </summary>
		/// <param name="item">The loaded item.</param>
		protected override void OnLoad(AccountCollection item)
		{
			// Adds into the existing instance instead of replacing it, so anything already holding
			// Item keeps seeing the same collection.
			Item.AddRange(item);
		}

		/// <summary>
		/// Handles the case where the item is being deleted from disk.
		/// </summary>
		protected override void OnDelete()
		{
			// Clears the same instance rather than assigning a new one, for the same reason.
			Item.Clear();
		}
	}
}
