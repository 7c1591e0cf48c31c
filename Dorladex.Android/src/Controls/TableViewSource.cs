/*
 * Adapts a list of items to the table view. It keeps the caller's list, a shadow ArrayList copy
 * that drives counts and lookups, cell wrappers keyed by an id stamped on their views, and the
 * selected items. Setting Items detaches from the old list, copies the new one, subscribes to its
 * change events, reloads the table and restores the table's selection for items still present, and
 * any collection change repeats that cycle. The view layer calls GetView per position, which maps
 * the position to a section and row, creates or reuses a cell, refreshes its neighbour and
 * selection state and fires the table's render callback. Taps pass through selection rules set by
 * the table's SelectionStyle before sounds and commands run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Dorladex.Controls
{
	internal class TableViewSource<T> : MBTableViewSource where T : class
	{
		/// <summary>
		/// Last cell key handed out; keys start at 1.
		/// </summary>
		private int currentId = 0;
		private TableView<T> table;
		private IList items;
		/// <summary>
		/// Copy of items taken at (re)initialization. Counts and item lookups read this, so changes
		/// to the caller's list show only after repopulation.
		/// </summary>
		private IList shadowItems;
		/// <summary>
		/// Cell wrappers by view key; owned here and disposed in Dispose or DisposeCell.
		/// </summary>
		private Dictionary<int, TableViewCell> cells;
		private List<T> selectedItems;
		private T highlightedItem;
		private bool disposed = false;

		/* Constructors */
		public TableViewSource(TableView<T> table)
		{
			this.cells = new Dictionary<int, TableViewCell>();
			this.selectedItems = new List<T>();
			this.table = table;
		}

		/* Properties */
		public override int Count
		{
			get
			{
				// This is null before any items are set, or when Items is null.
				if (this.shadowItems == null)
					return 0;

				return shadowItems.Count;
			}
		}
		public IList Items
		{
			get
			{
				return this.items;
			}
			set
			{
				// Assigning the same list again is ignored and does not reload.
				if (value != items)
				{
					DisposeItems();

					this.items = value;
					InitializeItems();
				}
			}
		}
		public TableView<T> Table
		{
			get { return table; }
		}
		public T SelectedItem
		{
			// Returns the first selection in insertion order, or null when nothing is selected.
			get { return selectedItems.FirstOrDefault<T>(); }
		}
		public T[] SelectedItems
		{
			// A copy is returned, so callers cannot change the selection through it.
			get { return selectedItems.ToArray(); }
		}
		public T HighlightedItem
		{
			get
			{
				return this.highlightedItem;
			}
			set
			{
				if (highlightedItem != value)
				{
					this.highlightedItem = value;

					// Only a non-null highlight notifies the view; clearing it just resets the
					// field.
					if (highlightedItem != null && table != null)
						table.View.OnHighlightItem();
				}
			}
		}
		protected Dictionary<int, TableViewCell> Cells
		{
			get { return cells; }
		}
		protected virtual bool IsGrouped
		{
			get { return false; }
		}
		protected bool IsDisposed
		{
			get { return this.disposed; }
		}

		/* Methods */
		public override MBTableViewCell GetView(int position, MBTableViewCell convertView)
		{
			int section = GetSection(position);
			int row = GetRow(section, position);
			var cellView = GetOrCreateCellView(section, row, convertView);
			var cell = GetCell(cellView.Key);
			OnRendered(cell);

			return cellView;
		}
		public override MBTableViewCell GetHighlightedView()
		{
			if (highlightedItem != null)
			{
				MBTableViewCell highlightedCell = null;
				// Finds the attached cell whose item is the highlighted one by reference, and
				// stops at the first match.
				ForEachUntil(delegate(TableViewCell cell, int section, int row)
				{
					if (GetItem(section, row) == highlightedItem)
					{
						highlightedCell = cell.View;
						return true;
					}

					return false;
				});

				return highlightedCell;
			}

			return null;
		}
		public override int GetViewHeight(int position) { return table.RowHeight; }
		public override bool GetIsHeader(int position) { return false; }
		public override bool GetIsCollapseAndExpandFooter(int position) { return false; }
		public override MBTableViewSectionHeader GetHeaderView(int position, MBTableViewSectionHeader convertView) { throw new NotSupportedException(); }
		public override MBTableViewSectionCollapseFooter GetCollapseAndExpandFooterView(int position, MBTableViewSectionCollapseFooter convertView) { throw new NotSupportedException(); }
		public override int GetHeaderViewHeight(int position) { throw new NotSupportedException(); }
		public override int GetCollapseAndExpandFooterViewHeight(int position) { throw new NotSupportedException(); }
		public override bool GetIsHeaderViewVisible(int position) { throw new NotSupportedException(); }
		public override bool GetIsCollapseAndExpandFooterViewVisible(int position) { throw new NotSupportedException(); }
		public override bool GetIsItemBelowCollapse(int position) { return false; }
		public override int GetMaximumViewHeight() { return table.RowHeight; }
		public virtual int GetPreviousSiblingPosition(int position) { return position - 1; }
		public virtual int GetNextSiblingPosition(int position)
		{
			// -1 means there is no next sibling; it also marks the last cell in UpdateCellView.
			if (position + 1 < Count)
				return position + 1;

			return -1;
		}
		public override void OnRefresh() { table.OnRefresh(); }
		public override void OnHighlightDismissed(bool tappedItem) { table.OnHighlightDismissed(tappedItem); }
		public override void OnViewHighlighted(int position, MBTableViewCell view) { OnCellViewPressDown(view); }
		public override void OnViewUnhighlighted(int position, MBTableViewCell view) { OnCellViewPressUp(view); }
		public override void OnViewTapped(int position, MBTableViewCell view) { OnCellViewTapped(view); }
		public override void OnCollapseAndExpandFooterViewTapped(int position, MBTableViewSectionCollapseFooter view) { throw new NotSupportedException(); }
		public override void OnViewCustomAction(int position, MBTableViewCell view, string id) { OnCellViewCustomAction(view, id); }
		/// <summary>
		/// A tap outside any cell passes null, which OnCellViewTapped ignores.
		/// </summary>
		public override void OnListTapped() { OnCellViewTapped(null); }
		public void Reload()
		{
			// The order is: before hook (the grouped subclass rebuilds sections here), then the
			// table refresh, then the after hook.
			OnBeforeReload();

			table.OnSourceChanged();

			OnAfterReload();
		}
		public void SelectItem(T item)
		{
			OnSelectItem(item);
		}
		public void SelectItems(IEnumerable<T> items)
		{
			// In styles other than Multi, each SelectItem replaces the selection, so only the last
			// item stays selected. Each change also refreshes cells and notifies the table.
			ClearSelectedItems();
			UpdateCells();

			foreach (T item in items)
				SelectItem(item);
		}
		public void UpdateCells()
		{
			ForEach(delegate(TableViewCell cell, int section, int row)
			{
				UpdateCell(cell, GetItem(section, row));
			});
		}
		public override void Dispose()
		{
			// The flag is set first so IsDisposed reads true while teardown runs.
			this.disposed = true;

			DisposeItems();

			if (cells != null)
			{
				foreach (var kv in cells)
				{
					TableViewCell cell = kv.Value;
					DetachCellEvents(cell);
					cell.Dispose();
				}
				cells.Clear();
				cells = null;
			}

			selectedItems.Clear();
			table = null;

			// Subclass cleanup runs before the base dispose.
			OnDisposed();
			base.Dispose();
		}
		protected virtual int GetSection(int position) { return 0; }
		protected virtual int GetSectionCount() { return 1; }
		protected virtual int GetRow(int section, int position) { return position; }
		protected virtual int GetRowCount(int section)
		{
			// The base layout is one section holding every shadow item.
			if (shadowItems != null)
				return shadowItems.Count;

			return 0;
		}
		protected virtual int GetItemPosition(int section, int row) { return row; }
		/// <summary>
		/// This requires shadowItems to be loaded; a null copy throws.
		/// </summary>
		protected virtual int GetItemPosition(object item) { return shadowItems.IndexOf(item); }
		protected virtual T GetItem(int section, int row) { return (T)shadowItems[row]; }
		protected virtual T GetItem(int position)
		{
			int section = GetSection(position);
			int row = GetRow(section, position);
			return GetItem(section, row);
		}
		protected virtual TableViewCell CreateCell()
		{
			return new TableViewCell();
		}
		protected virtual void DisposeCell(TableViewCell cell)
		{
			// The key is read before the cell is disposed, because disposal may release the view.
			int tag = cell.View.Key;

			DetachCellEvents(cell);
			cell.Dispose();

			cells.Remove(tag);
		}
		protected virtual TableViewCell GetCell(int tag)
		{
			TableViewCell cell = null;
			if (cells.TryGetValue(tag, out cell))
				return cell;

			return null;
		}
		protected virtual MBTableViewCell GetCellView(int position)
		{
			int section = GetSection(position);
			int row = GetRow(section, position);
			return GetCellView(section, row);
		}
		protected virtual MBTableViewCell GetCellView(int section, int row)
		{
			MBTableViewCell view = null;
			// Linear search over attached cells; returns null when no visible cell currently shows
			// that row.
			ForEachUntil(delegate(TableViewCell cell, int s, int r)
			{
				if (s == section && r == row)
				{
					view = cell.View;
					return true;
				}

				return false;
			});

			return view;
		}
		protected virtual MBTableViewCell GetOrCreateCellView(int section, int row, MBTableViewCell view)
		{
			// A new cell is made when there is no recycled view or its key belongs to no tracked
			// cell. Either way, UpdateCellView then restamps section and row.
			if (view == null || !cells.ContainsKey(view.Key))
			{
				TableViewCell cell = CreateCell();
				AttachCellEvents(cell);

				view = cell.View;
				view.Key = ++currentId;
				view.Row = row;
				view.Section = section;
				cells[view.Key] = cell;
			}

			UpdateCellView(view, section, row);
			return view;
		}
		protected virtual void UpdateCell(TableViewCell cell, T item)
		{
			MBTableViewCell cellView = cell.View;
			int section = cell.Section;
			int row = cell.Row;
			// A neighbour position of -1 makes IsItemSelected return false and GetItemColor return
			// null.
			int position = GetItemPosition(section, row);
			int nextSiblingPosition = GetNextSiblingPosition(position);
			int previousSiblingPosition = GetPreviousSiblingPosition(position);

			cellView.IsHighlighted = false;
			cellView.IsNextSiblingSelected = IsItemSelected(nextSiblingPosition);
			cellView.IsPreviousSiblingSelected = IsItemSelected(previousSiblingPosition);
			cellView.IsTransparent = table.IsTransparent;
			cellView.NextSiblingCellBorderStyle = GetItemBorderStyle(nextSiblingPosition);
			cellView.NextSiblingCellStyle = GetItemStyle(nextSiblingPosition);
			cellView.PreviousSiblingCellBorderStyle = GetItemBorderStyle(previousSiblingPosition);
			cellView.PreviousSiblingCellStyle = GetItemStyle(previousSiblingPosition);
			cellView.Style = GetItemStyle(position);

			// Selection is tested with List.Contains, which uses the item type's default equality.
			cell.IsSelected = selectedItems.Contains(GetItem(section, row));
			cell.PaletteColor = GetItemColor(position);

			// The base class never reports a row below a collapse, so cells stay visible unless a
			// subclass overrides that.
			if (GetIsItemBelowCollapse(position))
				cellView.SetVisibility(false);
			else
				cellView.SetVisibility(true);
		}
		protected virtual void UpdateCellView(MBTableViewCell cell, int section, int row)
		{
			int rowCount = GetRowCount(section);
			int position = GetItemPosition(section, row);
			int nextPosition = GetNextSiblingPosition(position);

			cell.IsFirstInTable = position == 0;
			cell.IsLastInTable = nextPosition == -1;
			cell.IsSelected = selectedItems.Contains(GetItem(section, row));
			cell.Row = row;
			cell.RowCount = rowCount;
			cell.RowHeight = GetViewHeight(position);
			cell.Section = section;
		}
		protected virtual void UpdateCellViews()
		{
			ForEach(delegate(TableViewCell cell, int section, int row)
			{
				MBTableViewCell cellView = cell.View;
				if (cellView != null)
					UpdateCellView(cellView, section, row);
			});
		}
		protected virtual void ScrollToSelectedCellView(int offset, int increment = 100, Action callback = null)
		{
			if (selectedItems.Count == 1)
				ScrollToCellView(selectedItems[0], offset, increment, callback);
		}
		protected virtual void ScrollToCellView(object item, int offset, int increment = 100, Action callback = null)
		{
			MBTableView table = Table.View;
			// Post defers the work to the view's queue, so duration and position are computed when
			// it runs. Clearing the local afterwards releases the captured view.
			table.Post(delegate
			{
				int duration = ComputeScrollDuration(item, increment);
				int position = GetItemPosition(item);

				table.SmoothScrollToPositionFromTop(position, MBMetrics.Scale(offset), duration, callback);
				table = null;
			});
		}
		protected virtual int ComputeScrollDuration(object item, int increment = 200)
		{
			int itemPosition = GetItemPosition(item);
			int firstViewPosition = table.View.GetFirstFullyVisiblePosition();

			// At least one increment is used. For example, item 10 with first visible 4 and
			// increment 100 gives 6 * 100 = 600, while item 4 gives 1 * 100 = 100.
			int numberOfIndicies = Math.Max(1, Math.Abs(itemPosition - firstViewPosition));

			return increment * numberOfIndicies;
		}
		protected virtual bool CanSelectCellView(MBTableViewCell cell)
		{
			return true;
		}
		protected void ReloadShadowItems(ArrayList shadowItems = null)
		{
			// With no argument, the current items are copied; a null items list would make the
			// ArrayList constructor throw.
			this.shadowItems = shadowItems ?? new ArrayList(this.items);
			OnShadowItemsReloaded();
		}
		protected virtual void AttachCellEvents(TableViewCell cell)
		{ }
		protected virtual void DetachCellEvents(TableViewCell cell)
		{ }
		protected void ForEach(Action<TableViewCell, int, int> callback)
		{
			ForEachUntil(delegate(TableViewCell cell, int section, int row)
			{
				callback(cell, section, row);
				return false;
			});
		}
		protected void ForEachUntil(Func<TableViewCell, int, int, bool> callback)
		{
			if (cells.Count == 0)
				return;

			// Cells are visited top to bottom. Detached cells and cells whose section or row now
			// lies beyond the data, which happens after the list shrinks, are skipped.
			var ordered = cells.Values.OrderBy(c => c.Section).ThenBy(c => c.Row);
			int sectionCount = GetSectionCount();

			foreach (TableViewCell cell in ordered)
			{
				Android.Views.View cellView = cell.View;
				if (cellView.Parent == null || cell.Section >= sectionCount)
					continue;

				int rowCount = GetRowCount(cell.Section);
				if (cell.Row >= rowCount)
					continue;

				if (callback(cell, cell.Section, cell.Row))
					return;
			}
		}
		protected virtual void MoveToItem(int position)
		{
			Table.View.MoveToItem(position);
		}
		protected virtual void OnBeforeReload()
		{ }
		protected virtual void OnAfterReload()
		{ }
		protected virtual void OnShadowItemsReloaded()
		{ }
		protected virtual void OnRendered(TableViewCell cell)
		{
			OnRendered(cell, GetItem(cell.Section, cell.Row));
		}
		protected virtual void OnRendered(TableViewCell cell, T item)
		{
			UpdateCell(cell, item);

			// The render callback runs after UpdateCell, so it sees final styles and selection.
			Action<TableViewCell, T> callback = table.RenderedCallback;
			if (callback != null)
				callback(cell, item);
		}
		protected virtual void OnSelected(TableViewCell cell)
		{
			OnSelected(cell, GetItem(cell.Section, cell.Row));
		}
		protected virtual void OnSelected(TableViewCell cell, object item)
		{
			// A cell's own sound takes precedence; the table's sound plays only when the cell has
			// none.
			MBSound sound = cell.Sound;
			if (sound != null)
				sound.Play();
			else
			{
				sound = table.Sound;
				if (sound != null)
					sound.Play();
			}

			// Both commands run with the item, the cell's first and then the table's.
			var command = cell.Command;
			if (command != null)
				command.Execute(item);

			command = table.Command;
			if (command != null)
				command.Execute(item);
		}
		protected virtual void OnSelectItem(T item)
		{
			if (table.SelectionStyle == MBTableViewSelectionStyle.Multi)
			{
				// Multi toggles membership of the item.
				if (selectedItems.Contains(item))
				{
					selectedItems.Remove(item);
					OnSelectionChanged();
				}
				else
				{
					selectedItems.Add(item);
					OnSelectionChanged();
				}
			}
			else
			{
				// In other styles, a different item replaces the selection. Under Toggle, the same
				// item clears it; under other styles, the same item changes nothing and raises no
				// notification.
				if (selectedItems.Count == 0 || selectedItems[0] != item)
				{
					selectedItems.Clear();
					selectedItems.Add(item);
					OnSelectionChanged();
				}
				else if (selectedItems.Count == 1 && table.SelectionStyle == MBTableViewSelectionStyle.Toggle)
				{
					selectedItems.Clear();
					OnSelectionChanged();
				}
			}
		}
		protected virtual void OnSelectionChanged()
		{
			// Cell visuals are refreshed before the table is told, so handlers see updated cells.
			UpdateCells();
			table.OnSelectionChanged();
		}
		protected virtual void OnCellViewCustomAction(MBTableViewCell cell, string id)
		{
		}
		protected virtual void OnCellViewTapped(MBTableViewCell view)
		{
			if (view == null)
				return;

			if (CanSelectCellView(view))
			{
				int row = view.Row;
				int section = view.Section;
				T item = GetItem(section, row);

				switch (table.SelectionStyle)
				{
					// Invoke leaves the selection alone but still reaches OnSelected below, as
					// does any style not listed.
					case MBTableViewSelectionStyle.Invoke:
						break;

					case MBTableViewSelectionStyle.Picker:
					case MBTableViewSelectionStyle.Multi:
					case MBTableViewSelectionStyle.Toggle:
						SelectItem(item);
						break;
				}

				OnSelected(GetCell(view.Key), item);
			}
		}
		protected virtual void OnCellViewPressDown(MBTableViewCell cell)
		{
			int section = cell.Section;
			int rowCount = GetRowCount(section);

			cell.IsHighlighted = true;

			int row = cell.Row;
			// Neighbour press flags are set only within the same section, and only for neighbours
			// that have an attached cell.
			if (row > 0)
			{
				MBTableViewCell previousView = GetCellView(section, row - 1);
				if (previousView != null)
					previousView.IsNextSiblingCellPressed = true;
			}

			if (row + 1 < rowCount)
			{
				MBTableViewCell nextView = GetCellView(section, row + 1);
				if (nextView != null)
					nextView.IsPreviousSiblingCellPressed = true;
			}
		}
		protected virtual void OnCellViewPressUp(MBTableViewCell view)
		{
			// Press state is cleared on every attached cell, not just the released one.
			ForEach(delegate(TableViewCell cell, int section, int row)
			{
				MBTableViewCell cellView = cell.View;
				if (cellView != null)
				{
					cellView.IsHighlighted = false;
					cellView.IsNextSiblingCellPressed = false;
					cellView.IsPreviousSiblingCellPressed = false;
				}
			});
		}
		protected virtual void OnDisposed()
		{ }
		protected virtual void OnItemsDisposed()
		{ }
		protected virtual void OnItemsInitialized()
		{ }
		protected virtual void OnItemsChanged()
		{ }
		protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any change event rebuilds everything: the copy is retaken, the table is reloaded and
			// the selection is restored from the table.
			RepopulateItems();
		}
		protected virtual MBColor GetItemColor(int position)
		{
			var palette = this.Table.Palette;
			// A -1 position from sibling lookups yields no color.
			if (palette != null && position != -1)
			{
				T item = GetItem(position);
				if (item != null)
					return palette.GetColor(item);
			}

			return null;
		}
		protected virtual MBTableViewCellBorderStyle GetItemBorderStyle(int position)
		{
			return MBTableViewCellBorderStyle.Default;
		}
		protected virtual MBTableViewCellStyle GetItemStyle(int position)
		{
			return table.CellStyle;
		}
		protected virtual bool IsItemSelected(int position)
		{
			if (position != -1)
			{
				T item = GetItem(position);
				if (item != null)
					return selectedItems.Contains(item);
			}

			return false;
		}
		protected virtual void RepopulateItems()
		{
			DisposeItems();
			InitializeItems();
		}
		protected virtual void DisposeItems()
		{
			// Unsubscribing from the outgoing list stops its events reaching this source. The
			// selection is cleared here and later restored from table.SelectedItems.
			this.DetachCollectionChangeEvent(items);
			this.shadowItems = null;

			ClearSelectedItems();

			OnItemsDisposed();
		}
		protected virtual void InitializeItems()
		{
			this.AttachCollectionChangeEvent(items);

			// A null list leaves shadowItems null from DisposeItems, so Count is 0.
			if (this.items != null)
				this.shadowItems = new ArrayList(this.items);

			Reload();

			T[] selectedItems = table.SelectedItems;
			if (selectedItems != null && selectedItems.Length > 0 && items != null)
			{
				// The table's selection is filtered to items contained in the new list, and the
				// local hides the field of the same name.
				selectedItems = selectedItems.Where(i => items.Contains(i))
											 .ToArray();

				this.SelectItems(selectedItems);
			}

			OnItemsInitialized();
			OnItemsChanged();
		}
		protected void ClearSelectedItems()
		{
			selectedItems.Clear();
		}
		protected void AttachCollectionChangeEvent(IList list)
		{
			// Lists that do not implement INotifyCollectionChanged are not watched.
			INotifyCollectionChanged notify = list as INotifyCollectionChanged;
			if (notify != null)
				notify.CollectionChanged += OnCollectionChanged;
		}
		protected void DetachCollectionChangeEvent(IList list)
		{
			INotifyCollectionChanged notify = list as INotifyCollectionChanged;
			if (notify != null)
				notify.CollectionChanged -= OnCollectionChanged;
		}
	}
}
