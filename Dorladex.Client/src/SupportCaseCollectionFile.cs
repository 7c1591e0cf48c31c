using System;
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class SupportCaseCollectionFile : CollectionCacheFile<SupportCaseCollection, SupportCase>
	{
		public SupportCaseCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "cases.dat", new SupportCaseCollection())
		{
		}

		protected override void OnRemove(ICollection<SupportCase> cases)
		{
			bool save = false;
			foreach (SupportCase supportCase in cases)
			{
				if (Item.Remove(supportCase))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnMerge(ICollection<SupportCase> cases)
		{
			if (Item.Merge(cases))
			{
				SaveAsync();
			}
		}

		protected override void OnAddOrUpdate(ICollection<SupportCase> cases)
		{
			bool save = false;
			foreach (SupportCase supportCase in cases)
			{
				// Cases are matched by Id, and an unmatched one is added.
				var localRecord = Item.GetById(supportCase.Id);
				if (localRecord == null)
				{
					Item.Add(supportCase);
					save = true;
				}
				else
				{
					// The order against the incoming case is taken before Merge changes the stored
					// record. If the two compared unequal, the merged record is removed and added
					// again so it lands in its sorted position. Leaving it in place could break
					// the collection's order.
					int oldSortRef = localRecord.CompareTo(supportCase);
					if (localRecord.Merge(supportCase))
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

		/// <summary>
		/// Loaded cases are appended to whatever the collection already holds.
		/// </summary>
		protected override void OnLoad(SupportCaseCollection item)
		{
			Item.AddRange(item);
		}

		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
