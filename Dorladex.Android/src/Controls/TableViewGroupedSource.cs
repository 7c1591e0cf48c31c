/*
 * Extends the table source to show items in sections. When IsGrouped is true, items are bucketed
 * by section key into groups, and a flat list puts each group object before its items, so a flat
 * position is either a header or an item. Position, section and row lookups are answered from
 * these two lists; when not grouped, every override defers to the base single-section behaviour.
 * Both lists are rebuilt on reload and on shadow-item reload, before the base hook runs. Header
 * views are created on demand, keyed by an incrementing id, and reused when a recycled view's key
 * is still tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;

namespace Dorladex.Controls
{
	internal abstract class TableViewGroupedSource<T> : TableViewSource<T> where T : class
	{
		/// <summary>
		/// Last key handed to a header view; it is incremented before use, so keys start at 1.
		/// </summary>
		private int currentId = 0;
		/// <summary>
		/// Header wrappers by view key. They are owned here and disposed in OnDisposed.
		/// </summary>
		private Dictionary<int, TableViewSectionHeader> headers;
		private List<TableViewSourceGroup> sections;
		/// <summary>
		/// Each group followed by its items; this is the position space used by every grouped
		/// override.
		/// </summary>
		private List<object> sectionsFlat;

		/* Constructors */
		public TableViewGroupedSource(TableView<T> table) : base(table)
		{
			this.headers = new Dictionary<int, TableViewSectionHeader>();
			this.sections = new List<TableViewSourceGroup>();
			this.sectionsFlat = new List<object>();
		}

		/* Properties */
		public override int Count
		{
			get
			{
				if (IsGrouped)
				{
					int count = sectionsFlat.Count;
					// When the flat list holds only group entries and no items, the table reports
					// empty. For example, 3 groups with 0 items gives 3 - 3 = 0, so it returns 0,
					// while 3 groups with 5 items returns 8.
					if (count - sections.Count <= 0)
						return 0;

					return count;
				}

				return base.Count;
			}
		}

		/* Methods */
		public override MBTableViewSectionHeader GetHeaderView(int position, MBTableViewSectionHeader convertView)
		{
			MBTableViewSectionHeader headerView = GetOrCreateHeaderView(convertView);
			TableViewSectionHeader header = GetHeader(headerView.Key);
			TableViewSourceGroup group = sectionsFlat[position] as TableViewSourceGroup;

			OnHeaderRendered(header, group);
			return headerView;
		}
		public override int GetHeaderViewHeight(int position) { return GetHeaderViewHeight((TableViewSourceGroup)sectionsFlat[position]); }
		public override bool GetIsHeaderViewVisible(int position) { return GetIsHeaderViewVisible((TableViewSourceGroup)sectionsFlat[position]); }
		/// <summary>
		/// Sibling lookups return -1 for "none", so -1 is treated as not a header before the list
		/// is indexed.
		/// </summary>
		public override bool GetIsHeader(int position) { return position != -1 && IsGrouped && sectionsFlat[position] is TableViewSourceGroup; }
		protected abstract string GetSectionKey(T item);
		protected abstract string[] GetSectionKeys();

		protected virtual int GetHeaderViewHeight(TableViewSourceGroup group)
		{
			return 40;
		}
		protected virtual bool GetIsHeaderViewVisible(TableViewSourceGroup group)
		{
			// Empty groups have hidden headers, and the sibling walks below skip them.
			return group.Items.Length > 0;
		}
		protected virtual MBTableViewSectionHeader GetOrCreateHeaderView(MBTableViewSectionHeader view)
		{
			// A fresh header is created when there is no recycled view, or when the recycled
			// view's key is not in the dictionary.
			if (view == null || !headers.ContainsKey(view.Key))
			{
				TableViewSectionHeader header = CreateHeader();
				view = header.View;
				view.Key = ++currentId;
				headers[view.Key] = header;

				OnHeaderCreated(header);
			}

			UpdateHeaderView(view);
			return view;
		}
		protected virtual TableViewSectionHeader GetHeader(int key)
		{
			TableViewSectionHeader header = null;
			headers.TryGetValue(key, out header);

			return header;
		}
		protected virtual TableViewSectionHeader CreateHeader()
		{
			return new TableViewSectionHeader();
		}
		protected virtual void UpdateHeaderView(MBTableViewSectionHeader header)
		{ }
		protected override void UpdateCell(TableViewCell cell, T item)
		{
			MBTableViewCell cellView = cell.View;
			int row = cell.Row;
			int section = cell.Section;

			int position = GetItemPosition(section, row);
			int nextSiblingPosition = GetNextSiblingPosition(position);
			int previousSiblingPosition = GetPreviousSiblingPosition(position);

			// Records whether the neighbours are headers; the base call then sets the remaining
			// neighbour styles and selection.
			cellView.IsNextSiblingHeader = nextSiblingPosition != -1 && GetIsHeader(nextSiblingPosition);
			cellView.IsPreviousSiblingHeader = previousSiblingPosition != -1 && GetIsHeader(previousSiblingPosition);

			base.UpdateCell(cell, item);
		}
		public override int GetPreviousSiblingPosition(int position)
		{
			if (IsGrouped)
			{
				for (int i = position - 1; i >= 0; i--)
				{
					// Items and visible headers count as siblings, while headers of empty groups
					// are skipped. For example, with [G0, a, G1(empty), G2, b], the next sibling
					// of a is found by skipping position 2 and returning 3.
					if (!GetIsHeader(i) || GetIsHeaderViewVisible(i))
						return i;
				}

				return -1;
			}

			return base.GetPreviousSiblingPosition(position);
		}
		public override int GetNextSiblingPosition(int position)
		{
			if (IsGrouped)
			{
				for (int i = position + 1, length = sectionsFlat.Count; i < length; i++)
				{
					if (!GetIsHeader(i) || GetIsHeaderViewVisible(i))
						return i;
				}

				return -1;
			}

			return base.GetNextSiblingPosition(position);
		}
		protected override int GetSection(int position)
		{
			if (IsGrouped)
			{
				// The scan starts one before the position, so a header resolves to the previous
				// group's index, and position 0 gives -1.
				for (int i = position - 1; i >= 0; i--)
				{
					TableViewSourceGroup header = sectionsFlat[i] as TableViewSourceGroup;
					if (header != null)
						return header.Index;
				}

				return -1;
			}

			return base.GetSection(position);
		}
		protected override int GetRow(int section, int position)
		{
			if (IsGrouped)
			{
				// The flat entry must be an item. The row is found by reference search in the
				// group's array, so a duplicate item yields its first index.
				T item = (T)sectionsFlat[position];
				if (section == -1)
					section = GetSection(position);

				return Array.IndexOf(sections[section].Items, item);
			}

			return base.GetRow(section, position);
		}
		protected override int GetItemPosition(int section, int row)
		{
			if (IsGrouped)
				return GetItemPosition(GetItem(section, row));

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
		protected override void MoveToItem(int position)
		{
			// A move to an item is redirected to its group's header position. For example, with
			// [G0, a, b], MoveToItem(2) finds G0 and moves to 0.
			if (IsGrouped && !GetIsHeader(position))
			{
				T item = GetItem(position);
				TableViewSourceGroup group = GetParentFromFlatItems(item);
				if (group != null)
					position = GetItemPosition(group);
			}

			base.MoveToItem(position);
		}
		protected override bool IsItemSelected(int position)
		{
			// Header positions never count as selected.
			if (GetIsHeader(position))
				return false;

			return base.IsItemSelected(position);
		}
		protected virtual void OnHeaderCreated(TableViewSectionHeader header)
		{ }
		protected virtual void OnHeaderRendered(TableViewSectionHeader header, TableViewSourceGroup group)
		{
			// The header's height and text come from the group before the table's rendered-header
			// callback sees it.
			header.SectionHeight = GetHeaderViewHeight(group);
			header.Text = group.Text;

			Action<TableViewSectionHeader> callback = Table.RenderedHeaderCallback;
			if (callback != null)
				callback(header);
		}
		protected override void OnBeforeReload()
		{
			// Sections are rebuilt before the base hook, so the later reload steps see current
			// groups.
			InitializeSections();
			base.OnBeforeReload();
		}
		protected override void OnShadowItemsReloaded()
		{
			InitializeSections();
			base.OnShadowItemsReloaded();
		}
		protected override void OnDisposed()
		{
			if (headers != null)
			{
				// Headers are disposed and the collections are nulled, so the source cannot be
				// used afterwards.
				foreach (var header in headers)
					header.Value.Dispose();

				headers.Clear();
				headers = null;
			}

			if (sections != null)
			{
				sections.Clear();
				sections = null;
			}

			if (sectionsFlat != null)
			{
				sectionsFlat.Clear();
				sectionsFlat = null;
			}

			base.OnDisposed();
		}
		private void InitializeSections()
		{
			if (IsGrouped)
			{
				sections = InitializeGroups();
				sectionsFlat = InitializeFlatItems(sections);
			}
			else
			{
				// When not grouped, the lists are emptied rather than rebuilt.
				sections.Clear();
				sectionsFlat.Clear();
			}
		}
		private List<TableViewSourceGroup> InitializeGroups()
		{
			List<TableViewSourceGroup> sections = new List<TableViewSourceGroup>();
			// Groups are built from Items, the caller's list, not from the shadow copy.
			System.Collections.IList shadowItems = Items;
			if (shadowItems != null)
			{
				// The dictionary is seeded with every key, so sections with no items still appear.
				// A key returned by GetSectionKey that is not in GetSectionKeys makes the indexer
				// throw KeyNotFoundException, and duplicate keys make ToDictionary throw
				// ArgumentException.
				Dictionary<string, List<T>> grouped = GetSectionKeys().ToDictionary(k => k, e => new List<T>());
				foreach (T item in shadowItems)
				{
					string key = GetSectionKey(item);
					grouped[key].Add(item);
				}

				int index = 0;
				// Group indexes are assigned in dictionary enumeration order, and GetSection
				// returns that index to address sections.
				foreach (var group in grouped)
				{
					T[] items = group.Value.ToArray();
					string text = group.Key;
					sections.Add(new TableViewSourceGroup(index++, text, items));
				}
			}

			return sections;
		}
		private List<object> InitializeFlatItems(List<TableViewSourceGroup> groups)
		{
			List<object> items = new List<object>();
			// For example, groups A[x, y] and B[] flatten to [A, x, y, B].
			foreach (TableViewSourceGroup group in groups)
			{
				items.Add(group);
				foreach (T item in group.Items)
					items.Add(item);
			}

			return items;
		}
		private int GetIndexInFlatItems(object item, bool regenerate = false)
		{
			List<object> items = sectionsFlat;
			// With regenerate set, fresh lists are built for this lookup only and are not stored.
			if (regenerate)
				items = InitializeFlatItems(InitializeGroups());

			return items.IndexOf(item);
		}
		private TableViewSourceGroup GetParentFromFlatItems(object item, bool regenerate = false)
		{
			List<object> items = sectionsFlat;
			if (regenerate)
				items = InitializeFlatItems(InitializeGroups());

			int index = items.IndexOf(item);
			// Walks back from the item to the nearest group; if the item is absent, the index is
			// -1, the loop never runs, and null is returned.
			for (int i = index - 1; i >= 0; i--)
			{
				TableViewSourceGroup group = items[i] as TableViewSourceGroup;
				if (group != null)
					return group;
			}

			return null;
		}

		/* Nested Types */
		protected class TableViewSourceGroup
		{
			/// <summary>
			/// Index is the group's position in sections, which GetSection returns for the rows
			/// beneath it.
			/// </summary>
			public readonly int Index;
			public readonly string Text;
			public readonly T[] Items;

			public TableViewSourceGroup(int index, string text, T[] items)
			{
				this.Index = index;
				this.Items = items;
				this.Text = text;
			}
		}
	}
}
