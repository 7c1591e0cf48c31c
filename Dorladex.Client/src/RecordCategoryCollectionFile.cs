/*
 * Keeps record categories in categories.dat, keyed by their Category value. The collection changes
 * only through add-or-update, Clear, load and delete; removal and bulk merge throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class RecordCategoryCollectionFile : CollectionCacheFile<RecordCategoryCollection, RecordCategory>
	{
		public RecordCategoryCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "categories.dat", new RecordCategoryCollection())
		{
		}

		protected override void OnRemove(ICollection<RecordCategory> categories)
		{
			throw new NotSupportedException();
		}

		protected override void OnMerge(ICollection<RecordCategory> categories)
		{
			throw new NotSupportedException();
		}

		protected override void OnAddOrUpdate(ICollection<RecordCategory> categories)
		{
			bool save = false;
			foreach (RecordCategory category in categories)
			{
				// An existing category is merged in place and counts as changed only if Merge
				// returns true. A new category is appended.
				var localRecord = Item.GetByCategory(category.Category);
				if (localRecord == null)
				{
					Item.Add(category);
					save = true;
				}
				else if (localRecord.Merge(category))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		public void Clear()
		{
			Item.Clear();
			// Asks for a save even when the collection was already empty.
			SaveAsync();
		}

		protected override void OnLoad(RecordCategoryCollection item)
		{
			// Unlike the other collection files, loading replaces Item with the loaded collection
			// instead of copying into it.
			Item = item;
		}

		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
