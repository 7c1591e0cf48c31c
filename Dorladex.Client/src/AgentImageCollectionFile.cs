/*
 * Keeps the agent image collection in agentimages.dat in step with removal, bulk merge and
 * add-or-update batches applied to the shared Item. Each handler asks for a save only when some
 * step reports a change, so a batch that changes nothing writes nothing.
 */
using System.Collections.Generic;
using Dorladex.Backup;
using Dorladex.Logging;
using Dorladex.Models;

namespace Dorladex
{
	internal class AgentImageCollectionFile : CollectionCacheFile<AgentImageCollection, AgentImage>
	{
		public AgentImageCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal)
			: base(logger, backupCloud, backupLocal, "agentimages.dat", new AgentImageCollection())
		{
		}

		protected override void OnRemove(ICollection<AgentImage> images)
		{
			// Set only when Item.Remove reports that an image was removed, so an empty batch or
			// one with no matching images skips the save.
			bool save = false;
			foreach (AgentImage image in images)
			{
				if (Item.Remove(image))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnMerge(ICollection<AgentImage> images)
		{
			if (Item.Merge(images))
			{
				SaveAsync();
			}
		}

		protected override void OnAddOrUpdate(ICollection<AgentImage> images)
		{
			bool save = false;
			foreach (AgentImage image in images)
			{
				// Images are matched by Id. A new Id is appended, and an existing record counts as
				// changed only when its Merge returns true.
				var localRecord = Item.GetById(image.Id);
				if (localRecord == null)
				{
					Item.Add(image);
					save = true;
				}
				else if (localRecord.Merge(image))
				{
					save = true;
				}
			}
			if (save)
			{
				SaveAsync();
			}
		}

		protected override void OnLoad(AgentImageCollection item)
		{
			// The loaded images are added to the existing Item rather than replacing it.
			Item.AddRange(item);
		}

		protected override void OnDelete()
		{
			Item.Clear();
		}
	}
}
