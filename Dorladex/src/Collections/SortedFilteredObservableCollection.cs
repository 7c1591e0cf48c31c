using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps the source items that pass a filter, sorted, by following the source's change
    /// events. An item is placed again when one of the needsSortProperties changes on it, and
    /// filtered again when one of the needsFilterProperties does. Without a comparer the items'
    /// own order (IComparable) is used. Dispose unhooks it from the source.
    /// </summary>
    public class SortedFilteredObservableCollection<T> : ObservableCollection<T>, IDisposable
    {
        #region Fields

        private readonly ObservableCollection<T> collection;
        private readonly Comparison<T> comparer;
        private readonly string[] needsSortProperties;

        private bool isFrozen;

        #endregion

        #region Constructors

        public SortedFilteredObservableCollection(ObservableCollection<T> collection, Func<T, bool> filterCallback, string[] needsSortProperties, string[] needsFilterProperties)
            : this(new FilteredObservableCollection<T>(collection, filterCallback, needsFilterProperties), Comparer<T>.Default.Compare, needsSortProperties)
        {
        }

        /// <summary>
        /// Sorts the given collection as it is, without a filter of its own. The collection
        /// belongs to this one from now on and is disposed with it.
        /// </summary>
        protected SortedFilteredObservableCollection(ObservableCollection<T> collection, Comparison<T> comparer, string[] needsSortProperties)
        {
            this.collection = collection;
            this.comparer = comparer;
            this.needsSortProperties = needsSortProperties;

            this.collection.CollectionChanged += OnCollectionChanged;
            this.Populate();
        }

        #endregion

        #region Methods

        public virtual void Dispose()
        {
            this.collection.CollectionChanged -= OnCollectionChanged;
            this.DetachAndClear();

            IDisposable disposable = this.collection as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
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
            this.isFrozen = true;
            foreach (T item in this.collection)
            {
                this.InsertSorted(item);
            }
            this.isFrozen = false;
        }

        private void InsertSorted(T item)
        {
            this.Insert(this.GetPosition(item, -1), item);

            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (this.IsWatchingItems && notifying != null)
            {
                notifying.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void RemoveItem(T item)
        {
            int index = this.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            this.RemoveAt(index);

            INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
            if (this.IsWatchingItems && notifying != null)
            {
                notifying.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void DetachAndClear()
        {
            foreach (T item in this)
            {
                INotifyPropertyChanged notifying = item as INotifyPropertyChanged;
                if (this.IsWatchingItems && notifying != null)
                {
                    notifying.PropertyChanged -= OnItemPropertyChanged;
                }
            }
            this.Clear();
        }

        private bool IsWatchingItems
        {
            get { return this.needsSortProperties != null && this.needsSortProperties.Length > 0; }
        }

        /// <summary>
        /// The index where the item belongs: after every item that does not sort after it, so
        /// equal items keep their arrival order. skipIndex leaves out the item's own slot.
        /// </summary>
        private int GetPosition(T item, int skipIndex)
        {
            int position = 0;
            for (int i = 0; i < this.Count; i++)
            {
                if (i != skipIndex && this.comparer(this[i], item) <= 0)
                {
                    position++;
                }
            }
            return position;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (T item in e.NewItems)
                    {
                        this.InsertSorted(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (T item in e.OldItems)
                    {
                        this.RemoveItem(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (T item in e.OldItems)
                    {
                        this.RemoveItem(item);
                    }
                    foreach (T item in e.NewItems)
                    {
                        this.InsertSorted(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // The order here does not depend on the source's order.
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.isFrozen = true;
                    this.DetachAndClear();
                    this.isFrozen = false;
                    this.Populate();
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    break;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty name means that every property may have changed.
            if (!string.IsNullOrEmpty(e.PropertyName) && !this.needsSortProperties.Contains(e.PropertyName))
            {
                return;
            }

            T item = (T)sender;
            int index = this.IndexOf(item);
            if (index < 0)
            {
                return;
            }

            int position = this.GetPosition(item, index);
            // A changed sort key places the item again, as a Remove and then an Add of it, even at
            // the same index: the lists' owners regroup on it (LinkBillersViewModel takes no Move;
            // a table source reads the pair as a move).
            this.RemoveAt(index);
            this.Insert(position, item);
        }

        #endregion
    }
}
