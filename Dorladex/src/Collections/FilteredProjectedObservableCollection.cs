using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps a converted copy of the source items that pass a filter, in the source's order, by
    /// following the source's change events. A source item is filtered again when one of the
    /// needsFilterProperties changes on it, or on Repopulate. Dispose unhooks it from the source
    /// and disposes the projected items.
    /// </summary>
    public class FilteredProjectedObservableCollection<T, U> : ProjectedObservableCollection<T, U>, IDisposable
    {
        #region Fields

        private readonly FilteredObservableCollection<T> filtered;

        #endregion

        #region Constructors

        public FilteredProjectedObservableCollection(ObservableCollection<T> collection, Func<T, bool> filterCallback, Func<T, U> createCallback, params string[] needsFilterProperties)
            : this(new FilteredObservableCollection<T>(collection, filterCallback, needsFilterProperties), createCallback)
        {
        }

        /// <summary>
        /// Copies the sequence once into a private collection, so later changes to the sequence are
        /// not followed.
        /// </summary>
        public FilteredProjectedObservableCollection(IEnumerable<T> collection, Func<T, bool> filterCallback, Func<T, U> createCallback, params string[] needsFilterProperties)
            : this(new ObservableCollection<T>(collection), filterCallback, createCallback, needsFilterProperties)
        {
        }

        private FilteredProjectedObservableCollection(FilteredObservableCollection<T> filtered, Func<T, U> createCallback)
            : base(filtered, createCallback)
        {
            this.filtered = filtered;
        }

        #endregion

        #region Methods

        public new void Dispose()
        {
            base.Dispose();
            this.filtered.Dispose();
        }

        /// <summary>
        /// Runs the filter again over every source item and projects the result anew; the
        /// projected items it replaces are disposed.
        /// </summary>
        public new void Repopulate()
        {
            this.filtered.Repopulate();
        }

        #endregion
    }
}
