/*
 * Generic adapter between an IList of items and an MBListView. Assigning Items subscribes to
 * collection-change events when the list supports them and asks the list view to rebuild. Any
 * change triggers another full rebuild. Row entries are cached and reused whenever their view is
 * detached, and subclasses create entries and bind each position in OnEntryCreated.
 */
using Dorladex.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Dorladex.Controls
{
    internal abstract class ListViewSource<T> : MBListViewSource
    {
        private ListView<T> list;
        private IList<T> items;
        /// <summary>
        /// Cache of every entry ever created; Dispose disposes them all, after which GetView must
        /// not be called.
        /// </summary>
        private List<ListViewEntry> entries;

        public ListViewSource(ListView<T> list)
        {
            entries = new List<ListViewEntry>();
            this.list = list;
        }

        public ListView<T> List
        {
            get { return list; }
        }

        public IList<T> Items
        {
            get { return items; }
            set
            {
                if (items != value)
                {
                    // Unsubscribes from the old collection before the new one is stored, so only
                    // the current list can trigger reloads.
                    DisposeItems();
                    items = value;
                    InitializeItems();
                }
            }
        }

        public override int Count
        {
            get
            {
                if (items != null)
                {
                    return items.Count;
                }

                // A null Items list reads as empty, which makes the list view clear its rows.
                return 0;
            }
        }

        public override void Dispose()
        {
            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    entry.Dispose();
                }

                entries.Clear();
                entries = null;
            }

            DisposeItems();
        }

        public override MBView GetView(int position)
        {
            var entry = GetOrCreateEntry(position);
            // Called for reused entries as well as new ones, so subclasses must rebind every field
            // for the position rather than assume a fresh entry.
            OnEntryCreated(entry, position);
            return entry.View;
        }

        protected virtual ListViewEntry GetOrCreateEntry(int position)
        {
            // An entry is free when its view has no parent. If the caller attaches each view
            // before asking for the next position, one entry is never handed out twice in the same
            // fill.
            var entry = entries.FirstOrDefault((e) => e.View.Parent == null);
            if (entry != null)
            {
                return entry;
            }

            var result = CreateEntry(position);
            entries.Add(result);
            return result;
        }

        protected virtual T GetItem(int position)
        {
            return items[position];
        }

        protected virtual void OnEntryCreated(ListViewEntry entry, int position)
        {
        }

        protected virtual void OnReloaded()
        {
        }

        protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or replace rebuilds the whole list; there are no incremental
            // updates.
            Reload();
        }

        protected virtual void ReinitializeItems()
        {
            // Saved first because DisposeItems nulls the field; this re-subscribes the same list
            // and reloads it.
            var current = items;
            DisposeItems();
            items = current;
            InitializeItems();
        }

        protected virtual void Reload()
        {
            // Delegates to the list view, which re-queries Count and GetView for every position.
            list.View.OnSourceChanged();
            OnReloaded();
        }

        protected virtual void DisposeItems()
        {
            var collection = items as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged -= OnCollectionChanged;
            }

            // Clears the field, so calling this alone leaves Items null; initializing afterwards
            // only reloads an empty source.
            items = null;
        }

        protected virtual void InitializeItems()
        {
            var collection = items as INotifyCollectionChanged;
            if (collection != null)
            {
                collection.CollectionChanged += OnCollectionChanged;
            }

            Reload();
        }

        protected abstract ListViewEntry CreateEntry(int position);
    }
}
