using Android.Views;
using Android.Widget;

namespace Dorladex.Controls
{
    /// <summary>
    /// Contract a table uses to fetch rows, section headers and collapse/expand footers by flat
    /// position, and to report taps and highlights back. Positions index one list that mixes all
    /// three kinds, so GetIsHeader and GetIsCollapseAndExpandFooter decide which getter applies.
    /// convertView parameters pass a previously used view that may be reused.
    /// </summary>
    abstract class MBTableViewSource : System.IDisposable
    {
        /// <summary>
        /// The number of elements in this TableViewSource
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Gets the View at the given position
        /// </summary>
        public abstract MBTableViewCell GetView(int position, MBTableViewCell convertView);

        /// <summary>
        /// Gets the highlighted view
        /// </summary>
        public abstract MBTableViewCell GetHighlightedView();

        /// <summary>
        /// Gets the header at the given position
        /// </summary>
        public abstract MBTableViewSectionHeader GetHeaderView(int position, MBTableViewSectionHeader convertView);

        /// <summary>
        /// Gets the Collapse Footer at the given position
        /// </summary>
        public abstract MBTableViewSectionCollapseFooter GetCollapseAndExpandFooterView(int position, MBTableViewSectionCollapseFooter convertView);

        /// <summary>
        /// Gets height of View at given position
        /// </summary>
        public abstract int GetViewHeight(int position);

        /// <summary>
        /// Gets height of header at given position
        /// </summary>
        public abstract int GetHeaderViewHeight(int position);

        /// <summary>
        /// Gets height of Collapse Footer at given position
        /// </summary>
        public abstract int GetCollapseAndExpandFooterViewHeight(int position);

        /// <summary>
        /// Gets whether position is a Header
        /// </summary>
        public abstract bool GetIsHeader(int position);

        /// <summary>
        /// Gets whether position is a CollapseFooter
        /// </summary>
        public abstract bool GetIsCollapseAndExpandFooter(int position);

        /// <summary>
        /// Whether header view is visible at given position
        /// </summary>
        public abstract bool GetIsHeaderViewVisible(int position);

        /// <summary>
        /// Whether Collapase Footer view is visible at given position
        /// </summary>
        public abstract bool GetIsCollapseAndExpandFooterViewVisible(int position);

        /// <summary>
        /// Whether item is below a Collapsed Section
        /// </summary>
        public abstract bool GetIsItemBelowCollapse(int position);

        /// <summary>
        /// Gets the maximum view height of a view in this table
        /// </summary>
        public abstract int GetMaximumViewHeight();

        /// <summary>
        /// Callback to refresh data
        /// </summary>
        public abstract void OnRefresh();

        /// <summary>
        /// Callback when list view is tapped anyway
        /// </summary>
        public abstract void OnListTapped();

        /// <summary>
        /// Callback when highlighting a cell has been dismissed
        /// </summary>
        public abstract void OnHighlightDismissed(bool tappedItem);

        /// <summary>
        /// Callback when a view is highlighted
        /// </summary>
        public abstract void OnViewHighlighted(int position, MBTableViewCell view);

        /// <summary>
        /// Callback when a view is unhighlighted
        /// </summary>
        public abstract void OnViewUnhighlighted(int position, MBTableViewCell view);

        /// <summary>
        /// Callback when a view is tapped
        /// </summary>
        public abstract void OnViewTapped(int position, MBTableViewCell view);

        /// <summary>
        /// Callback when a CollapseFooter view is tapped
        /// </summary>
        public abstract void OnCollapseAndExpandFooterViewTapped(int position, MBTableViewSectionCollapseFooter view);

        /// <summary>
        /// Callback when a view does some custom action. 
        /// </summary>
        public abstract void OnViewCustomAction(int position, MBTableViewCell view, string id);

        /// <summary>
        /// Disposal does nothing by default. Subclasses that hold resources override it.
        /// </summary>
        public virtual void Dispose() { }
    }
}
