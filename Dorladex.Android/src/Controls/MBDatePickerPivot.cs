/*
 * Draws a horizontal strip of labelled, pill-shaped items that the user can drag, fling or tap to
 * pick one value. UpdateCache lays out every item's rectangle once, with the selected item at the
 * Center position and the others packed to its left and right. panningX then shifts the whole
 * strip when drawing and hit-testing. Drags, flings and animations all change only panningX, and
 * they are clamped so that the first and last items can go no further than the Center position. A
 * tap on an item selects it, raises SelectedItemChanged and animates the strip to centre that
 * item. Rectangles need a non-zero width, so work that can't run yet is deferred to OnLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Dorladex.Controls
{
	/// <summary>
	/// The gesture detector created in InitializeTheme feeds touches into the explicit
	/// IMBGestureDetectorListener methods below.
	/// </summary>
	internal class MBDatePickerPivot : MBView, IMBGestureDetectorListener
	{
		public MBDatePickerPivot()
		{
			// Creates the empty item list and map, the gesture detector and the sound; everything
			// below assumes these exist.
			InitializeTheme();
		}

		public MBDatePickerPivot(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		// ------------------------------------------------------------------------------------
		// properties
		// ------------------------------------------------------------------------------------

		public int SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem != value)
				{
					// Changing the value this way moves the strip but does not raise
					// SelectedItemChanged; only a tap raises it.
					SetSelectedItem(value);
				}
			}
		}

		// ------------------------------------------------------------------------------------
		// events
		// ------------------------------------------------------------------------------------

		public event EventHandler SelectedItemChanged;

		// ------------------------------------------------------------------------------------
		// public methods
		// ------------------------------------------------------------------------------------

		public void SetItems(List<MBDatePickerPivotItem> items)
		{
			this.items = items;

			// The selection comes from the first item flagged IsSelected; if none is flagged, the
			// previous selectedItem value is kept.
			var selectedItem = this.items.FirstOrDefault(i => i.IsSelected);
			if (selectedItem != null)
			{
				this.selectedItem = selectedItem.Value;
			}

			// If the view has no width yet, the map stays empty and OnLayout rebuilds it later.
			UpdateCache();

			// The new rectangles already place the selected item at the Center position, so any
			// old offset would be stale.
			panningX = 0;
			panningCurrentX = 0;

			SetNeedsDisplay();
		}

		// ------------------------------------------------------------------------------------
		// IMBGestureDetectorListener
		// ------------------------------------------------------------------------------------

		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			// A touch during a fling only stops it and does not start a press, so that touch can
			// never become a tap.
			if (flinging)
			{
				flinging = false;
				fling.Cancel();
			}
			else
			{
				pressed = true;
				pressedX = (int)x;
				SetNeedsDisplay();
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			if (pressed)
			{
				// panningCurrentX is the drag distance of the current gesture, so a tap needs less
				// than TapSlop of movement since the press.
				if (Math.Abs(panningCurrentX) < TapSlop)
				{
					((IMBGestureDetectorListener)this).OnTouchTap(x, y);
				}
				pressed = false;
			}
			panningCurrentX = 0;

			return true;
		}

		/// <summary>
		/// Limits the fling to 1.5 view widths either way from the current offset. It is also
		/// limited by the offsets that bring the first or last item to its Center position. For
		/// example, with width 400 and panningX 0, the range is at most -600 to 600.
		/// </summary>
		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			var rect = GetRelativeFrame();
			var firstItem = items[0].Rect;
			var lastItem = items[items.Count - 1].Rect;

			var firstItemRelX = rect.Width.Center(firstItem.Width);
			var lastItemRelX = rect.Width.Center(lastItem.Width) + lastItem.Width;

			var max = Math.Min(panningX + rect.Width * 1.5f, -firstItem.X + firstItemRelX);
			var min = Math.Max(panningX - rect.Width * 1.5f, -lastItem.Right + lastItemRelX);

			flinging = true;
			fling = MBAnimation.Fling(this, (int)panningX, (int)velocityX, (int)min, (int)max, (offset) =>
			{
				panningX = offset;
				SetNeedsDisplay();
			});
			// Keeps touches flowing during the fling, so OnTouchDown can cancel it.
			fling.IsUserInteractionDisabled = false;
			// The completion clears the flag and the reference, so a later touch doesn't cancel a
			// finished animation.
			fling.Execute(() =>
			{
				flinging = false;
				fling = null;
			}, null);

			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			// Negated so that it can be added straight to panningX, where a positive value moves
			// items right.
			distanceX = -distanceX;

			var rect = GetRelativeFrame();
			var firstItem = items[0].Rect;
			// firstItem.X is now the first item's on-screen x.
			firstItem.X += (int)panningX;

			var firstItemRelX = rect.Width.Center(firstItem.Width);
			// The move would push the first item past its Center position, so panningX is set to
			// put it exactly there. For example, item at 140, Center 150 and a drag of 20 gives
			// panningX += 10 instead of 20.
			if ((firstItem.X + distanceX) > firstItemRelX)
			{
				panningX -= (firstItem.X - firstItemRelX);
				panningCurrentX -= (firstItem.X - firstItemRelX);
			}
			else
			{
				var lastItem = items[items.Count - 1].Rect;
				var lastItemRelX = rect.Width.Center(lastItem.Width) + lastItem.Width;
				// The move would pull the last item's right edge inside its centred limit, so
				// panningX is pinned to the offset that centres the last item.
				if ((lastItem.Right + panningX + distanceX) < lastItemRelX)
				{
					var newOffset = -lastItem.Right + lastItemRelX;
					panningX = newOffset;
					panningCurrentX = newOffset;
				}
				else
				{
					panningX += distanceX;
					panningCurrentX += distanceX;
				}
			}

			// Once the drag exceeds the slop, the press is dropped, so neither the press highlight
			// nor a tap follows.
			if (pressed && Math.Abs(panningCurrentX) > TapSlop)
			{
				pressed = false;
			}

			SetNeedsDisplay();
			return true;
		}

		/// <summary>
		/// Hit-tests at the x where the press began, not at the tap's x, against the current
		/// offset. Only the first matching item counts, and the event fires only if its value
		/// differs.
		/// </summary>
		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			if (pressed)
			{
				pressed = false;

				foreach (var item in items)
				{
					if (item.IsPressed(pressedX, (int)panningX))
					{
						if (selectedItem != item.Value)
						{
							SetSelectedItem(item.Value);
							OnSelectedItemChanged();
						}
						break;
					}
				}

				SetNeedsDisplay();
			}

			return true;
		}

		// ------------------------------------------------------------------------------------
		// overridden methods
		// ------------------------------------------------------------------------------------

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// After disposal the detector is null, so touches are not consumed.
			if (detector != null)
			{
				return detector.OnTouchEvent(e);
			}
			return false;
		}

		/// <summary>
		/// Stops the detector and any running fling before the base teardown, so no callback
		/// touches a disposed view.
		/// </summary>
		protected override void OnDisposed()
		{
			if (detector != null)
			{
				detector.Dispose();
				detector = null;
			}

			if (fling != null)
			{
				fling.Cancel();
				fling = null;
			}
			flinging = false;

			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// The width is whatever is offered; the height is always PivotHeight.
			return new MBSizeF(size.Width, PivotHeight);
		}

		protected override void OnLayout(bool changed)
		{
			if (items.Count == 0)
			{
				return;
			}

			// An empty map means SetItems ran before the view had a width, so the rectangles are
			// built now.
			if (itemsMap.Count == 0)
			{
				UpdateCache();
			}

			// A centring request that was deferred because of zero width is carried out once, on
			// the first layout with a width.
			if (GetRelativeFrame().Width > 0 && centerSelectedItemOnLayout)
			{
				centerSelectedItemOnLayout = false;
				CenterSelectedItem();
			}

			base.OnLayout(changed);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			var rect = GetRelativeFrame();
			var offset = (int)panningX;

			foreach (var item in items)
			{
				// Only items that overlap the visible frame at the current offset are drawn.
				if (item.IsInView(rect, offset))
				{
					DrawItem(canvas, item);
				}
			}

			base.OnDraw(canvas);
		}

		// ------------------------------------------------------------------------------------
		// private methods
		// ------------------------------------------------------------------------------------

		private void DrawItem(MBCanvas canvas, MBDatePickerPivotItem item)
		{
			var rect = item.Rect;
			rect.X = rect.X + (int)panningX;

			var textColor = Colors.ShardPivotText;
			var textFont = Fonts.FontNormal;

			// The selected style wins over the press highlight for the same item.
			if (item.IsSelected)
			{
				DrawItemBackground(canvas, rect, Colors.ShardPivotSelectedBackground);
				textColor = Colors.ShardPivotSelectedText;
				textFont = Fonts.FontNormalBold;
			}
			else
			if (pressed && item.IsPressed(pressedX, (int)panningX))
			{
				DrawItemBackground(canvas, rect, Colors.ShardPivotPressBackground);
			}

			// Only the text is vertically centred in the pivot; DrawItemBackground sets its own Y
			// and height.
			rect.Y = PivotHeight.Center(rect.Height);
			DrawText(canvas, item.Text, textFont, textColor, rect, MBTextAlignment.Center, MBTextFlow.Truncate);
		}

		private void DrawItemBackground(MBCanvas canvas, MBRectangleF rect, MBColor color)
		{
			// Every background has the same band of ItemHeight starting at PivotPaddingHeight,
			// whatever the text height. For example, for 50 and 10 before scaling it spans 10 to
			// 40.
			rect.Height = ItemHeight;
			rect.Y = PivotPaddingHeight;

			var path = canvas.CreateRoundedPath(rect, ItemCornerRadius, MBCorners.All, true);
			canvas.SetFillColor(color);
			canvas.AddPath(path);
			canvas.FillPath();
		}

		/// <summary>
		/// If no item has the new value, the value is still stored but no item is flagged. With a
		/// built map the strip animates to the item. Without one, the cache is rebuilt around the
		/// newly flagged item.
		/// </summary>
		private void SetSelectedItem(int item)
		{
			var oldItem = items.FirstOrDefault(i => i.Value.Equals(selectedItem));
			if (oldItem != null)
			{
				oldItem.IsSelected = false;
			}

			selectedItem = item;

			var newItem = items.FirstOrDefault(i => i.Value.Equals(item));
			if (newItem != null)
			{
				newItem.IsSelected = true;
			}

			if (itemsMap.Count > 0)
			{
				AnimateToSelectedItem();
			}
			else
			{
				UpdateCache();
				SetNeedsDisplay();
			}
		}

		private void OnSelectedItemChanged()
		{
			// The sound plays before listeners are notified.
			PlaySound();

			var handler = SelectedItemChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private MBTextSizeF GetButtonSize(string text)
		{
			// Every item is measured in the bold font, so an item's width does not change when it
			// becomes selected. For example, text 40 wide plus padding 10 on each side gives 60.
			var result = MBText.MeasureText(text, Fonts.FontNormalBold);
			result.Width += ItemPaddingWidth * 2;

			return result;
		}

		private void PlaySound()
		{
			sound.Play();
		}

		/// <summary>
		/// The map is left empty when there are no items, no width or no flagged item, which later
		/// code takes to mean "not laid out".
		/// </summary>
		private void UpdateCache()
		{
			itemsMap.Clear();

			if (items.Count == 0)
			{
				return;
			}

			var rect = GetRelativeFrame();
			if (rect.Width <= 0)
			{
				return;
			}

			var selectedItem = items.FirstOrDefault(p => p.IsSelected);
			if (selectedItem == null)
			{
				return;
			}

			var selectedItemSize = GetButtonSize(selectedItem.Text);
			// Widths are measured with panningX at 0, so the selected item starts at the Center
			// position.
			var x = rect.Width.Center(selectedItemSize.Width);
			const float y = 0;

			var xPositive = x;

			var index = items.IndexOf(selectedItem);
			// From the selected item rightwards, each item starts ItemSpacing after the previous
			// right edge; for example, after a 60-wide item at x the next starts at x + 60 +
			// ItemSpacing.
			for (int i = index, count = items.Count; i < count; i++)
			{
				var item = items[i];
				var itemSize = GetButtonSize(item.Text);

				item.Rect = new MBRectangleF(xPositive, y + PivotPaddingHeight, itemSize.Width, itemSize.Height);
				itemsMap[item.Value] = item;

				xPositive += itemSize.Width;
				xPositive += ItemSpacing;
			}

			var xNegative = x;
			// Walking left, each item ends ItemSpacing before the next item's start.
			for (var i = index - 1; i >= 0; i--)
			{
				var item = items[i];
				var itemSize = GetButtonSize(item.Text);

				xNegative -= itemSize.Width;
				xNegative -= ItemSpacing;

				item.Rect = new MBRectangleF(xNegative, y + PivotPaddingHeight, itemSize.Width, itemSize.Height);
				itemsMap[item.Value] = item;
			}
		}

		/// <summary>
		/// Jumps straight to the selected item, unlike AnimateToSelectedItem; at zero width it only
		/// sets the flag that OnLayout checks.
		/// </summary>
		private void CenterSelectedItem()
		{
			if (GetRelativeFrame().Width <= 0)
			{
				centerSelectedItemOnLayout = true;
				return;
			}

			if (items.Count == 0)
			{
				return;
			}

			panningX += GetDeltaForSelectedItem();
		}

		private void AnimateToSelectedItem()
		{
			var rect = GetRelativeFrame();
			if (rect.Width <= 0)
			{
				centerSelectedItemOnLayout = true;
				return;
			}

			if (items.Count == 0)
			{
				return;
			}

			var delta = GetDeltaForSelectedItem();
			var deltaAbs = Math.Abs(delta);

			if (deltaAbs > 0)
			{
				// The duration in milliseconds equals the distance in physical pixels, so 300
				// pixels take 300 ms.
				var duration = TimeSpan.FromMilliseconds(MBMetrics.GetPhysicalPixels(deltaAbs));
				MBAnimation.Scroll(this, (int)panningX, delta, (offset) =>
				{
					panningX = offset;
					SetNeedsDisplay();
				}, duration).Execute(null, null);
			}
			else
			{
				SetNeedsDisplay();
			}
		}

		/// <summary>
		/// Returns how far panningX must move for the selected item to reach its Center position.
		/// The result is clamped so that the new offset stays between the offsets that centre the
		/// last and the first item, the same limits that scroll and fling use. It returns 0 when
		/// the selected value has no cached rectangle.
		/// </summary>
		private float GetDeltaForSelectedItem()
		{
			if (!itemsMap.ContainsKey(selectedItem))
			{
				return 0;
			}

			var relativeFrame = GetRelativeFrame();

			var selectedItemRect = itemsMap[selectedItem].Rect;
			selectedItemRect.X = selectedItemRect.X + (int)panningX;
			var selectedX = relativeFrame.Width.Center(selectedItemRect.Width);

			var firstItemRect = items[0].Rect;
			var lastItemRect = items[items.Count - 1].Rect;

			var firstItemRelX = relativeFrame.Width.Center(firstItemRect.Width);
			var lastItemRelX = relativeFrame.Width.Center(lastItemRect.Width) + lastItemRect.Width;

			var firstItemOffset = -firstItemRect.X + firstItemRelX;
			var lastItemOffset = -lastItemRect.Right + lastItemRelX;

			var delta = selectedX - selectedItemRect.X;

			var newOffset = (int)panningX + delta;
			// The offset would push the first item past its Center position, so the delta is cut
			// back by the overshoot.
			if (newOffset > firstItemOffset)
			{
				delta += firstItemOffset - newOffset;
			}
			else if (newOffset < lastItemOffset)
			{
				// The offset would pull the last item inside its limit, so the delta is reduced by
				// the shortfall.
				delta -= newOffset - lastItemOffset;
			}

			return delta;
		}

		private void InitializeTheme()
		{
			this.SetBackground(Colors.DatePickerBackground);
			SetDrawingEnabled(true);

			sound = Sounds.Button;

			// Starting empty lets layout, drawing and touches run safely before SetItems.
			items = new List<MBDatePickerPivotItem>();
			itemsMap = new Dictionary<int, MBDatePickerPivotItem>();

			detector = new MBGestureDetector(this);
		}

		// ------------------------------------------------------------------------------------
		// fields
		// ------------------------------------------------------------------------------------

		private static readonly float PivotHeight = MBMetrics.Scale(50);
		private static readonly float PivotPaddingHeight = MBMetrics.Scale(10);

		private static readonly float ItemCornerRadius = 15;
		private static readonly float ItemSpacing = MBMetrics.Scale(8);
		/// <summary>
		/// The item band leaves PivotPaddingHeight above and below inside PivotHeight.
		/// </summary>
		private static readonly float ItemHeight = PivotHeight - PivotPaddingHeight * 2;
		private static readonly float ItemPaddingWidth = MBMetrics.Scale(10);

		/// <summary>
		/// Drag distance, in scaled units, below which a press still counts as a tap.
		/// </summary>
		private static readonly float TapSlop = MBMetrics.Scale(10);

		private bool flinging;
		private MBAnimation fling;

		private bool pressed;
		private int pressedX;
		/// <summary>
		/// Horizontal offset added to every cached item X when drawing and hit-testing; positive
		/// moves items right.
		/// </summary>
		private float panningX;
		/// <summary>
		/// Drag accumulated in the current gesture; it is reset on touch up.
		/// </summary>
		private float panningCurrentX;

		private List<MBDatePickerPivotItem> items;
		/// <summary>
		/// Maps an item Value to its item; an empty map means rectangles are not computed yet.
		/// </summary>
		private Dictionary<int, MBDatePickerPivotItem> itemsMap;
		private MBGestureDetector detector;

		private bool centerSelectedItemOnLayout;
		/// <summary>
		/// Holds the Value of the selected item, not its index.
		/// </summary>
		private int selectedItem;

		private MBSound sound;

		internal class MBDatePickerPivotItem
		{
			/// <summary>
			/// Set by UpdateCache, without the pan offset.
			/// </summary>
			public MBRectangleF Rect;
			public string Text;
			public int Value;
			public bool IsSelected;

			public MBDatePickerPivotItem(int value, string text, bool isSelected)
			{
				IsSelected = isSelected;
				Text = text;
				Value = value;
			}

			/// <summary>
			/// Both edges count as inside.
			/// </summary>
			public bool IsPressed(float pressX, float offset)
			{
				var itemX = Rect.X + offset;
				var itemW = Rect.Width;

				return pressX >= itemX && pressX <= (itemX + itemW);
			}

			/// <summary>
			/// True when the item overlaps the frame horizontally after the offset; touching the
			/// frame's right edge does not count.
			/// </summary>
			public bool IsInView(MBRectangleF rect, float offset)
			{
				var itemX = Rect.X + offset;
				var itemW = Rect.Width;

				return (itemX + itemW) >= rect.X && itemX < rect.Right;
			}
		}
	}
}
