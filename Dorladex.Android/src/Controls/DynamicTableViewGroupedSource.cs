/*
 * Groups the base source's items into sections and lays them out as one flat list of section
 * objects, items and optional collapse footers, which the table view addresses by position.
 * InitializeSections rebuilds both the section list and the flat list on every reload, carrying
 * each section's collapsed state across by its text. The position queries (section, row, siblings,
 * header or footer tests) all walk that flat list, and header and footer views are cached in
 * dictionaries under keys drawn from one counter. A move regenerates a flat list from the current
 * Items and compares it with the stored one to decide which headers and footers must show, hide or
 * resize, then starts an animated move operation. Expanding or collapsing a section sets a flag
 * that makes IsAnimating true until the animation finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

namespace Dorladex.Controls
{
  internal abstract class DynamicTableViewGroupedSource<T> : DynamicTableViewSource<T>
    where T : class
  {
    /// <summary>
    /// One section: its key text, the items in it, collapse settings, and the header and footer
    /// views last rendered for it.
    /// </summary>
    protected class TableViewSourceGroup : IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
      public readonly int Index;
      public readonly string Text;
      public readonly T[] Items;
      public readonly bool Collapsable;
      public readonly int CollapseLimit;
      /// <summary>
      /// Set by GetHeaderView and GetCollapseAndExpandFooterView so that a later move can animate
      /// the section's current views.
      /// </summary>
      public MBView View;
      public MBView FooterView;
      public bool Collapsed;

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// A collapseLimit of zero or less leaves the group not collapsable, and Collapsed then stays
      /// false whatever is passed in.
      /// </summary>
      public TableViewSourceGroup(int index, string text, T[] items, int collapseLimit, bool collapsed)
      {
        Index = index;
        Items = items;
        Text = text;
        if (collapseLimit > 0)
        {
          Collapsable = true;
          Collapsed = collapsed;
        }

        CollapseLimit = collapseLimit;
      }

      /// <summary>
      /// Copies the section with no items and no collapse limit, keeping its views, so visibility
      /// and height can be asked for the state after its last item leaves.
      /// </summary>
      public TableViewSourceGroup AsEmpty()
      {
        return new TableViewSourceGroup(Index, Text, new T[0], 0, false) { View = this.View, FooterView = this.FooterView };
      }

      public void Dispose()
      {
        this.OnDisposed();
      }

      protected virtual void OnDisposed()
      {
      }

      protected virtual void OnPropertyChanged(string propertyName)
      {
        var handler = this.PropertyChanged;
        if (handler != null)
          handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Shared by header and footer creation, so each key is unique across both dictionaries and is
    /// never reused.
    /// </summary>
    int currentId = 0;
    /// <summary>
    /// Maps a view's Key to the header object built for it, so a recycled view can be matched back
    /// to its header.
    /// </summary>
    Dictionary<int, TableViewSectionHeader> headers;
    Dictionary<int, TableViewSectionCollapseFooter> collapseFooters;
    List<TableViewSourceGroup> sections;
    /// <summary>
    /// Layout per section: the group, its items in order, then a footer object if the group is
    /// collapsable; e.g. three items with a limit gives [G, a, b, c, F].
    /// </summary>
    List<object> sectionsFlat;
    /// <summary>
    /// True from the start of a collapse or expand until its completion callback, and fed into
    /// IsAnimating.
    /// </summary>
    bool isExpandingGroup = false;

    public DynamicTableViewGroupedSource(TableView<T> table)
      : base(table)
    {
      this.collapseFooters = new Dictionary<int, TableViewSectionCollapseFooter>();
      this.headers = new Dictionary<int, TableViewSectionHeader>();
      this.sections = new List<TableViewSourceGroup>();
      this.sectionsFlat = new List<object>();
    }

    public override int Count
    {
      get
      {
        // When grouped the count includes header and footer entries, not only items.
        if (IsGrouped)
          return sectionsFlat.Count;

        return base.Count;
      }
    }

    /// <summary>
    /// The position must hold a group; the view is stored on it before the render hook runs.
    /// </summary>
    public override MBTableViewSectionHeader GetHeaderView(int position, MBTableViewSectionHeader convertView)
    {
      var group = sectionsFlat[position] as TableViewSourceGroup;
      var view = GetOrCreateHeaderView(position, convertView);
      group.View = view;
      this.OnHeaderRendered(GetHeader(view.Key), group);
      return view;
    }

    public override MBTableViewSectionCollapseFooter GetCollapseAndExpandFooterView(int position, MBTableViewSectionCollapseFooter convertView)
    {
      var view = GetOrCreateCollapseAndExpandFooterView(position, convertView);
      var section = GetSection(position);
      var group = sections[section];
      group.FooterView = view;
      this.OnCollapseAndExpandFooterRendered(GetCollapseAndExpandFooter(view.Key), group);
      return view;
    }

    /// <summary>
    /// When grouped, the value at the position is cast to a group, so only header positions can be
    /// passed here.
    /// </summary>
    public override int GetHeaderViewHeight(int position)
    {
      return GetHeaderViewHeight((TableViewSourceGroup)sectionsFlat[position]);
    }

    /// <summary>
    /// The size is looked up on the section that GetSection finds before the position.
    /// </summary>
    public override int GetCollapseAndExpandFooterViewHeight(int position)
    {
      return GetHeaderViewHeight(sections[GetSection(position)]);
    }

    public override bool GetIsHeaderViewVisible(int position)
    {
      return GetIsHeaderViewVisible((TableViewSourceGroup)sectionsFlat[position]);
    }

    public override bool GetIsCollapseAndExpandFooterViewVisible(int position)
    {
      // At a header position the group itself is checked; elsewhere the section preceding the
      // position is used.
      if (GetIsHeader(position))
        return GetIsCollapseAndExpandFooterViewVisible((TableViewSourceGroup)sectionsFlat[position]);

      return GetIsCollapseAndExpandFooterViewVisible(sections[GetSection(position)]);
    }

    public override bool GetIsHeader(int position)
    {
      return position != -1 && IsGrouped && sectionsFlat[position] is TableViewSourceGroup;
    }

    public override bool GetIsCollapseAndExpandFooter(int position)
    {
      return position != -1 && IsGrouped && sectionsFlat[position] is TableViewSectionCollapseFooter;
    }

    /// <summary>
    /// Only item rows can be hidden by a collapse; headers, footers and the -1 position are
    /// excluded first.
    /// </summary>
    public override bool GetIsItemBelowCollapse(int position)
    {
      if (position == -1 || !IsGrouped || GetIsHeader(position) || GetIsCollapseAndExpandFooter(position))
        return false;

      var section = GetSection(position);
      var group = sections[section];
      var row = GetRow(section, position);
      // Rows are zero-based, so with a limit of 3 a collapsed section shows rows 0 to 2, and row 3
      // onward is below the collapse.
      return group.Collapsed && GetRow(section, position) > group.CollapseLimit - 1;
    }

    protected virtual int GetHeaderViewHeight(TableViewSourceGroup group)
    {
      return 40;
    }

    protected virtual int GetCollapseAndExpandFooterViewHeight(TableViewSourceGroup group)
    {
      return 40;
    }

    protected virtual bool GetIsHeaderViewVisible(TableViewSourceGroup group)
    {
      // A section with no items has a hidden header.
      return group.Items.Length > 0;
    }

    protected virtual bool GetIsCollapseAndExpandFooterViewVisible(TableViewSourceGroup group)
    {
      // The footer shows only when the section has more items than its limit, e.g. 4 items with a
      // limit of 3.
      return group.Collapsable && group.Items.Length > group.CollapseLimit;
    }

    /// <summary>
    /// Hook letting a subclass reject a recycled header view so a fresh one is built.
    /// </summary>
    protected virtual bool GetIsCachedHeaderViewValid(int position, MBTableViewSectionHeader view)
    {
      return true;
    }

    protected virtual MBTableViewSectionHeader GetOrCreateHeaderView(int position, MBTableViewSectionHeader view)
    {
      // A recycled view is reused only if its key is still registered and the hook accepts it;
      // otherwise a new header gets the next key.
      if (view == null || !headers.ContainsKey(view.Key) || !GetIsCachedHeaderViewValid(position, view))
      {
        var section = CreateHeader(position);
        view = section.View;
        view.Key = ++currentId;
        headers[view.Key] = section;
        OnHeaderCreated(section);
      }

      // Flags are refreshed on every call, reused view or not, since neighbours change as the list
      // changes.
      UpdateHeaderView(view, position);
      return view;
    }

    protected virtual MBTableViewSectionCollapseFooter GetOrCreateCollapseAndExpandFooterView(int position, MBTableViewSectionCollapseFooter view)
    {
      // Footers have no validity hook: any recycled view whose key is registered is reused.
      if (view == null || !collapseFooters.ContainsKey(view.Key))
      {
        var section = CreateCollapseAndExpandFooter();
        view = section.View;
        view.Key = ++currentId;
        collapseFooters[view.Key] = section;
        OnCollapseFooterCreated(section);
      }

      UpdateCollapseAndExpandFooterView(view, position);
      return view;
    }

    /// <summary>
    /// Returns null for a key that is not registered rather than throwing.
    /// </summary>
    protected virtual TableViewSectionCollapseFooter GetCollapseAndExpandFooter(int key)
    {
      TableViewSectionCollapseFooter footer = null;
      collapseFooters.TryGetValue(key, out footer);
      return footer;
    }

    protected virtual TableViewSectionHeader GetHeader(int key)
    {
      TableViewSectionHeader header = null;
      headers.TryGetValue(key, out header);
      return header;
    }

    protected virtual TableViewSectionHeader CreateHeader(int position)
    {
      return new TableViewSectionHeader();
    }

    protected virtual TableViewSectionCollapseFooter CreateCollapseAndExpandFooter()
    {
      return new TableViewSectionCollapseFooter();
    }

    /// <summary>
    /// By default a new section starts collapsed unless a saved state is passed.
    /// </summary>
    protected virtual TableViewSourceGroup CreateGroup(int index, string text, T[] items, int collapseLimit, bool collapsed = true)
    {
      return new TableViewSourceGroup(index, text, items, collapseLimit, collapsed);
    }

    protected virtual void UpdateHeaderView(MBTableViewSectionHeader header, int position)
    {
      // The view is last in the table when no visible entry follows it, so hidden headers and
      // footers at the end don't count.
      var nextSiblingPosition = GetNextSiblingPosition(position);
      header.IsFirstInTable = position == 0;
      header.IsLastInTable = nextSiblingPosition == -1;
    }

    protected virtual void UpdateCollapseAndExpandFooterView(MBTableViewSectionCollapseFooter footer, int position)
    {
      var nextSiblingPosition = GetNextSiblingPosition(position);
      footer.IsFirstInTable = position == 0;
      footer.IsLastInTable = nextSiblingPosition == -1;
    }

    /// <summary>
    /// Marks the cell when the nearest visible entry above or below is a header, so the cell can
    /// draw against it.
    /// </summary>
    protected override void UpdateCell(TableViewCell cell, T item)
    {
      base.UpdateCell(cell, item);
      var view = (MBDynamicTableViewCell)cell.View;
      var row = cell.Row;
      var section = cell.Section;
      var position = GetItemPosition(section, row);
      var nextSiblingPosition = GetNextSiblingPosition(position);
      var previousSiblingPosition = GetPreviousSiblingPosition(position);
      view.IsNextSiblingHeader = nextSiblingPosition != -1 && GetIsHeader(nextSiblingPosition);
      view.IsPreviousSiblingHeader = previousSiblingPosition != -1 && GetIsHeader(previousSiblingPosition);
    }

    /// <summary>
    /// Walks backwards to the nearest entry that is shown: an item, a header of a non-empty
    /// section, or a footer whose section exceeds its limit; returns -1 if none.
    /// </summary>
    public override int GetPreviousSiblingPosition(int position)
    {
      if (IsGrouped)
      {
        for (var i = position - 1; i >= 0; i--)
        {
          if ((!GetIsHeader(i) || GetIsHeaderViewVisible(i)) &&
              (!GetIsCollapseAndExpandFooter(i) || GetIsCollapseAndExpandFooterViewVisible(i)))
          {
            return i;
          }
        }
        return -1;
      }

      return base.GetPreviousSiblingPosition(position);
    }

    /// <summary>
    /// Same rule as the previous-sibling search, scanning forward to the end of the flat list.
    /// </summary>
    public override int GetNextSiblingPosition(int position)
    {
      if (IsGrouped)
      {
        for (int i = position + 1, l = sectionsFlat.Count; i < l; i++)
        {
          if ((!GetIsHeader(i) || GetIsHeaderViewVisible(i)) &&
              (!GetIsCollapseAndExpandFooter(i) || GetIsCollapseAndExpandFooterViewVisible(i)))
          {
            return i;
          }
        }

        return -1;
      }

      return base.GetNextSiblingPosition(position);
    }

    /// <summary>
    /// Scans backwards from the entry before the position to the nearest group; with [G0, a, b, F,
    /// G1, c], position 5 gives 1 and position 0 gives -1.
    /// </summary>
    protected override int GetSection(int position)
    {
      if (IsGrouped)
      {
        for (int i = position - 1; i >= 0; i--)
        {
          var group = sectionsFlat[i] as TableViewSourceGroup;
          if (group != null)
            return group.Index;
        }

        return -1;
      }

      return base.GetSection(position);
    }

    /// <summary>
    /// The row is the item's index within its section's array; a section of -1 is resolved from the
    /// position first.
    /// </summary>
    protected override int GetRow(int section, int position)
    {
      if (IsGrouped)
      {
        // Casts the entry to T, so the position must hold an item.
        var item = (T)sectionsFlat[position];
        if (section == -1)
          section = GetSection(position);

        return Array.IndexOf(sections[section].Items, item);
      }

      return base.GetRow(section, position);
    }

    protected override int GetItemPosition(int section, int row)
    {
      // Resolves the item through the section arrays, then finds it in the flat list by reference.
      if (IsGrouped)
        return GetItemPosition((object)GetItem(section, row));

      return base.GetItemPosition(section, row);
    }

    protected override int GetItemPosition(object item)
    {
      if (IsGrouped)
        return GetIndexInFlatItems(item);

      return base.GetItemPosition(item);
    }

    protected override int GetSectionCount()
    {
      if (IsGrouped)
        return sections.Count;

      return base.GetSectionCount();
    }

    protected override int GetRowCount(int section)
    {
      if (IsGrouped)
        return sections[section].Items.Length;

      return base.GetRowCount(section);
    }

    protected override T GetItem(int section, int row)
    {
      if (IsGrouped)
        return sections[section].Items[row];

      return base.GetItem(section, row);
    }

    protected override T GetItem(int position)
    {
      if (IsGrouped)
        return (T)sectionsFlat[position];

      return base.GetItem(position);
    }

    /// <summary>
    /// Every key returned here must also appear in GetSectionKeys, since grouping indexes the
    /// dictionary built from those keys.
    /// </summary>
    protected abstract string GetSectionKey(T item);

    protected abstract string[] GetSectionKeys();

    /// <summary>
    /// Maps a section key to its collapse limit; keys not listed get a limit of 0 and are never
    /// collapsable.
    /// </summary>
    protected virtual Dictionary<string, int> GetCollapsableGroups()
    {
      return new Dictionary<string, int>();
    }

    protected virtual int GetSectionPosition(string key)
    {
      // Finds the section by text and returns the flat index of its group entry, or -1 if no
      // section has that text.
      var group = sections.FirstOrDefault(g => g.Text == key);
      if (group != null)
        return sectionsFlat.IndexOf(group);

      return -1;
    }

    protected virtual TableViewSourceGroup GetSectionForKey(string key)
    {
      return sections.FirstOrDefault(g => g.Text == key);
    }

    /// <summary>
    /// Ignored while any animation runs, so a second tap cannot toggle the same or another section
    /// mid-animation.
    /// </summary>
    protected virtual void ToggleGroupExpansion(int position, MBTableViewSectionCollapseFooter view)
    {
      if (!IsAnimating())
      {
        isExpandingGroup = true;
        var group = sections[GetSection(position)];
        group.Collapsed = !group.Collapsed;
        // On expand the cells are refreshed before the animation so the newly shown rows exist; on
        // collapse they are refreshed only after it completes, so the rows stay visible while
        // closing.
        if (!group.Collapsed)
        {
          UpdateCells();
          UpdateCellViews();
        }

        Table.View.ToggleGroupExpansion(new MBDynamicTableViewExpandGroupOperation(position, view, () => { OnToggleGroupExpansionLayoutCompleted(group); }, () => { OnToggleGroupExpansionCompleted(group); }), null);
      }
    }

    protected void OnToggleGroupExpansionLayoutCompleted(TableViewSourceGroup group)
    {
    }

    /// <summary>
    /// Finishes a collapse by refreshing cells, then clears the flag so further toggles and moves
    /// are allowed.
    /// </summary>
    protected virtual void OnToggleGroupExpansionCompleted(TableViewSourceGroup group)
    {
      if (group.Collapsed)
      {
        UpdateCells();
        UpdateCellViews();
      }

      isExpandingGroup = false;
    }

    protected virtual TableViewSourceGroup GetSectionGroup(int position)
    {
      return (TableViewSourceGroup)sectionsFlat[position];
    }

    /// <summary>
    /// The item's current flat index is compared with its index in a list regenerated from Items;
    /// int.MaxValue is kept as the new position when the change reports int.MaxValue.
    /// </summary>
    protected override void MoveItem(T item, System.Collections.Specialized.NotifyCollectionChangedEventArgs change)
    {
      if (IsGrouped)
      {
        var oldPosition = GetIndexInFlatItems(item);
        var position = int.MaxValue;
        if (change.NewStartingIndex != int.MaxValue)
          position = GetIndexInFlatItems(item, true);

        // Same index in both layouts means nothing visible moves, so the move completes at once
        // with no snapshot.
        if (oldPosition != position)
          MoveItem(item, oldPosition, position);
        else
          OnMoveItemCompleted(item, null);
      }
      else
        MoveItem(item, change.OldStartingIndex, change.NewStartingIndex);
    }

    /// <summary>
    /// Here parent is the item's section in the stored flat list and oldParent its section in the
    /// list regenerated from Items, so the first is the section it leaves and the second the one it
    /// enters.
    /// </summary>
    protected override void MoveItem(T item, int positionOld, int positionNew)
    {
      if (IsGrouped)
      {
        var parent = GetParentFromFlatItems(item);
        var parentView = parent.View;
        var parentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.None;
        var parentViewHeight = GetHeaderViewHeight(parent);
        var parentViewHeightNew = GetHeaderViewHeight(parent);
        var parentFooterView = parent.FooterView;
        var parentFooterViewMoveBehavior = MBDynamicTableViewMoveOperationFooterBehavior.None;
        var parentFooterViewHeight = GetCollapseAndExpandFooterViewHeight(parent);
        var parentFooterViewHeightNew = GetCollapseAndExpandFooterViewHeight(parent);

        // Leaving its only item empties the source section, so its header either resizes to the
        // empty height or hides.
        if (parent.Items.Length == 1)
        {
          var emptyParent = parent.AsEmpty();
          if (this.GetIsHeaderViewVisible(emptyParent))
          {
            parentViewHeightNew = GetHeaderViewHeight(emptyParent);
            if (parentViewHeight != parentViewHeightNew)
              parentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.Resize;
          }
          else
            parentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.Hide;
        }
        // Removing one item can bring the count to the limit, e.g. 4 items with a limit of 3
        // leaves 3, so the footer hides.
        if (this.GetIsCollapseAndExpandFooterViewVisible(parent) && parent.Items.Length - 1 <= parent.CollapseLimit)
          parentFooterViewMoveBehavior = MBDynamicTableViewMoveOperationFooterBehavior.Hide;

        var oldParentView = (MBView)null;
        var oldParentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.None;
        var oldParentViewHeight = 0;
        var oldParentViewHeightNew = 0;
        var oldParentFooterView = (MBView)null;
        var oldParentFooterViewMoveBehavior = MBDynamicTableViewMoveOperationFooterBehavior.None;
        var oldParentFooterViewHeight = 0;
        var oldParentFooterViewHeightNew = 0;
        // The destination is worked out only when there is a new position, so an int.MaxValue
        // target skips all destination effects.
        if (positionNew != int.MaxValue)
        {
          var oldParent = GetParentFromFlatItems(item, true);
          oldParentViewHeight = GetHeaderViewHeight(oldParent);
          oldParentViewHeightNew = GetHeaderViewHeight(oldParent);
          oldParentFooterViewHeight = GetCollapseAndExpandFooterViewHeight(oldParent);
          oldParentFooterViewHeightNew = GetCollapseAndExpandFooterViewHeight(oldParent);
          // The destination's views are taken from the stored group with the same text, since the
          // regenerated group has never been rendered.
          var oldParentPosition = GetSectionPosition(oldParent.Text);

          if (oldParentPosition != -1)
          {
            var oldParentGroup = GetSectionGroup(oldParentPosition);
            if (oldParentGroup != null)
            {
              oldParentView = oldParentGroup.View;
              oldParentFooterView = oldParentGroup.FooterView;
            }
          }

          // A different section that now holds exactly one item has just received its first, so
          // its header shows or resizes.
          if (oldParent.Text != parent.Text && oldParent.Items.Length == 1)
          {
            var emptyOldParent = oldParent.AsEmpty();
            if (this.GetIsHeaderViewVisible(emptyOldParent))
            {
              oldParentViewHeight = GetHeaderViewHeight(emptyOldParent);
              if (oldParentViewHeight != oldParentViewHeightNew)
                oldParentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.Resize;
            }
            else
              oldParentViewMoveBehavior = MBDynamicTableViewMoveOperationHeaderBehavior.Show;
          }

          // A count of exactly limit+1, e.g. 4 with a limit of 3, means the item pushed the
          // section over its limit, so its footer appears.
          if (oldParent.Collapsable && oldParent.Items.Length == (oldParent.CollapseLimit + 1))
            oldParentFooterViewMoveBehavior = MBDynamicTableViewMoveOperationFooterBehavior.Show;
          // A collapsed destination already over its limit keeps its footer in place during the
          // animation.
          if (oldParentFooterViewMoveBehavior == MBDynamicTableViewMoveOperationFooterBehavior.None && oldParent.Collapsed && oldParent.Items.Length > oldParent.CollapseLimit)
            oldParentFooterViewMoveBehavior = MBDynamicTableViewMoveOperationFooterBehavior.Stay;
        }

        // When no header or footer changes, or the cell has no view, the plain base move is used
        // instead of the custom operation.
        if (parentViewMoveBehavior != MBDynamicTableViewMoveOperationHeaderBehavior.None || oldParentViewMoveBehavior != MBDynamicTableViewMoveOperationHeaderBehavior.None ||
            parentFooterViewMoveBehavior != MBDynamicTableViewMoveOperationFooterBehavior.None || oldParentFooterViewMoveBehavior != MBDynamicTableViewMoveOperationFooterBehavior.None)
        {
          var view = GetCellView(positionOld);
          if (view != null)
          {
            // Snapshot of the items at the start of the move, handed to the completion callback.
            var shadowItems = new System.Collections.ArrayList(this.Items);
            var operation = new MBDynamicTableViewMoveOperation(
              positionOld,
              positionNew,
              (MBDynamicTableViewCell)view,
              parentView,
              oldParentView,
              parentViewMoveBehavior,
              oldParentViewMoveBehavior,
              parentViewHeight,
              parentViewHeightNew,
              oldParentViewHeight,
              oldParentViewHeightNew,
              parentFooterView,
              oldParentFooterView,
              parentFooterViewMoveBehavior,
              oldParentFooterViewMoveBehavior,
              parentFooterViewHeight,
              parentFooterViewHeightNew,
              oldParentFooterViewHeight,
              oldParentFooterViewHeightNew,
              null,
              null,
              null,
              () => { OnMoveItemCompleted(item, shadowItems); },
              () => { OnMoveItemReloadCompleted(item); }
            );
            this.MoveItem(item, operation);
            return;
          }
        }
      }

      base.MoveItem(item, positionOld, positionNew);
    }

    protected override bool HasPendingMove(T item)
    {
      // Otherwise a move is pending whenever the item's index in the stored flat list differs from
      // its index in a freshly regenerated one.
      if (base.HasPendingMove(item))
        return true;
      if (IsGrouped)
      {
        var oldPosition = GetIndexInFlatItems(item);
        var position = GetIndexInFlatItems(item, true);
        return oldPosition != position;
      }

      return false;
    }

    protected override void MoveToItem(int position)
    {
      // Scrolling to an item is redirected to its section header, so the header lands in view with
      // the item.
      if (IsGrouped && !GetIsHeader(position) && !GetIsCollapseAndExpandFooter(position))
      {
        var item = GetItem(position);
        var group = GetParentFromFlatItems(item);
        if (group != null)
          position = GetItemPosition(group);
      }

      base.MoveToItem(position);
    }

    protected override bool IsItemSelected(int position)
    {
      // Headers and footers occupy positions but are never reported as selected.
      if (GetIsHeader(position) || GetIsCollapseAndExpandFooter(position))
        return false;

      return base.IsItemSelected(position);
    }

    protected override bool IsAnimating()
    {
      return this.isExpandingGroup || base.IsAnimating();
    }

    protected virtual void OnHeaderCreated(TableViewSectionHeader header)
    {
    }

    protected virtual void OnCollapseFooterCreated(TableViewSectionCollapseFooter footer)
    {
    }

    protected virtual void OnHeaderRendered(TableViewSectionHeader header, TableViewSourceGroup group)
    {
      header.Text = group.Text;
    }

    protected virtual void OnCollapseAndExpandFooterRendered(TableViewSectionCollapseFooter footer, TableViewSourceGroup group)
    {
      // A collapsed footer offers to show all items; an expanded one offers to show fewer.
      footer.Text = group.Collapsed ? Dorladex.Resources.Strings.CommandShowAll : Dorladex.Resources.Strings.CommandShowFewer;
    }

    protected override void OnBeforeReload()
    {
      InitializeSections();
      base.OnBeforeReload();
    }

    protected override void OnShadowItemsReloaded()
    {
      InitializeSections();
      base.OnShadowItemsReloaded();
    }

    public override void OnCollapseAndExpandFooterViewTapped(int position, MBTableViewSectionCollapseFooter view)
    {
      // The table's command runs before the toggle, even when the toggle is then skipped because
      // an animation is running.
      if (IsGrouped)
      {
        var command = Table.CollapseOrExpandGroupCommand;
        if (command != null)
          command.Execute(null);
        ToggleGroupExpansion(position, view);
      }
    }

    protected override void OnDisposed()
    {
      if (headers != null)
      {
        // Disposes the cached header objects and every section, then drops both collections.
        foreach (var group in headers)
          group.Value.Dispose();
        headers.Clear();
        headers = null;
      }

      if (sections != null)
      {
        for (int i = 0, c = sections.Count; i < c; i++)
          sections[i].Dispose();
        sections.Clear();
        sections = null;
      }

      base.OnDisposed();
    }

    private void InitializeSections()
    {
      // Collapsed states are read before the sections are disposed, so a rebuilt section with the
      // same text keeps its state.
      var collapseSettings = this.sections.ToDictionary(s => s.Text, s => s.Collapsed);
      for (var i = 0; i < sections.Count; i++)
        sections[i].Dispose();

      sections.Clear();
      sectionsFlat.Clear();
      // When not grouped both lists stay empty and the base source handles all positions.
      if (IsGrouped)
      {
        sections = InitializeGroups(collapseSettings);
        sectionsFlat = InitializeFlatItems(sections);
      }
    }

    private List<TableViewSourceGroup> InitializeGroups(Dictionary<string, bool> collapseSettings = null)
    {
      var groups = new List<TableViewSourceGroup>();
      var items = Items;
      if (items != null)
      {
        var sectionKeys = GetSectionKeys();
        // Every key gets a list up front, so sections with no items are still created, with hidden
        // headers; duplicate keys make ToDictionary throw.
        var groupedItems = sectionKeys.ToDictionary(k => k, e => new List<T>());
        foreach (T item in items)
        {
          var key = GetSectionKey(item);
          groupedItems[key].Add(item);
        }

        var collapsableGroups = GetCollapsableGroups();
        var index = 0;
        foreach (var group in groupedItems)
        {
          var key = group.Key;
          var groupItems = group.Value.ToArray();
          var collapseLimit = 0;
          var collapsed = true;
          // A key missing from the collapse map keeps a limit of 0.
          collapsableGroups.TryGetValue(key, out collapseLimit);
          // TryGetValue sets collapsed to false on a miss, so it is reset to true to make unknown
          // sections start collapsed.
          if (collapseSettings != null && !collapseSettings.TryGetValue(key, out collapsed))
            collapsed = true;

          // Indexes run 0, 1, 2 in enumeration order and match positions in the returned list,
          // which GetSection and GetItem rely on.
          groups.Add(CreateGroup(index++, key, groupItems, collapseLimit, collapsed));
        }
      }

      return groups;
    }

    private List<object> InitializeFlatItems(List<TableViewSourceGroup> groups)
    {
      var sectionsFlat = new List<object>();
      foreach (var group in groups)
      {
        sectionsFlat.Add(group);
        foreach (var item in group.Items)
          sectionsFlat.Add(item);

        // The footer entry is added for any collapsable section, whatever its count; whether it
        // shows is decided by GetIsCollapseAndExpandFooterViewVisible.
        if (group.Collapsable)
          sectionsFlat.Add(CreateCollapseAndExpandFooter());
      }
      return sectionsFlat;
    }

    /// <summary>
    /// With regenerate the lookup uses a layout built from the current Items and collapse states,
    /// leaving the stored lists unchanged; -1 means not found.
    /// </summary>
    private int GetIndexInFlatItems(object item, bool regenerate = false)
    {
      var sectionsFlat = this.sectionsFlat;
      if (regenerate)
      {
        var collapseSettings = this.sections.ToDictionary(s => s.Text, s => s.Collapsed);
        sectionsFlat = InitializeFlatItems(InitializeGroups(collapseSettings));
      }

      return sectionsFlat.IndexOf(item);
    }

    /// <summary>
    /// Walks backwards from the item's flat index to the nearest group; returns null if no group
    /// precedes it.
    /// </summary>
    private TableViewSourceGroup GetParentFromFlatItems(object item, bool regenerate = false)
    {
      var sectionsFlat = this.sectionsFlat;
      if (regenerate)
      {
        var collapseSettings = this.sections.ToDictionary(s => s.Text, s => s.Collapsed);
        sectionsFlat = InitializeFlatItems(InitializeGroups(collapseSettings));
      }

      for (var i = (sectionsFlat.IndexOf(item) - 1); i >= 0; i--)
      {
        var group = sectionsFlat[i] as TableViewSourceGroup;
        if (group != null)
          return group;
      }

      return null;
    }
  }
}
