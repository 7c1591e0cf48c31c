/*
 * Draws a horizontal bar of coloured segments, one per item, over a background fill that stands
 * for the unallocated balance. UpdateCache turns item amounts into integer pixel rectangles, and
 * OnDraw only fills those cached rectangles. UpdateCache runs after every setter, after a layout
 * change and after a move animation finishes. MoveItem reorders the list and slides rectangles
 * from their old positions to their new ones before UpdateCache snaps them into place. Selection
 * highlighting grays the other segments by an animated progress value and draws the selected
 * segment last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Dorladex.Controls.Specialized {
	internal class MBShardBarGraph : MBView {
		public static readonly float HeightGraph = MBMetrics.Scale(10);
		/// <summary>
		/// Fraction of Total that the segments must fill at least when ghost items (Amount of -1)
		/// are present; see UpdateCache.
		/// </summary>
		public static readonly decimal SuggestionMinimumThreshold = 0.4M;

		private List<MBShardBarGraphItem> items;
		/// <summary>
		/// Holds the same items as the list, keyed by Id for lookups, and is rebuilt by SetItems,
		/// so with duplicate ids the last one wins.
		/// </summary>
		private Dictionary<string, MBShardBarGraphItem> itemMap;

		private decimal total;
		private decimal used;
		private string selectedId;
		private bool selectedItemHighlighted;
		private float selectedItemHighlightedProgress;

		public MBShardBarGraph() {
			this.InitializeTheme();
		}

		public MBShardBarGraph(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
		}

		#region Public methods

		public decimal Total {
			get {
				return this.total;
			}
			set {
				if (value != this.total) {
					this.total = value;

					this.UpdateCache();
					this.SetNeedsDisplay();
				}
			}
		}

		public decimal Used {
			get {
				return this.used;
			}
			set {
				if (value != this.used) {
					this.used = value;

					this.UpdateCache();
					this.SetNeedsDisplay();
				}
			}
		}

		public bool ContainsItem(string id) {
			return this.itemMap.ContainsKey(id);
		}

		/// <summary>
		/// Unknown ids and a move to the current index do nothing. The items passed over (oldItems)
		/// are taken before the list changes. Moving A from 0 to 2 in A,B,C,D takes B,C and gives
		/// B,C,A,D. A then slides right by the span from B's left edge to C's right edge, and B and
		/// C slide left by A's width.
		/// </summary>
		public void MoveItem(string id, int newIndex) {
			MBShardBarGraphItem item;
			if (this.itemMap.TryGetValue(id, out item)) {
				List<MBShardBarGraphItem> oldItems = null;

				int oldIndex = this.items.IndexOf(item);
				if (oldIndex == newIndex) {
					return;
				}
				else if (oldIndex < newIndex) {
					oldItems = this.items.GetRange(oldIndex + 1, newIndex - oldIndex);
				}
				else {
					oldItems = this.items.GetRange(newIndex, oldIndex - newIndex);
				}

				this.items.RemoveAt(oldIndex);
				this.items.Insert(newIndex, item);

				float oldFirstX = oldItems[0].Rect.X;
				float oldWidth = oldItems[oldItems.Count - 1].Rect.Right - oldFirstX;
				MBRectangleF rect = item.Rect;

				if (oldIndex < newIndex) {
					// This sum equals oldWidth, the span of the passed-over items.
					item.Offset = rect.Width + (oldWidth - rect.Width);
					item.OffsetX = rect.X;

					for (int i = 0, l = oldItems.Count; i < l; i++) {
						MBShardBarGraphItem oldItem = oldItems[i];
						oldItem.Offset = -rect.Width;
						oldItem.OffsetX = oldItem.Rect.X;
					}
				}
				else {
					item.Offset = -oldWidth;
					item.OffsetX = rect.X;

					for (int i = 0, l = oldItems.Count; i < l; i++) {
						MBShardBarGraphItem oldItem = oldItems[i];
						oldItem.Offset = rect.Width;
						oldItem.OffsetX = oldItem.Rect.X;
					}
				}

				// Each frame moves every rect from its start X (OffsetX) by Offset scaled by the
				// animation time. Once the 500 ms animation completes, UpdateCache rebuilds the
				// rects from the new list order.
				MBAnimation.Custom(this,
					time => {
						// Update item frames
						item.Rect.X = item.OffsetX + (int)(item.Offset * time);
						for (int i = 0, l = oldItems.Count; i < l; i++) {
							MBShardBarGraphItem oldItem = oldItems[i];
							oldItem.Rect.X = oldItem.OffsetX + (int)(oldItem.Offset * time);
						}

						this.SetNeedsDisplay();
					},
					TimeSpan.FromMilliseconds(500)
				).Execute(
					() => { this.UpdateCache(); },
					null
				);
			}
		}

		public void SetSelectedItem(string id) {
			if (id != this.selectedId) {
				this.selectedId = id;

				this.SetNeedsDisplay();
			}
		}

		public void SetSelectedItemHighlighted(bool highlighted) {
			if (this.selectedItemHighlighted != highlighted) {
				this.selectedItemHighlighted = highlighted;
				this.selectedItemHighlightedProgress = (highlighted ? 0 : 1);

				MBAnimation.Custom(this,
					progress => {
						this.selectedItemHighlightedProgress = (highlighted ? progress : 1 - progress);
						this.SetNeedsDisplay();
					},
					TimeSpan.FromMilliseconds(250)
				).Execute();
			}
		}

		public void SetItemDetails(string id, decimal amount, MBColor color) {
			MBShardBarGraphItem item;
			if (this.itemMap.TryGetValue(id, out item)) {
				item.Amount = amount;
				item.Color = color;

				this.UpdateCache();
				this.SetNeedsDisplay();
			}
		}

		/// <summary>
		/// Stores the caller's list itself rather than a copy, so later changes the caller makes to
		/// it show up on the next UpdateCache.
		/// </summary>
		public void SetItems(List<MBShardBarGraphItem> items) {
			this.items = items;

			this.itemMap.Clear();
			for (int i = 0, l = items.Count; i < l; i++) {
				this.itemMap[items[i].Id] = items[i];
			}

			this.UpdateCache();
			this.SetNeedsDisplay();
		}

		#endregion

		#region MBView

		protected override MBSizeF OnMeasure(MBSizeF size) {
			return new MBSizeF(size.Width, HeightGraph);
		}

		protected override void OnLayout(bool changed) {
			if (changed) {
				this.UpdateCache();
			}
		}

		protected override void OnDraw(MBCanvas canvas) {
			MBRectangleF rect = this.GetRelativeFrame();
			rect.Height = HeightGraph;

			canvas.SetFillColor(Colors.ShardBalanceRemaining);
			canvas.FillRect(rect);

			if (this.items.Count == 0) {
				return;
			}

			canvas.SetShouldAntialias(false);

			for (int i = 0, l = this.items.Count; i < l; i++) {
				MBShardBarGraphItem item = this.items[i];

				if (this.selectedItemHighlighted && this.selectedId != null && this.selectedId == item.Id) {
					// Skip the selected item, as it will be drawn at the end.
					continue;
				}

				this.DrawItem(canvas, this.items[i]);
			}

			// The selected segment is drawn after all the others so it stays on top, for example
			// while rects overlap during a move animation.
			if (this.selectedItemHighlighted && this.selectedId != null) {
				MBShardBarGraphItem item;
				if (this.itemMap.TryGetValue(this.selectedId, out item)) {
					this.DrawItem(canvas, item);
				}
			}

			base.OnDraw(canvas);
		}

		private void DrawItem(MBCanvas canvas, MBShardBarGraphItem item) {
			MBColor color = item.Color;
			// Only non-selected segments are mixed toward their grayscale, by the highlight
			// progress, and only while highlighting is on.
			if (this.selectedItemHighlighted && this.selectedId != null && this.selectedId != item.Id) {
				color = color.Mix(color.GrayScale(), this.selectedItemHighlightedProgress);
			}

			canvas.SetFillColor(color);
			canvas.FillRect(item.Rect);
		}

		#endregion

		/// <summary>
		/// Rebuilds each item's Rect from the amounts. It leaves the rects unchanged while the view
		/// has no width or there are no items.
		/// </summary>
		private void UpdateCache() {
			MBRectangleF rect = this.GetRelativeFrame();

			if (rect.Width <= 0) {
				return;
			}

			if (this.items.Count == 0) {
				return;
			}

			float totalWidth = rect.Width;

			// Calculate bar widths
			decimal totalAdjusted;
			// Smallest amount any segment gets: one 75th of Used, or of Total when nothing is
			// used. For example, Used 150 gives 2, so an item of 0.5 is sized as 2. A zero result
			// becomes 1 below, which keeps totalAdjusted positive.
			decimal minimumWidthAmount = (this.used <= 0 ? this.total : this.used) / 75M; // Minimum width is the unit
		
			if (minimumWidthAmount == 0) {
				minimumWidthAmount = 1;
			}

			totalAdjusted = this.items.Sum(i => Math.Max(i.Amount, minimumWidthAmount));

			decimal unknownMinimumWidthAmount = minimumWidthAmount;

			// Ghost items should have the remaining area divided among them, with a minimum of the item minimum width
			decimal suggestionMinimumThreshold = this.total * SuggestionMinimumThreshold;
			if (totalAdjusted < suggestionMinimumThreshold) {
				decimal otherTotal = this.items.Where(i => i.Amount >= 0).Sum(i => Math.Max(i.Amount, minimumWidthAmount));
				decimal remaining = suggestionMinimumThreshold - otherTotal;
				var ghostCount = this.items.Count(i => i.Amount == -1);
				if (ghostCount > 0) {
					unknownMinimumWidthAmount = Math.Max(minimumWidthAmount, remaining / ghostCount);
				}
			}

			// Make sure there's a gap between this bar and the total bar
			if (this.total > 0 && this.total > totalAdjusted) {
				// Shrinks the drawable width in proportion to the unallocated amount. Width 300,
				// Total 1000 and totalAdjusted 600 remove ceil(0.3 × 400) = 120 pixels and leave
				// 180, so the background shows to the right of the segments.
				totalWidth -= (int)Math.Ceiling((totalWidth / (float)this.total) * (float)(this.total - totalAdjusted));
			}

			// Calculate bar widths based on how much area each bar should take
			float widthPerAmount = totalWidth / (float)totalAdjusted;

			// Fractional pixels are carried forward so the rounded widths still add up. Three
			// segments of 10.4 become 10, 10 and 11, with 0.2 carried on.
			float remainders = 0;
			int x = 0;

			for (int i = 0, l = this.items.Count; i < l; i++) {
				MBShardBarGraphItem item = this.items[i];

				decimal adjustedAmount = Math.Max(minimumWidthAmount, item.Amount);
				if (item.Amount == -1) {
					adjustedAmount = unknownMinimumWidthAmount;
				}

				float calculatedWidth = (float)adjustedAmount * widthPerAmount;
				int width = (int)Math.Floor(calculatedWidth);

				remainders += (calculatedWidth - width);
				if (remainders >= 1f) {
					width++;
					remainders--;
				}

				item.Rect = new MBRectangleF(x, 0, width, HeightGraph);

				x += width;
			}
		}

		private void InitializeTheme() {
			this.SetBackground(Colors.AppBackground);
			this.SetDrawingEnabled(true);

			this.items = new List<MBShardBarGraphItem>();
			this.itemMap = new Dictionary<string, MBShardBarGraphItem>();
		}

		#region MBShardBarGraphItem class

		/// <summary>
		/// Per-segment state: Amount is the charted value, with -1 marking a ghost, and Rect is the
		/// cached drawing rectangle. Offset and OffsetX hold the slide distance and the start X
		/// during MoveItem.
		/// </summary>
		internal class MBShardBarGraphItem {
			public decimal Amount;
			public MBColor Color;
			public string Id;
			public float Offset;
			public float OffsetX;
			public MBRectangleF Rect;
		}

		#endregion
	}
}
