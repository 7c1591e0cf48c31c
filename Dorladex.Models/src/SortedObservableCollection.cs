using System;
using System.Collections.ObjectModel;

namespace Dorladex.Models
{
    /// <summary>
    /// Keeps its items in CompareTo order: an added or inserted item goes after every item that
    /// does not sort after it, whatever index it was given, so equal items keep the order they
    /// came in. An item whose sort key changes must be removed and added again to move.
    /// </summary>
    public class SortedObservableCollection<T> : ObservableCollection<T> where T : IComparable<T>
    {
        public SortedObservableCollection()
        {
        }

        protected override void InsertItem(int index, T item)
        {
            int low = 0;
            int high = Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (this[middle].CompareTo(item) <= 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            base.InsertItem(low, item);
        }
    }
}
