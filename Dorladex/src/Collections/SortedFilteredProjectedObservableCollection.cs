using System;
using System.Collections.ObjectModel;

namespace Dorladex.Collections
{
    /// <summary>
    /// Keeps a converted copy of the source items that pass a filter, sorted by the comparer, by
    /// following the source's change events. A source item is filtered again when one of the
    /// needsFilterProperties changes on it; a converted item is placed again when one of the
    /// needsSortProperties changes on it. Dispose unhooks it from the source and disposes the
    /// converted items.
    /// </summary>
    public class SortedFilteredProjectedObservableCollection<T, U> : SortedFilteredObservableCollection<U>
    {
        #region Fields

        private readonly FilteredObservableCollection<T> filtered;

        #endregion

        #region Constructors

        public SortedFilteredProjectedObservableCollection(ObservableCollection<T> source, Func<T, bool> filter, Comparison<U> comparer, Func<T, U> projector, string[] needsFilterProperties, string[] needsSortProperties)
            : this(new FilteredObservableCollection<T>(source, filter, needsFilterProperties), comparer, projector, needsSortProperties)
        {
        }

        private SortedFilteredProjectedObservableCollection(FilteredObservableCollection<T> filtered, Comparison<U> comparer, Func<T, U> projector, string[] needsSortProperties)
            : base(new ProjectedObservableCollection<T, U>(filtered, projector), comparer, needsSortProperties)
        {
            this.filtered = filtered;
        }

        #endregion

        #region Methods

        public override void Dispose()
        {
            // The base disposes the projection, and with it the converted items.
            base.Dispose();
            this.filtered.Dispose();
        }

        #endregion
    }
}
