/*
 * Keeps the bill receipt collection in receipts.dat up to date from removal, bulk merge and
 * add-or-update batches, matching receipts by Id. A save is requested only when some step reports
 * a change.
 */
using System;
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class BillReceiptCollectionFile : CollectionCacheFile<BillReceiptCollection, BillReceipt>
	{
		public BillReceiptCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "receipts.dat", new BillReceiptCollection())
		{
		}

		protected override void OnRemove(ICollection<BillReceipt> receipts)
		{
			bool save = false;
			foreach (BillReceipt receipt in receipts)
			{
				if (Item.Remove(receipt))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnMerge(ICollection<BillReceipt> receipts)
		{
			if (Item.Merge(receipts))
			{
				SaveAsync();
			}
		}

		protected override void OnAddOrUpdate(ICollection<BillReceipt> receipts)
		{
			bool save = false;
			foreach (BillReceipt receipt in receipts)
			{
				// If no receipt has this Id, the incoming one is added as a new record.
				var localRecord = Item.GetById(receipt.Id);
				if (localRecord == null)
				{
					Item.Add(receipt);
					save = true;
				}
				else
				{
					// The order is compared before merging because Merge may change the values
					// CompareTo uses. When the two sorted differently, the merged record is
					// removed and added again so the collection can place it by its new values.
					int oldSortRef = localRecord.CompareTo(receipt);
					if (localRecord.Merge(receipt))
					{
						if (oldSortRef != 0)
						{
							Item.Remove(localRecord);
							Item.Add(localRecord);
						}
						save = true;
					}
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnLoad(BillReceiptCollection item)
		{
			// The loaded receipts are appended to the current Item.
			Item.AddRange(item);
		}

		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
