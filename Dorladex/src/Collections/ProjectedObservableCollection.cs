/*
 * Keeps a list of U values that mirrors a source ObservableCollection<T> item for item, building
 * each U with a callback. The constructor subscribes to the source's change events and fills the
 * list. After that, the private handler replays each add, remove, replace, move or reset at the
 * same indexes, so positions in both lists stay aligned. While disposal is enabled, projected
 * items that implement IDisposable are disposed when they leave the list. Dispose detaches from
 * the source and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Dorladex.Collections
{
    public class ProjectedObservableCollection<T, U> : ObservableCollection<U>, IDisposable
    {
        #region Fields

        /// <summary>
        /// The source being mirrored. With the IEnumerable constructor it is a private copy, so
        /// later changes to the original sequence are not seen.
        /// </summary>
        private readonly ObservableCollection<T> collection;
        private readonly Func<T, U> createCallback;
        private bool isDisposeProjectedItemsEnabled;

        /// <summary>
        /// While true, the CollectionChanged override drops every notification, which lets
        /// Repopulate rebuild the list and then announce it with a single Reset.
        /// </summary>
        private bool isFrozen;

        #endregion

        #region Constructors

        public ProjectedObservableCollection(ObservableCollection<T> collection, Func<T, U> createCallback)
        {
            this.collection = collection;
            this.collection.CollectionChanged += OnCollectionChanged;

            this.createCallback = createCallback;

            // Disposal of projections is on by default; setting IsDisposeProjectedItemsEnabled to
            // false keeps removed projections usable.
            this.isDisposeProjectedItemsEnabled = true;
            this.Populate();
        }

        public ProjectedObservableCollection(IEnumerable<T> collection, Func<T, U> createCallback)
            : this(new ObservableCollection<T>(collection), createCallback)
        {
        }

        #endregion

        #region Properties

        public bool IsDisposeProjectedItemsEnabled
        {
            get { return this.isDisposeProjectedItemsEnabled; }
            set { this.isDisposeProjectedItemsEnabled = value; }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            // Unsubscribing first stops later source changes from refilling the list after it has
            // been cleared.
            this.collection.CollectionChanged -= OnCollectionChanged;
            this.DisposeAndClear();
        }

        /// <summary>
        /// Rebuilds every projection from the current source, so listeners get one Reset instead of
        /// one event per removed and added item.
        /// </summary>
        public void Repopulate()
        {
            this.isFrozen = true;
            this.ClearItems();
            this.AddRange(this.collection.Select(t => createCallback.Invoke(t)));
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
            this.AddRange(this.collection.Select(t => createCallback.Invoke(t)));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    List<T> addedItems = e.NewItems.Cast<T>().ToList();
                    for (int i = 0; i < addedItems.Count; i++)
                    {
                        this.Insert(e.NewStartingIndex + i, createCallback.Invoke(addedItems[i]));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        // Each removal shifts later items down one place, so the same start index
                        // is removed once per old item; removing three items from index 2 removes
                        // index 2 three times.
                        this.DisposeAndRemove(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    List<T> newItems = e.NewItems.Cast<T>().ToList();
                    List<T> oldItems = e.OldItems.Cast<T>().ToList();
                    for (int i = 0; i < oldItems.Count; i++)
                    {
                        // The old item is read before SetItem overwrites its slot. It is then
                        // disposed unless IsDisposeProjectedItemsEnabled is false.
                        U oldItem = this[e.NewStartingIndex + i];
                        this.SetItem(e.NewStartingIndex + i, createCallback.Invoke(newItems[i]));
                        if (this.isDisposeProjectedItemsEnabled)
                        {
                            this.DisposeItem(oldItem);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    this.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset carries no item lists, so every projection is dropped and then
                    // rebuilt from the source's current contents.
                    this.DisposeAndClear();
                    this.Populate();
                    break;
            }
        }

        private void DisposeAndRemove(int index)
        {
            if (this.isDisposeProjectedItemsEnabled)
            {
                this.DisposeItem(this[index]);
            }
            this.RemoveAt(index);
        }

        private void DisposeAndClear()
        {
            if (this.isDisposeProjectedItemsEnabled)
            {
                foreach (U u in this)
                {
                    this.DisposeItem(u);
                }
            }
            this.Clear();
        }

        private void DisposeItem(U item)
        {
            // Items that do not implement IDisposable are left alone.
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion
    }
}
