/*
 * Draws a one-row strip of text buttons that the user can drag, fling and tap to pick one item,
 * and moves the picked item toward the center. SetItems stores the list, and UpdateCache lays out
 * each item's Rect around the selected one once the frame has width. OnDraw paints those rects
 * shifted by the shared panningX offset. Touches reach the gesture detector through OnTouch; its
 * callbacks change panningX or, on a tap, call SetSelectedItem and raise SelectedItemChanged. Work
 * that needs a width is deferred: OnLayout runs UpdateCache and centering again when they could
 * not run earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The detector listener interface is implemented explicitly, so the OnTouch callbacks are
	/// reachable only through the interface; OnTouchUp casts this to call OnTouchTap.
	/// </summary>
	internal class MBShardPivot : MBView, IMBGestureDetectorListener
	{
		/// <summary>
		/// Fixed height reported by OnMeasure; ItemHeight below is derived from it.
		/// </summary>
		public static readonly float PivotHeight = MBMetrics.Scale(45);

		/// <summary>
		/// Setting this selects the item and scrolls to it but, unlike a tap, neither plays the
		/// sound nor raises SelectedItemChanged; the != test compares references, so assigning the
		/// current object again does nothing.
		/// </summary>
		public object SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				if (this.selectedItem != value)
				{
					this.SetSelectedItem(value);
				}
			}
		}

		/// <summary>
		/// Raised only from OnTouchTap, when the user taps an item other than the selected one.
		/// </summary>
		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// The caller's list object is kept and its IsSelected flags decide the selection; when no
		/// item is flagged, selectedItem keeps its old value. UpdateCache does nothing until the
		/// view has width and an item is selected.
		/// </summary>
		public void SetItems(List<MBShardPivotItem> items)
		{
			this.items = items;
			MBShardPivotItem mbshardPivotItem = this.items.FirstOrDefault((MBShardPivotItem i) => i.IsSelected);
			if (mbshardPivotItem != null)
			{
				this.selectedItem = mbshardPivotItem.Value;
			}
			this.UpdateCache();
			this.SetNeedsDisplay();
		}

		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			// A touch during a fling only stops the fling; it does not begin a press, so it cannot
			// select an item.
			if (this.flinging)
			{
				this.flinging = false;
				this.fling.Cancel();
			}
			else if (!this.faded)
			{
				// pressedX is the touch-down position, and OnTouchTap hit-tests this position
				// rather than where the finger lifts.
				this.pressed = true;
				this.pressedX = (int)x;
				this.SetNeedsDisplay();
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			if (this.pressed)
			{
				// A release counts as a tap only if the total movement in this gesture stayed
				// under TapSlop. OnTouchTap checks pressed itself, so pressed must be cleared
				// after the call, not before.
				if (Math.Abs(this.panningCurrentX) < MBShardPivot.TapSlop)
				{
					((IMBGestureDetectorListener)this).OnTouchTap(x, y);
				}
				this.pressed = false;
			}
			// panningCurrentX measures one gesture only, so it restarts at zero for the next
			// press.
			this.panningCurrentX = 0f;
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			if (!this.faded && this.items.Count > 0)
			{
				MBRectangleF relativeFrame = this.GetRelativeFrame();
				MBRectangleF firstRect = this.items[0].Rect;
				MBRectangleF lastRect = this.items[this.items.Count - 1].Rect;
				float firstCenteredX = relativeFrame.Width.Center(firstRect.Width);
				float lastCenteredRight = relativeFrame.Width.Center(lastRect.Width) + lastRect.Width;
				// xa is the upper fling limit: 1.5 frame widths right of the current offset, or
				// the offset that puts the first item at its centered x, whichever is smaller. xb
				// is the matching lower limit for the last item's right edge.
				float xa = Math.Min(this.panningX + relativeFrame.Width * 1.5f, -firstRect.X + firstCenteredX);
				float xb = Math.Max(this.panningX - relativeFrame.Width * 1.5f, -lastRect.Right + lastCenteredRight);
				// While flinging is set, the next OnTouchDown cancels this animation; the
				// completion callback clears both fields.
				this.flinging = true;
				this.fling = MBAnimation.Fling(this, (int)this.panningX, (int)velocityX, (int)xb, (int)xa, delegate(int offset)
				{
					this.panningX = (float)offset;
					this.SetNeedsDisplay();
				});
				this.fling.IsUserInteractionDisabled = false;
				this.fling.Execute(delegate
				{
					this.flinging = false;
					this.fling = null;
				}, null);
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			if (!this.faded && this.items.Count > 0)
			{
				// Negated so that a positive value moves items right, because panningX is added to
				// each Rect.X.
				distanceX = -distanceX;
				MBRectangleF relativeFrame = this.GetRelativeFrame();
				MBRectangleF firstRect = this.items[0].Rect;
				// firstRect now holds the first item's on-screen position.
				firstRect.X += (int)this.panningX;
				float firstCenteredX = relativeFrame.Width.Center(firstRect.Width);
				// Dragging right past the first item's centered position snaps to that position
				// and drops the rest of the distance. Example: first item on screen at 90,
				// centered x 100, drag of +30: panningX grows by 10, not 30.
				if (firstRect.X + distanceX > firstCenteredX)
				{
					this.panningX -= firstRect.X - firstCenteredX;
					this.panningCurrentX -= firstRect.X - firstCenteredX;
				}
				else
				{
					MBRectangleF lastRect = this.items[this.items.Count - 1].Rect;
					float lastCenteredRight = relativeFrame.Width.Center(lastRect.Width) + lastRect.Width;
					float lastRight = lastRect.Right + this.panningX + distanceX;
					// Same clamp at the other end: the last item's right edge may not move left of
					// its right edge when centered.
					if (lastRight < lastCenteredRight)
					{
						float minPanningX = -lastRect.Right + lastCenteredRight;
						this.panningCurrentX += minPanningX - this.panningX;
						this.panningX = minPanningX;
					}
					else
					{
						this.panningX += distanceX;
						this.panningCurrentX += distanceX;
					}
				}
				// Once the gesture has moved more than TapSlop the press is dropped. This removes
				// the pressed highlight and stops the release from counting as a tap.
				if (this.pressed && Math.Abs(this.panningCurrentX) > MBShardPivot.TapSlop)
				{
					this.pressed = false;
				}
				this.SetNeedsDisplay();
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			if (this.pressed)
			{
				this.pressed = false;
				if (!this.faded)
				{
					// Each item's on-screen span is tested against the press-down x; the first
					// match ends the loop, and tapping the already selected item changes nothing.
					foreach (MBShardPivot.MBShardPivotItem pivotItem in this.items)
					{
						if (pivotItem.IsPressed(this.pressedX, (int)this.panningX))
						{
							if (this.selectedItem != pivotItem.Value)
							{
								// Selection is updated before the event fires, so handlers see the
								// new SelectedItem.
								this.SetSelectedItem(pivotItem.Value);
								this.OnSelectedItemChanged();
								break;
							}
							break;
						}
					}
				}
				// Redraws even when nothing was hit, so the pressed highlight is cleared.
				this.SetNeedsDisplay();
			}
			return true;
		}

		/// <summary>
		/// While faded, OnTouch passes no touches on and the gesture callbacks ignore panning; the
		/// fade animations run only when the state actually changes.
		/// </summary>
		public void SetIsFaded(bool faded)
		{
			if (this.faded != faded)
			{
				this.faded = faded;
				if (this.faded)
				{
					this.animationFade.AnimateOut();
					return;
				}
				this.animationFade.AnimateIn();
			}
		}

		public bool OnTouch(MBTouchEvent e)
		{
			// Touches reach the detector only when the pivot is not faded and the detector has not
			// been released by OnDisposed.
			return !this.faded && this.detector != null && this.detector.OnTouchEvent(e);
		}

		/// <summary>
		/// The detector is disposed and any running fling cancelled, so no fling callback writes
		/// panningX after disposal.
		/// </summary>
		protected override void OnDisposed()
		{
			if (this.detector != null)
			{
				this.detector.Dispose();
				this.detector = null;
			}
			if (this.fling != null)
			{
				this.fling.Cancel();
				this.fling = null;
			}
			this.flinging = false;
			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// Takes all the offered width and a fixed PivotHeight.
			return new MBSizeF(size.Width, MBShardPivot.PivotHeight);
		}

		protected override void OnLayout(bool changed)
		{
			// itemsMap is empty when UpdateCache returned early for lack of width or of a selected
			// item, so the layout is retried here. Centering deferred by CenterSelectedItem or
			// AnimateToSelectedItem also runs once the frame has width.
			if (this.items.Count == 0)
			{
				return;
			}
			if (this.itemsMap.Count == 0)
			{
				this.UpdateCache();
			}
			if (this.GetRelativeFrame().Width > 0f && this.centerSelectedItemOnLayout)
			{
				this.centerSelectedItemOnLayout = false;
				this.CenterSelectedItem();
			}
			base.OnLayout(changed);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF relativeFrame = this.GetRelativeFrame();
			// The offset is truncated to int here and in the hit tests, so drawing and tapping use
			// the same whole-pixel shift.
			int offset = (int)this.panningX;
			foreach (MBShardPivot.MBShardPivotItem item in this.items)
			{
				// Items wholly outside the frame are not drawn.
				if (item.IsInView(relativeFrame, offset))
				{
					this.DrawItem(canvas, item);
				}
			}
			base.OnDraw(canvas);
		}

		private void DrawItem(MBCanvas canvas, MBShardPivot.MBShardPivotItem item)
		{
			MBRectangleF rect = item.Rect;
			rect.X += (int)this.panningX;
			MBColor textColor = Colors.ShardPivotText;
			MBFont font = Fonts.FontSmall;
			// Selection wins over press, so pressing the selected item shows no press background.
			if (item.IsSelected)
			{
				this.DrawItemBackground(canvas, rect, Colors.ShardPivotSelectedBackground);
				textColor = Colors.ShardPivotSelectedText;
				font = Fonts.FontSmallBold;
			}
			else if (this.pressed && item.IsPressed(this.pressedX, (int)this.panningX))
			{
				this.DrawItemBackground(canvas, rect, Colors.ShardPivotPressBackground);
			}
			// Text is centered vertically in the full pivot height, while backgrounds use the
			// padded band set in DrawItemBackground.
			rect.Y = MBShardPivot.PivotHeight.Center(rect.Height);
			this.DrawText(canvas, item.Text, font, textColor, rect, MBTextAlignment.Center, MBTextFlow.Truncate);
		}

		private void DrawItemBackground(MBCanvas canvas, MBRectangleF rect, MBColor color)
		{
			// The background keeps the item's x and width but spans ItemHeight from
			// PivotPaddingHeight, leaving equal padding above and below.
			rect.Height = MBShardPivot.ItemHeight;
			rect.Y = MBShardPivot.PivotPaddingHeight;
			Android.Graphics.Path path = canvas.CreateRoundedPath(rect, MBShardPivot.ItemCornerRadius, MBCorners.All, true);
			canvas.SetFillColor(color);
			canvas.AddPath(path);
			canvas.FillPath();
		}

		private void SetSelectedItem(object item)
		{
			// Items are matched with Equals here, while SelectedItem and OnTouchTap compare with
			// reference !=.
			if (this.selectedItem != null)
			{
				MBShardPivotItem previousItem = this.items.FirstOrDefault((MBShardPivotItem i) => i.Value.Equals(this.selectedItem));
				if (previousItem != null)
				{
					previousItem.IsSelected = false;
				}
			}
			this.selectedItem = item;
			MBShardPivotItem newItem = this.items.FirstOrDefault((MBShardPivotItem i) => i.Value.Equals(item));
			if (newItem != null)
			{
				newItem.IsSelected = true;
			}
			// Once rects are cached, they stay laid out around the item that was selected when
			// UpdateCache ran, and only panningX moves to bring the new item to center. Before
			// that, UpdateCache lays out directly around the new item.
			if (this.itemsMap.Count > 0)
			{
				this.AnimateToSelectedItem();
				return;
			}
			this.UpdateCache();
			this.SetNeedsDisplay();
		}

		/// <summary>
		/// Plays the button sound first, then notifies subscribers through a local copy of the
		/// delegate.
		/// </summary>
		private void OnSelectedItemChanged()
		{
			this.PlaySound();
			EventHandler selectedItemChanged = this.SelectedItemChanged;
			if (selectedItemChanged == null)
			{
				return;
			}
			selectedItemChanged(this, EventArgs.Empty);
		}

		private MBTextSizeF GetButtonSize(string text)
		{
			// Every item is measured with the bold font, so its width does not change when it
			// becomes selected; padding is added on both sides.
			MBTextSizeF result = this.MeasureText(text, Fonts.FontSmallBold);
			result.Width += MBShardPivot.ItemPaddingWidth * 2f;
			return result;
		}

		private void PlaySound()
		{
			this.sound.Play();
		}

		private void UpdateCache()
		{
			// Rebuilds every Rect so that the selected item is centered at panningX zero, with
			// items after it going right and items before it going left, each gap ItemSpacing.
			// With selectedX 100, spacing 8, a selected width of 60 and a next width of 80, the
			// next two start at 168 and 256. An item of width 50 just before the selected one
			// starts at 42.
			this.itemsMap.Clear();
			if (this.items.Count == 0)
			{
				return;
			}
			MBRectangleF relativeFrame = this.GetRelativeFrame();
			// Each early return leaves itemsMap empty, which makes OnLayout call this again.
			if (relativeFrame.Width <= 0f)
			{
				return;
			}
			MBShardPivotItem selectedPivotItem = this.items.FirstOrDefault((MBShardPivotItem p) => p.IsSelected);
			if (selectedPivotItem == null)
			{
				return;
			}
			MBTextSizeF buttonSize = this.GetButtonSize(selectedPivotItem.Text);
			float selectedX = relativeFrame.Width.Center(buttonSize.Width);
			float x = selectedX;
			int selectedIndex = this.items.IndexOf(selectedPivotItem);
			int i = selectedIndex;
			int count = this.items.Count;
			while (i < count)
			{
				MBShardPivotItem pivotItem = this.items[i];
				MBTextSizeF itemSize = this.GetButtonSize(pivotItem.Text);
				pivotItem.Rect = new MBRectangleF(x, MBShardPivot.PivotPaddingHeight, itemSize.Width, itemSize.Height);
				// Entries are keyed by Value, so an equal value overwrites an earlier entry.
				this.itemsMap[pivotItem.Value] = pivotItem;
				x += itemSize.Width;
				x += MBShardPivot.ItemSpacing;
				i++;
			}
			x = selectedX;
			for (int j = selectedIndex - 1; j >= 0; j--)
			{
				MBShardPivotItem pivotItem = this.items[j];
				MBTextSizeF itemSize = this.GetButtonSize(pivotItem.Text);
				x -= itemSize.Width;
				x -= MBShardPivot.ItemSpacing;
				pivotItem.Rect = new MBRectangleF(x, MBShardPivot.PivotPaddingHeight, itemSize.Width, itemSize.Height);
				this.itemsMap[pivotItem.Value] = pivotItem;
			}
		}

		/// <summary>
		/// Jumps without animation; with no width yet, it sets a flag so OnLayout does this later.
		/// </summary>
		private void CenterSelectedItem()
		{
			if (this.GetRelativeFrame().Width <= 0f)
			{
				this.centerSelectedItemOnLayout = true;
				return;
			}
			if (this.items.Count == 0)
			{
				return;
			}
			this.panningX += this.GetDeltaForSelectedItem();
		}

		private void AnimateToSelectedItem()
		{
			MBRectangleF relativeFrame = this.GetRelativeFrame();
			if (relativeFrame.Width <= 0f)
			{
				this.centerSelectedItemOnLayout = true;
				return;
			}
			if (this.items.Count == 0)
			{
				return;
			}
			float deltaForSelectedItem = this.GetDeltaForSelectedItem();
			float distance = Math.Abs(deltaForSelectedItem);
			if (distance > 0f)
			{
				// The duration in milliseconds equals the distance in physical pixels; for
				// example, 120 px takes 120 ms.
				TimeSpan duration = TimeSpan.FromMilliseconds((double)MBMetrics.GetPhysicalPixels(distance));
				MBAnimation.Scroll(this, (int)this.panningX, deltaForSelectedItem, delegate(int offset)
				{
					this.panningX = (float)offset;
					this.SetNeedsDisplay();
				}, duration).Execute(null, null);
				return;
			}
			// Already at the target offset, so only a redraw is needed to show the new selection
			// style.
			this.SetNeedsDisplay();
		}

		/// <summary>
		/// Returns the change to panningX that centers the selected item, clamped between the
		/// offsets that center the last and the first item. Example: maxPanningX 0, panningX -20,
		/// delta 50 gives newPanningX 30, so delta becomes 20 and the strip stops at 0.
		/// </summary>
		private float GetDeltaForSelectedItem()
		{
			// Returns 0 when the cache is not built or the selected value is not among the cached
			// items.
			if (!this.itemsMap.ContainsKey(this.selectedItem))
			{
				return 0f;
			}
			MBRectangleF relativeFrame = this.GetRelativeFrame();
			MBRectangleF rect = this.itemsMap[this.selectedItem].Rect;
			rect.X += (int)this.panningX;
			float centeredX = relativeFrame.Width.Center(rect.Width);
			MBRectangleF firstRect = this.items[0].Rect;
			MBRectangleF lastRect = this.items[this.items.Count - 1].Rect;
			float firstCenteredX = relativeFrame.Width.Center(firstRect.Width);
			float lastCenteredRight = relativeFrame.Width.Center(lastRect.Width) + lastRect.Width;
			float maxPanningX = -firstRect.X + firstCenteredX;
			float minPanningX = -lastRect.Right + lastCenteredRight;
			float delta = centeredX - rect.X;
			float newPanningX = (int)this.panningX + delta;
			if (newPanningX > maxPanningX)
			{
				delta += maxPanningX - newPanningX;
			}
			else if (newPanningX < minPanningX)
			{
				delta -= newPanningX - minPanningX;
			}
			return delta;
		}

		/// <summary>
		/// Called from the parameterless constructor; creates the list, the map, the detector and
		/// the fade animation that the other members read.
		/// </summary>
		private void InitializeTheme()
		{
			this.SetBackground(Colors.AppBackground);
			this.SetDrawingEnabled(true);
			this.sound = Sounds.Button;
			this.items = new List<MBShardPivotItem>();
			this.itemsMap = new Dictionary<object, MBShardPivotItem>();
			this.detector = new MBGestureDetector(this);
			// Fading in and fading out both take 250 ms.
			this.animationFade = new MBAnimationInOut(() => MBAnimation.FadeInView(this, TimeSpan.FromMilliseconds(250.0)), () => MBAnimation.FadeOutView(this, 0.5f, TimeSpan.FromMilliseconds(250.0)));
		}

		public MBShardPivot()
		{
			this.InitializeTheme();
		}

		/// <summary>
		/// Android runtime constructor for an existing Java peer; it does not call InitializeTheme.
		/// </summary>
		public MBShardPivot(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		private static readonly float PivotPaddingHeight = MBMetrics.Scale(10);

		private static readonly float ItemCornerRadius = MBMetrics.Scale(10);

		private static readonly float ItemSpacing = MBMetrics.Scale(8);

		/// <summary>
		/// Static initializers run in declaration order, and PivotHeight and PivotPaddingHeight are
		/// both declared above, so both are already set here; moving this line above either would
		/// read 0.
		/// </summary>
		private static readonly float ItemHeight = MBShardPivot.PivotHeight - MBShardPivot.PivotPaddingHeight * 2f;

		private static readonly float ItemPaddingWidth = MBMetrics.Scale(8);

		/// <summary>
		/// The most a finger may travel in one gesture for the release still to count as a tap.
		/// </summary>
		private static readonly float TapSlop = MBMetrics.Scale(10);

		private bool faded;

		private bool flinging;

		private MBAnimation fling;

		private bool pressed;

		/// <summary>
		/// Touch-down x, used by both the tap hit test and the pressed highlight.
		/// </summary>
		private int pressedX;

		/// <summary>
		/// Horizontal offset added to every cached Rect.X when drawing and hit-testing; a positive
		/// value moves the items right.
		/// </summary>
		private float panningX;

		/// <summary>
		/// Signed movement within the current gesture, compared against TapSlop.
		/// </summary>
		private float panningCurrentX;

		private List<MBShardPivotItem> items;

		private Dictionary<object, MBShardPivotItem> itemsMap;

		private MBGestureDetector detector;

		private MBAnimationInOut animationFade;

		/// <summary>
		/// Set when centering was requested before the frame had width.
		/// </summary>
		private bool centerSelectedItemOnLayout;

		private object selectedItem;

		private MBSound sound;

		/// <summary>
		/// Value is what SelectedItem exposes, Text is what gets drawn, and Rect is filled by
		/// UpdateCache without the panning offset.
		/// </summary>
		internal class MBShardPivotItem
		{
			public MBShardPivotItem(object value, string text, bool isSelected)
			{
				this.IsSelected = isSelected;
				this.Text = text;
				this.Value = value;
			}

			/// <summary>
			/// Both edges count as a hit.
			/// </summary>
			public bool IsPressed(float pressX, float offset)
			{
				float x = this.Rect.X + offset;
				float width = this.Rect.Width;
				return pressX >= x && pressX <= x + width;
			}

			public bool IsInView(MBRectangleF rect, float offset)
			{
				float x = this.Rect.X + offset;
				float width = this.Rect.Width;
				// Visible when any part overlaps the frame horizontally; a right edge exactly at
				// rect.X still counts.
				return x + width >= rect.X && x < rect.Right;
			}

			public MBRectangleF Rect;

			public string Text;

			public object Value;

			public bool IsSelected;
		}
	}
}
