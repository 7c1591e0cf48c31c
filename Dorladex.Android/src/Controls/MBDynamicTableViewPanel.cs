/*
 * Lays out a column of item views under a dynamic table cell: long items first, then short items,
 * each followed by a 7-unit scaled gap, and finally an actions row after a 10-unit gap.
 * MeasureViews and PositionViews walk the lists in the same order with the same gaps, so the
 * measured height matches the laid-out frames. Item and action colors come from the owning cell's
 * style when items are added and on every UpdateContent, which the cell calls from its own
 * UpdateContent. Item widths are the panel width minus the left and right padding.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Dorladex;

namespace Dorladex.Controls
{
	internal abstract class MBDynamicTableViewPanel : MBView
	{
		public static readonly float ContentPaddingLeft = MBMetrics.Scale (30);
		
		public static readonly float ContentPaddingRight = MBMetrics.Scale (25);
		
		/// <summary>
		/// Total horizontal padding subtracted from each item's width.
		/// </summary>
		public static readonly float ContentPaddingWidth = ContentPaddingLeft + ContentPaddingRight;
		
		private MBDynamicTableViewCell cell;
		
		private List<MBDynamicTableViewPanelShortItem> itemsShort;
		
		private List<MBDynamicTableViewPanelLongItem> itemsLong;
		
		private MBDynamicTableViewPanelActions actions;
		
		/// <summary>
		/// Plain flag with no side effects. The cell sets it false when hiding starts and true once
		/// showing finishes.
		/// </summary>
		private bool isOpen;
		
		public MBDynamicTableViewPanel (MBDynamicTableViewCell cell)
		{
			this.cell = cell;
			
			InitializeTheme ();
		}
		
		/// <summary>
		/// Constructor used when wrapping an existing Java handle. It skips InitializeTheme, so the
		/// item lists, the actions view and the cell are not set.
		/// </summary>
		public MBDynamicTableViewPanel (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}
		
		/// <summary>
		/// Subscriptions pass straight through to the actions view, so it must exist before
		/// handlers are added.
		/// </summary>
		public event EventHandler ViewCommandTapped {
			add { actions.ViewCommandTapped += value; }
			remove { actions.ViewCommandTapped -= value; }
		}
		
		public bool IsOpen {
			get { return isOpen; }
			set { isOpen = value; }
		}
		
		public bool IsViewCommandVisible {
			get { return actions.GetVisibility (); }
			set {
				// Layout is requested only when the visibility actually changes.
				if (actions.GetVisibility () != value) {
					actions.SetVisibility (value);
					this.SetNeedsLayout ();
				}
			}
		}
		
		public string ViewCommandText {
			get { return actions.ViewCommandText; }
			set { actions.ViewCommandText = value; }
		}
		
		protected MBDynamicTableViewCell Cell {
			get { return cell; }
		}
		
		protected List<MBDynamicTableViewPanelShortItem> ShortItems {
			get { return itemsShort; }
		}
		
		public void UpdateContent ()
		{
			// Re-reads the cell's current style colors for the actions and every item before
			// subclasses update and a redraw is requested.
			InitializeActionsTheme ();
			foreach (MBDynamicTableViewPanelShortItem item in itemsShort) {
				InitializeItemTheme (item);
			}
			foreach (MBDynamicTableViewPanelLongItem item in itemsLong) {
				InitializeItemTheme (item);
			}
			OnUpdateContent ();
			SetNeedsDisplay ();
		}

		protected override bool OnTouchEvent (MBTouchEvent e)
		{
			// Returning true marks every touch on the panel as handled.
			return true;
		}
		
		protected override void OnLayout (bool changed)
		{
			// Layout runs only when the frame changed. A negative width or height skips
			// positioning entirely.
			if (changed) {
				MBRectangleF f = GetPanelFrame ();
				if (f.Height < 0 || f.Width < 0) {
					return;
				}
				PositionViews(f.Size, f.X, 0);
			}
		}
		
		protected override MBSizeF OnMeasure (MBSizeF size)
		{
			MBSizeF s = MeasureViews(size);
			// The width is forced to the offered width, and only the height comes from the items.
			s.Width = size.Width;
			return s;
		}
		
		protected virtual void OnUpdateContent ()
		{
		}
		
		protected virtual MBSizeF MeasureViews (MBSizeF size)
		{
			float h = 0;
			MBSizeF s = size;
			s.Width -= ContentPaddingWidth;
			// Only visible items count, each adding its height plus a scaled gap of 7. For
			// example, two visible items 40 and 50 high plus visible actions 30 high give
			// 40+7+50+7+10+30 in scaled units.
			foreach (MBDynamicTableViewPanelLongItem item in itemsLong) {
				if (item.GetVisibility ()) {
					MBSizeF ms = item.Measure (s);
					h += ms.Height;
					h += MBMetrics.Scale (7);
				}
			}
			foreach (MBDynamicTableViewPanelShortItem item in itemsShort) {
				if (item.GetVisibility ()) {
					MBSizeF ms = item.Measure (s);
					h += ms.Height;
					h += MBMetrics.Scale (7);
				}
			}
			if (actions.GetVisibility ()) {
				// Actions are measured at the full width, not the padded item width.
				MBSizeF ms = actions.Measure (size);
				h += MBMetrics.Scale (10);
				h += ms.Height;
			}
			return new MBSizeF (size.Width, h);
		}
		
		protected virtual void PositionViews (MBSizeF size, float x, float y)
		{
			foreach (MBDynamicTableViewPanelLongItem item in itemsLong) {
				if (item.GetVisibility ()) {
					MBSizeF ms = InitializeItemFrame (item, size, x, y);
					y += MBMetrics.Scale (7);
					y += ms.Height;
				}
			}
			foreach (MBDynamicTableViewPanelShortItem item in itemsShort) {
				if (item.GetVisibility ()) {
					MBSizeF ms = InitializeItemFrame (item, size, x, y);
					y += MBMetrics.Scale (7);
					y += ms.Height;
				}
			}
			// Actions are framed even when hidden; MeasureViews counts them only when visible.
			MBSizeF s  = actions.Measure (size);
			actions.SetFrame (new MBRectangleF (x, y + MBMetrics.Scale (10), s.Width, s.Height), false);
		}
		
		/// <summary>
		/// Builds an MBImage from the given string and assigns it to the new item. Like the other
		/// overload, the item starts hidden unless hidden is false.
		/// </summary>
		public MBDynamicTableViewPanelShortItem AddShortItem (string image, bool hidden = true)
		{
			MBDynamicTableViewPanelShortItem item = AddShortItem (hidden);
			item.Image = new MBImage (image);
			return item;
		}

		public MBDynamicTableViewPanelShortItem AddShortItem (bool hidden = true)
		{
			// Each new item is added as a subview and themed immediately, so it matches the cell
			// colors before the next UpdateContent.
			MBDynamicTableViewPanelShortItem item = new MBDynamicTableViewPanelShortItem ();
			item.SetVisibility (!hidden);
			itemsShort.Add (item);
			AddSubview (item);
			InitializeItemTheme (item);
			return item;
		}

		public MBDynamicTableViewPanelLongItem AddLongItem (bool hidden = true)
		{
			MBDynamicTableViewPanelLongItem item = new MBDynamicTableViewPanelLongItem ();
			item.SetVisibility (!hidden);
			itemsLong.Add (item);
			AddSubview (item);
			InitializeItemTheme (item);
			return item;
		}

		public void RemoveShortItem (MBDynamicTableViewPanelShortItem item)
		{
			// Items not in the list are left untouched; removed ones are detached and disposed.
			if (itemsShort.Remove (item)) {
				item.RemoveFromSuperview ();
				item.Dispose ();
			}
		}

		public void RemoveLongItem (MBDynamicTableViewPanelLongItem item)
		{
			if (itemsLong.Remove (item)) {
				item.RemoveFromSuperview ();
				item.Dispose ();
			}
		}

		protected virtual MBRectangleF GetPanelFrame ()
		{
			return GetRelativeFrame ();
		}

		protected override void OnDisposed ()
		{
			// Detaches and disposes every item before clearing the lists.
			foreach (MBDynamicTableViewPanelShortItem item in itemsShort) {
				item.RemoveFromSuperview ();
				item.Dispose ();
			}
			foreach (MBDynamicTableViewPanelLongItem item in itemsLong) {
				item.RemoveFromSuperview ();
				item.Dispose ();
			}
			itemsShort.Clear ();
			itemsLong.Clear ();
	
			base.OnDisposed ();
		}
		
		private MBSizeF InitializeItemFrame (MBView view, MBSizeF s, float x, float y)
		{
			// The passed x is replaced with the left padding. For example, if the scaled paddings
			// are 30 and 25, a 400-wide panel gives items 345 wide starting at x 30.
			s.Width -= ContentPaddingWidth;
			x = ContentPaddingLeft;
			MBSizeF ms = view.Measure (s);
			view.SetFrame (new MBRectangleF (x, y, s.Width, ms.Height), false);
			return ms;
		}
		
		private void InitializeItemTheme (MBView view)
		{			
			// Palette styles take the cell's palette color and all others the special highlight
			// color. The half-transparent variant is used for pressed text and for long-item
			// separators.
			MBColor color = cell.Style.IsPalette () ? cell.PaletteColor : Colors.TableViewPanelSpecialHighlight;
			MBColor colorTr = color.Transparent (0.5f);
			MBDynamicTableViewPanelShortItem shortItem = view as MBDynamicTableViewPanelShortItem;
			if (shortItem != null) {
				shortItem.ButtonTextColor = color;
				shortItem.ButtonTextPressColor = colorTr;
				shortItem.ImageColor = color;
			} else {
				MBDynamicTableViewPanelLongItem longItem = view as MBDynamicTableViewPanelLongItem;
				if (longItem != null) {
					longItem.ButtonTextColor = color;
					longItem.ButtonTextPressColor = colorTr;
					longItem.SeparatorColor = colorTr;
				}
			}
		}

		private void InitializeActionsTheme ()
		{
			MBColor color = cell.Style.IsPalette () ? cell.PaletteColor : Colors.TableViewPanelSpecialHighlight;
			MBColor colorTr = color.Transparent(0.5f);
			actions.BorderColor = colorTr;
			actions.ViewCommandTextColor = color;
			actions.ViewCommandTextPressColor = colorTr;
		}
		
		private void InitializeTheme ()
		{
			this.SetBackground (Colors.Transparent);
			
			// The actions view and both lists are created here, and UpdateContent, MeasureViews
			// and the event accessors all depend on them. InitializeActionsTheme also needs the
			// actions view to exist first.
			actions = new MBDynamicTableViewPanelActions ();
			AddSubview (actions);
			
			itemsShort = new List<MBDynamicTableViewPanelShortItem> ();
			itemsLong = new List<MBDynamicTableViewPanelLongItem> ();

            InitializeActionsTheme ();

        }
	}
}
