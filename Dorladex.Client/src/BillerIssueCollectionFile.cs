/*
 * Keeps the biller issue collection in issues.dat up to date from removal, bulk merge and
 * add-or-update batches. A save is requested only when some step reports a change.
 */
using System;
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class BillerIssueCollectionFile : CollectionCacheFile<BillerIssueCollection, BillerIssue>
	{
		public BillerIssueCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "issues.dat", new BillerIssueCollection())
		{
		}

		protected override void OnRemove(ICollection<BillerIssue> issues)
		{
			bool save = false;
			foreach (BillerIssue issue in issues)
			{
				if (Item.Remove(issue))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnMerge(ICollection<BillerIssue> issues)
		{
			if (Item.Merge(issues))
			{
				SaveAsync();
			}
		}

		protected override void OnAddOrUpdate(ICollection<BillerIssue> issues)
		{
			bool save = false;
			foreach (BillerIssue issue in issues)
			{
				// Issues are matched by RecordId, not Id. If nothing matches, the incoming issue
				// is added as a new record.
				var localRecord = Item.GetByRecordId(issue.RecordId);
				if (localRecord == null)
				{
					Item.Add(issue);
					save = true;
				}
				else
				{
					// The order is taken before Merge, which may alter sort values. If the records
					// compared unequal, the merged one is removed and re-added so its position
					// follows the new values.
					int oldSortRef = localRecord.CompareTo(issue);
					if (localRecord.Merge(issue))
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

		protected override void OnLoad(BillerIssueCollection item)
		{
			// The loaded issues are appended to the current Item.
			Item.AddRange(item);
		}

		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
