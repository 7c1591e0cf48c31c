using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps the first MaximumNumberOfItems items of a source collection, in the source's order,
    /// by following the source's change events.
    /// </summary>
    public class LimitedObservableCollection<T> : ObservableCollection<T>
    {
        #region Fields

        private readonly ObservableCollection<T> collection;
        private int maximumNumberOfItems;

        #endregion

        #region Constructors

        /// <summary>
        /// Until MaximumNumberOfItems is set, every item is kept.
        /// </summary>
        public LimitedObservableCollection(ObservableCollection<T> collection)
        {
            this.collection = collection;
            this.maximumNumberOfItems = Int32.MaxValue;

            this.collection.CollectionChanged += OnCollectionChanged;
            this.Fill();
        }

        #endregion

        #region Properties

        public int MaximumNumberOfItems
        {
            get { return this.maximumNumberOfItems; }
            set
            {
                this.maximumNumberOfItems = value;
                this.Trim();
                this.Fill();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the source items that follow the last one kept, up to the limit.
        /// </summary>
        private void Fill()
        {
            while (this.Count < this.maximumNumberOfItems && this.Count < this.collection.Count)
            {
                this.Add(this.collection[this.Count]);
            }
        }

        private void Trim()
        {
            while (this.Count > Math.Max(this.maximumNumberOfItems, 0))
            {
                this.RemoveAt(this.Count - 1);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool hasIndexes = (e.NewItems == null || e.NewStartingIndex >= 0) && (e.OldItems == null || e.OldStartingIndex >= 0);
            if (!hasIndexes || e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Move)
            {
                this.Clear();
                this.Fill();
                return;
            }

            if (e.OldItems != null)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    // Each removal shifts the next old item down into the same index.
                    if (e.OldStartingIndex < this.Count)
                    {
                        this.RemoveAt(e.OldStartingIndex);
                    }
                }
            }
            if (e.NewItems != null)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    if (e.NewStartingIndex + i <= this.Count && e.NewStartingIndex + i < this.maximumNumberOfItems)
                    {
                        this.Insert(e.NewStartingIndex + i, (T)e.NewItems[i]);
                    }
                }
            }

            this.Trim();
            this.Fill();
        }

        #endregion
    }
}
