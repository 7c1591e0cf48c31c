using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps the items of a source collection that pass a filter, in the source's order, by
    /// following the source's change events. An item whose state changes is filtered again only
    /// when one of the needsFilterProperties changes on it, or on Repopulate. Dispose unhooks it
    /// from the source.
    /// </summary>
    public class FilteredObservableCollection<T> : ObservableCollection<T>, IDisposable
    {
        #region Fields

        private readonly ObservableCollection<T> collection;
        private readonly Func<T, bool> filterCallback;
        private readonly string[] needsFilterProperties;

        // One flag per source item, at the source's indexes: true when the item is in this
        // collection. The position of a source item here is the number of true flags before it.
        private readonly List<bool> isIncluded = new List<bool>();

        private bool isFrozen;
        private bool isDisposed;

        #endregion

        #region Constructors

        public FilteredObservableCollection(ObservableCollection<T> collection, Func<T, bool> filterCallback, params string[] needsFilterProperties)
        {
            this.collection = collection;
            this.filterCallback = filterCallback;
            this.needsFilterProperties = needsFilterProperties;

            this.collection.CollectionChanged += OnCollectionChanged;
            this.Populate();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            this.isDisposed = true;
            this.collection.CollectionChanged -= OnCollectionChanged;
            foreach (T item in this.collection)
            {
                this.DetachItem(item);
            }
            this.isIncluded.Clear();
            this.Clear();
        }

        /// <summary>
        /// Runs the filter again over every source item, for when item state has changed but the
        /// items have not. A single Reset is raised at the end.
        /// </summary>
        public void Repopulate()
        {
            this.isFrozen = true;
            foreach (T item in this.collection)
            {
                this.DetachItem(item);
            }
            this.isIncluded.Clear();
            this.ClearItems();
            this.Populate();
            this.isFrozen = false;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.isFrozen)
            {
                return;
            }

            base.OnCollectionChanged(e);
        }

        private void Populate()
        {
            foreach (T item in this.collection)
            {
                this.InsertSourceItem(this.isIncluded.Count, item);
            }
        }

        private bool IsWatchingItems
        {
            get { return this.needsFilterProperties != null && this.needsFilterProperties.Length > 0; }
        }

        private void InsertSourceItem(int sourceIndex, T item)
        {
            bool include = this.filterCallback(item);
            this.isIncluded.Insert(sourceIndex, include);
            if (include)
            {
                this.Insert(this.GetPosition(sourceIndex), item);
            }
            this.AttachItem(item);
        }

        private void RemoveSourceItem(int sourceIndex, T item)
        {
            if (this.isIncluded[sourceIndex])
            {
                this.RemoveAt(this.GetPosition(sourceIndex));
            }
            this.isIncluded.RemoveAt(sourceIndex);
            this.DetachItem(item);
        }

        private int GetPosition(int sourceIndex)
        {
            int position = 0;
            for (int i = 0; i < sourceIndex; i++)
            {
                if (this.isIncluded[i])
                {
                    position++;
                }
            }
            return position;
        }

        private void AttachItem(T item)
        {
            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (this.IsWatchingItems && notifying != null)
            {
                notifying.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void DetachItem(T item)
        {
            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (this.IsWatchingItems && notifying != null)
            {
                notifying.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change under way still reaches a collection that an earlier handler disposed.
            if (this.isDisposed)
            {
                return;
            }

            // Events without indexes carry too little to follow item by item.
            bool hasIndexes = (e.NewItems == null || e.NewStartingIndex >= 0) && (e.OldItems == null || e.OldStartingIndex >= 0);
            if (!hasIndexes || e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.Repopulate();
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    List<T> addedItems = e.NewItems.Cast<T>().ToList();
                    for (int i = 0; i < addedItems.Count; i++)
                    {
                        this.InsertSourceItem(e.NewStartingIndex + i, addedItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    List<T> removedItems = e.OldItems.Cast<T>().ToList();
                    for (int i = 0; i < removedItems.Count; i++)
                    {
                        // Each removal shifts the next old item down into the same index.
                        this.RemoveSourceItem(e.OldStartingIndex, removedItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    List<T> oldItems = e.OldItems.Cast<T>().ToList();
                    List<T> newItems = e.NewItems.Cast<T>().ToList();
                    for (int i = 0; i < oldItems.Count; i++)
                    {
                        this.RemoveSourceItem(e.OldStartingIndex + i, oldItems[i]);
                        this.InsertSourceItem(e.NewStartingIndex + i, newItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    bool included = this.isIncluded[e.OldStartingIndex];
                    int oldPosition = this.GetPosition(e.OldStartingIndex);
                    this.isIncluded.RemoveAt(e.OldStartingIndex);
                    this.isIncluded.Insert(e.NewStartingIndex, included);
                    if (included)
                    {
                        this.Move(oldPosition, this.GetPosition(e.NewStartingIndex));
                    }
                    break;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty name means that every property may have changed.
            if (!string.IsNullOrEmpty(e.PropertyName) && !this.needsFilterProperties.Contains(e.PropertyName))
            {
                return;
            }

            T item = (T)sender;
            for (int i = 0; i < this.collection.Count; i++)
            {
                if (!object.Equals(this.collection[i], item))
                {
                    continue;
                }

                bool include = this.filterCallback(item);
                if (include != this.isIncluded[i])
                {
                    this.isIncluded[i] = include;
                    if (include)
                    {
                        this.Insert(this.GetPosition(i), item);
                    }
                    else
                    {
                        this.RemoveAt(this.GetPosition(i));
                    }
                }
            }
        }

        #endregion
    }
}
