/*
 * Holds one support tree in supporttree.dat and folds incoming trees into it through
 * SupportTree.Merge.
 */
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class SupportTreeFile : CacheFile<SupportTree>
	{
		public SupportTreeFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "supporttree.dat", new SupportTree())
		{
		}

		public void Merge(SupportTree item)
		{
			if (Item.Merge(item))
			{
				SaveAsync();
			}
		}

		protected override void OnLoad(SupportTree item)
		{
			// Loading merges into the current tree without saving. OnDelete swaps in a new empty
			// tree.
			Item.Merge(item);
		}

		protected override void OnDelete()
		{
			Item = new SupportTree();
		}
	}
}
