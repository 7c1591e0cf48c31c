using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps the first MaximumNumberOfItems items of a source collection, in the source's order,
    /// by following the source's change events. Dispose unhooks it from the source.
    /// </summary>
    public class LimitedObservableCollection<T> : ObservableCollection<T>, IDisposable
    {
        #region Fields

        private readonly ObservableCollection<T> collection;
        private int maximumNumberOfItems = int.MaxValue;
        private bool isFrozen;

        #endregion

        #region Constructors

        public LimitedObservableCollection(ObservableCollection<T> collection)
        {
            this.collection = collection;
            this.collection.CollectionChanged += OnCollectionChanged;
            this.Repopulate();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The most items kept; changing it takes the items from the source again.
        /// </summary>
        public int MaximumNumberOfItems
        {
            get { return this.maximumNumberOfItems; }
            set
            {
                if (this.maximumNumberOfItems != value)
                {
                    this.maximumNumberOfItems = value;
                    this.Repopulate();
                }
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            this.collection.CollectionChanged -= OnCollectionChanged;
            this.Clear();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.isFrozen)
            {
                return;
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Any change to the source can move items across the limit, so the items are taken again
        /// and a single Reset is raised.
        /// </summary>
        private void Repopulate()
        {
            this.isFrozen = true;
            this.ClearItems();
            for (int i = 0; i < this.collection.Count && i < this.maximumNumberOfItems; i++)
            {
                this.Add(this.collection[i]);
            }
            this.isFrozen = false;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Repopulate();
        }

        #endregion
    }
}
