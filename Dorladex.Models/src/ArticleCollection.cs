/*
 * Keeps a running count of unread articles. It subscribes to each article's PropertyChanged as
 * items enter and unsubscribes as they leave, and recounts after every collection change or Read
 * change.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Dorladex.Models
{
    public class ArticleCollection : ModelCollection<Article>
    {
        /// <summary>
        /// Cached so PropertyChanged fires only when the number actually moves.
        /// </summary>
        private int unreadCount;

        public ArticleCollection()
        {
        }

        /// <summary>
        /// Re-exposes the base class's PropertyChanged so listeners can observe UnreadCount through
        /// this type.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// The articles not read yet; raises PropertyChanged when an article is added, removed
        /// or read.
        /// </summary>
        public int UnreadCount
        {
            get { return unreadCount; }
        }

        protected override string GetId(Article item)
        {
            return item.Id;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Article item in e.OldItems)
                    item.PropertyChanged -= OnArticlePropertyChanged;
            if (e.NewItems != null)
                foreach (Article item in e.NewItems)
                    item.PropertyChanged += OnArticlePropertyChanged;
            // The base notification runs first, so CollectionChanged handlers still see the
            // previous UnreadCount.
            base.OnCollectionChanged(e);
            UpdateUnreadCount();
        }

        private void OnArticlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty or null property name means all properties may have changed, so Read is
            // rechecked then too.
            if (e.PropertyName == "Read" || string.IsNullOrEmpty(e.PropertyName))
                UpdateUnreadCount();
        }

        private void UpdateUnreadCount()
        {
            // Recounts the whole list rather than adjusting by one. For example, three articles
            // with one unread give 1; reading that one gives 0 and one notification.
            var count = this.Count(a => !a.Read);
            if (count != unreadCount)
            {
                unreadCount = count;
                OnPropertyChanged(new PropertyChangedEventArgs("UnreadCount"));
            }
        }
    }
}
