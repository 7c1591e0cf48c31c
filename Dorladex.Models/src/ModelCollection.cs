using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dorladex.Models
{
    /// <summary>
    /// A collection of models that are known by an id: the base of the XCollection types the
    /// cache files and the models' own Merge use. Models that compare (IComparable) are kept in
    /// CompareTo order as SortedObservableCollection keeps them; the others stay in the order
    /// they were added.
    /// </summary>
    public abstract class ModelCollection<T> : ObservableCollection<T> where T : class, IMergeable<T>
    {
        private static readonly bool Sorted = typeof(IComparable<T>).IsAssignableFrom(typeof(T));

        protected ModelCollection()
        {
        }

        protected abstract string GetId(T item);

        public T GetById(string id)
        {
            return this.FirstOrDefault(i => GetId(i) == id);
        }

        /// <summary>
        /// Takes items as the full list: an item missing from it is removed, a new one is added
        /// and one already here is merged in place, moved only when its sort order changed.
        /// Returns true if anything changed. A null list leaves the collection as it is.
        /// </summary>
        public bool Merge(ICollection<T> items)
        {
            if (items == null)
            {
                return false;
            }

            var changed = false;
            var ids = new HashSet<string>(items.Select(GetId));
            foreach (var item in this.Where(i => !ids.Contains(GetId(i))).ToList())
            {
                Remove(item);
                changed = true;
            }

            foreach (var update in items)
            {
                var existing = GetById(GetId(update));
                if (existing == null)
                {
                    Add(update);
                    changed = true;
                }
                else if (!ReferenceEquals(existing, update))
                {
                    // The order is taken before Merge changes the item.
                    var order = Sorted ? Comparer<T>.Default.Compare(existing, update) : 0;
                    if (existing.Merge(update))
                    {
                        if (order != 0)
                        {
                            Remove(existing);
                            Add(existing);
                        }
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Re-places an item whose sort order changed, where Add would place it now.
        /// </summary>
        public void Move(T item)
        {
            int oldIndex = IndexOf(item);
            if (oldIndex < 0 || !Sorted)
            {
                return;
            }

            int newIndex = 0;
            for (int i = 0; i < Count; i++)
            {
                if (i != oldIndex && Comparer<T>.Default.Compare(this[i], item) <= 0)
                {
                    newIndex++;
                }
            }
            if (newIndex != oldIndex)
            {
                Move(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// A comparable item goes after every item that does not sort after it, whatever index
        /// it was given.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            if (Sorted)
            {
                int low = 0;
                int high = Count;
                while (low < high)
                {
                    int middle = (low + high) / 2;
                    if (Comparer<T>.Default.Compare(this[middle], item) <= 0)
                    {
                        low = middle + 1;
                    }
                    else
                    {
                        high = middle;
                    }
                }
                index = low;
            }
            base.InsertItem(index, item);
        }
    }
}
