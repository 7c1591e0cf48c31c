/*
 * Keeps an in-memory article collection, stored under the name articles.dat, in step with incoming
 * batches. Merge, remove and add-or-update each change Item and call SaveAsync only when something
 * changed. Load appends a read collection to Item, and delete clears Item without asking for a
 * save.
 */
namespace Dorladex
{
    using System.Collections.Generic;
    using Dorladex.Models;
    using Dorladex.Backup;
    using Dorladex.Logging;

    internal class ArticleCollectionFile : CollectionCacheFile<ArticleCollection, Article>
    {
        public ArticleCollectionFile(DorladexLogger logger, DorladexCloudBackup backupCloud, DorladexLocalBackup backupLocal) :
            base(logger, backupCloud, backupLocal, "articles.dat", new ArticleCollection()) { }

        protected override void OnMerge(ICollection<Article> articles)
        {
            // Item.Merge returns whether the batch changed anything, so an unchanged batch skips
            // the save.
            if (Item.Merge(articles))
            {
                SaveAsync();
            }
        }

        protected override void OnRemove(ICollection<Article> articles)
        {
            var changed = false;
            // Each removal is tried on its own: articles that are not present are skipped, and one
            // successful removal is enough to trigger a save.
            foreach (var article in articles)
            {
                if (Item.Remove(article))
                {
                    changed = true;
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        protected override void OnAddOrUpdate(ICollection<Article> articles)
        {
            var changed = false;
            foreach (var article in articles)
            {
                // If a batch holds two articles with the same Id, the first is added and the
                // second is then merged into it.
                var other = Item.GetById(article.Id);
                if (other == null)
                {
                    Item.Add(article);
                    changed = true;
                }
                else
                {
                    // The comparison is taken before Merge, which may change other; when the two
                    // differed, the merged entry is removed and added back.
                    var compare = other.CompareTo(article);
                    if (other.Merge(article))
                    {
                        if (compare != 0)
                        {
                            Item.Remove(other);
                            Item.Add(other);
                        }
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                SaveAsync();
            }
        }

        protected override void OnLoad(ArticleCollection item)
        {
            Item.AddRange(item);
        }

        protected override void OnDelete()
        {
            Item.Clear();
        }
    }
}
