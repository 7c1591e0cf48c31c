/*
 * Draws a table row that can slide sideways to show swipe actions and can grow downward to show an
 * attached panel beneath the row. The row area stays one scaled RowHeight tall, and the panel sits
 * below it. OnMeasure, GetPanelFrame and both resize animations measure the panel at the cell
 * width minus one row height, so the panel's width matches in each of them. SwipeOffset shifts the
 * content frame, adorner rectangles, adorner square and swipe actions together. The faded and
 * focus-override flags feed IsFocus and IsHighlighted, and the Draw methods use these flags to
 * pick colors from the shared primary-color helpers.
 */
using System;
using Android.Runtime;
using Dorladex;

namespace Dorladex.Controls
{
	internal class MBDynamicTableViewCell : MBTableViewCell
	{
		public static readonly int RowHeightForSelected = 250;
		
		/// <summary>
		/// Width of the colored bar at the cell's right edge. When the bar is visible, the same
		/// width is also trimmed from each swipe action and from the adorner square.
		/// </summary>
		public static readonly float BarWidth = MBMetrics.Scale (9);

		/// <summary>
		/// Inset on each side of the thin line drawn between the primary and secondary adorner
		/// text.
		/// </summary>
		private static readonly float SecondaryAdornerTextLinePadding = MBMetrics.Scale (15f);

		private bool isFaded;
		private bool isFocusOverriden;
		/// <summary>
		/// Runs the panel open and close resize. InitializeTheme creates it with AnimatePanelIn and
		/// AnimatePanelOut as its two halves.
		/// </summary>
		private MBAnimationInOut panelAnimation;
		private MBDynamicTableViewPanel panel;
		private MBDynamicTableViewCellAction[] swipeActions;
		/// <summary>
		/// Horizontal shift of the row content. GetContentFrame uses it as the absolute content X,
		/// so a negative value moves the content left.
		/// </summary>
		private float swipeOffset;
		/// <summary>
		/// The swipe action drawn in the primary color instead of white text. DrawSwipe compares it
		/// by reference.
		/// </summary>
		private MBDynamicTableViewCellAction pressedSwipeAction;
		
		public MBDynamicTableViewCell ()
		{
			InitializeTheme ();
		}
		
		/// <summary>
		/// Constructor used when wrapping an existing Java handle. It does not call
		/// InitializeTheme, so the theme defaults and panelAnimation are not set up on this path.
		/// </summary>
		public MBDynamicTableViewCell (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}
		
		public MBDynamicTableViewPanel Panel {
			get { return panel; }
		}
		
		public bool IsFaded {
			get { return isFaded; }
			set {
				if (value != isFaded) {
					isFaded = value;
					UpdateContent (true);
				}
			}
		}
		
		public bool IsFocusOverriden {
			get { return isFocusOverriden; }
			set {
				if (value != isFocusOverriden) {
					isFocusOverriden = value;
					UpdateContent (true);
				}
			}
		}
		
		/// <summary>
		/// IsFocusOverriden forces focus on even when the cell is faded. Otherwise, fading hides
		/// the base focus state.
		/// </summary>
		public override bool IsFocus {
			get { return isFocusOverriden || (!isFaded && base.IsFocus); }
		}
		
		public override bool IsHighlighted {
			// A faded cell never reports itself highlighted. The stored base value is kept, so it
			// shows again once fading is cleared.
			get { return base.IsHighlighted && !isFaded; }
			set { base.IsHighlighted = value; }
		}
		
		public MBDynamicTableViewCellAction[] SwipeActions {
			get { return swipeActions; }
			set {
				// Comparison is by reference, so assigning a new array that holds the same actions
				// still triggers an update with layout.
				if (swipeActions != value) {
					swipeActions = value;
					UpdateContent (true);
				}
			}
		}
		
		public float SwipeOffset {
			get { return swipeOffset; }
			set {
				if (swipeOffset != value) {
					swipeOffset = value;
					// Unlike the other setters, offset changes go through UpdateContentImmediate
					// rather than UpdateContent.
					UpdateContentImmediate (true);
				}
			}
		}
		
		public MBDynamicTableViewCellAction PressedSwipeAction {
			get {
				return pressedSwipeAction;
			}
			set {
				if (pressedSwipeAction != value) {
					pressedSwipeAction = value;
					// Only the pressed color changes, so no layout pass is requested.
					UpdateContent ();
				}
			}
		}
		
		/// <summary>
		/// Only the first panel is attached, and later calls do nothing until RemovePanel clears
		/// it. The field must be assigned before GetPanelFrame runs, because that method measures
		/// this.panel.
		/// </summary>
		public void AddPanel (MBDynamicTableViewPanel panel)
		{
			if (this.panel == null) {
				this.panel = panel;
				this.panel.SetFrame (GetPanelFrame (), false);
		        AddSubview (this.panel);
			}
		}

		public void RemovePanel ()
		{
			if (panel != null) {
				panel.RemoveFromSuperview ();
				panel = null;
			}
		}
		
		/// <summary>
		/// IsOpen turns false before the shrink starts, whereas ShowPanel sets it true only after
		/// the growth finishes. When there is no panel, the callback runs at once.
		/// </summary>
		public void HidePanel (System.Action callback)
		{
			if (panel != null) {
				panel.IsOpen = false;
				panelAnimation.AnimateOut (callback);
			} else {
				if (callback != null) {
					callback ();
				}
			}
		}
		
		public  void ShowPanel (System.Action callback)
		{
			if (panel != null) {
				panelAnimation.AnimateIn (() => {
					// The cell can be disposed while the animation runs, and OnDisposed sets panel
					// to null. Returning here means neither IsOpen nor the callback is touched
					// afterwards.
					if (IsDisposed) {
						return;
					}
					panel.IsOpen = true;
					if (callback != null) {
						callback ();
					}
				});
			} else {
				if (callback != null) {
					callback ();
				}
			}
		}
		
		/// <summary>
		/// Puts the panel directly below the cell's current height, at x 0. Its size comes from
		/// measuring at the cell width minus one scaled row height, with an effectively unbounded
		/// height so it reports its natural height.
		/// </summary>
		protected virtual MBRectangleF GetPanelFrame ()
		{
			MBRectangleF r = GetRelativeFrame ();
			float h = MBMetrics.Scale(RowHeight);
			float w = r.Width;
			MBSizeF s = panel.Measure (new MBSizeF (w - h, 65535f));
			return new MBRectangleF (0, r.Height, s.Width, s.Height);
		}


		/// <summary>
		/// The panel re-applies its theme first, so its colors follow any style change made on the
		/// cell before the cell itself updates.
		/// </summary>
		protected override void UpdateContent (bool includeLayout = false, bool quick = false)
		{
			if (panel != null) {
				panel.UpdateContent ();
			}

			base.UpdateContent (includeLayout, quick);
		}

		/// <summary>
		/// The height is one scaled row plus the panel's height rounded up. For example, a scaled
		/// row of 120 and a panel measuring 80.3 give 120 + 81 = 201.
		/// </summary>
		protected override MBSizeF OnMeasure (MBSizeF size)
		{
			float h = (float)MBMetrics.Scale (RowHeight);
			float w = size.Width;
			if (panel != null) {
				MBSizeF ms = panel.Measure (new MBSizeF (w - h, 65535f));
				h += (float)(Math.Ceiling (ms.Height));
			}

			return new MBSizeF (w, h);
		}

		protected override void OnDisposed ()
		{
			// After this, ShowPanel, HidePanel and UpdateContent all take their no-panel branches.
			panel = null;
	
			base.OnDisposed ();
		}

		/// <summary>
		/// The duration grows with the distance moved. The height is rounded to the nearest 100
		/// (Math.Round sends midpoints to even, so 250 becomes 200), then the result is 200 ms plus
		/// GetPhysicalPixels of that value in milliseconds. For example, 240 rounds to 200.
		/// </summary>
		private TimeSpan GetAnimationDuration (float height)
		{
			const int TimeMin = 200;
			height = (float)(Math.Round (height / 100.0f) * 100);
			return TimeSpan.FromMilliseconds (TimeMin + MBMetrics.GetPhysicalPixels (height));
		}
		/// <summary>
		/// Grows the cell to one row plus the panel's measured height. The current height is first
		/// capped at one row, so a cell that is already taller does not add the panel height on top
		/// of its extra height. The duration comes from the panel height alone.
		/// </summary>
		private IMBExecutable AnimatePanelIn ()
		{
			MBRectangleF r = GetRelativeFrame ();
			r.Height = (float)Math.Min(r.Height, MBMetrics.Scale(RowHeight));
			MBSizeF s = new MBSizeF (r.Width - r.Height, 65535f);
			MBSizeF ms = panel.Measure (s);
			r.Height += ms.Height;
			TimeSpan d = GetAnimationDuration (ms.Height);
			MBAnimation a = MBAnimation.ResizeView (this, r.Size, MBResizeAnimationOptions.Redraw, d);
			a.Interpolator = new MBDecelerateInterpolator (1.25f);
			return a;
		}

		/// <summary>
		/// Shrinks the cell back to one scaled row. The duration is based on dh, the height being
		/// removed.
		/// </summary>
		private IMBExecutable AnimatePanelOut ()
		{
			MBRectangleF r = GetRelativeFrame ();
			float h = MBMetrics.Scale (RowHeight);
			float dh = r.Height - h;
			r.Height = h;
			TimeSpan d = GetAnimationDuration (dh);
			MBAnimation a = MBAnimation.ResizeView (this, r.Size, MBResizeAnimationOptions.Redraw, d);
			a.Interpolator = new MBDecelerateInterpolator (1.25f);
			return a;
		}
		
		private void InitializeTheme ()
		{       
			AdornerImage = null;
			IsAdornerBarVisible = true;
			IsAdornerTextVisible = true;
			ImageColor = Colors.Transparent;
			ImagePressColor = Colors.Transparent;
			DetailsTextFont = Fonts.FontExtraSmall;
			TextFont = Fonts.FontNormal;
			
			// ShowPanel and HidePanel rely on this field, so it must exist before either is
			// called.
			panelAnimation = new MBAnimationInOut (AnimatePanelIn, AnimatePanelOut);
		}

		/// <summary>
		/// X is replaced by swipeOffset rather than shifted by it. The height is pinned to one row,
		/// so the panel area below is never part of the content frame.
		/// </summary>
		protected override MBRectangleF GetContentFrame ()
		{
			MBRectangleF f = base.GetContentFrame ();
			f.X = swipeOffset;
			f.Height = MBMetrics.Scale (RowHeight);
			return f;
		}

		protected override void UpdateContentLayout ()
		{
			// While the panel animation runs, layout is skipped and the pending flag cleared, so
			// the intermediate resize frames do not reposition content.
			if (!panelAnimation.IsAnimating) {
				base.UpdateContentLayout ();
			} else {
				IsLayoutPending = false;
			}
		}

		/// <summary>
		/// Centers the image horizontally in the right-edge square of side rect.Height, less the
		/// adorner bar width, and then shifts it by swipeOffset. The vertical position is centered
		/// over bottom - top, and the method always returns 0.
		/// </summary>
		protected override float PositionAdornerImage (MBRectangleF rect, float top, float bottom, float left, float right)
		{
			MBSizeF size = AdornerImage.IntrinsicSize;
			float x = rect.Width;
			x -= rect.Height;
			float width = rect.Height;
			width -= MBTableViewCell.AdornerBarWidth;
			float height = bottom - top;
			RectAdornerImage = new MBRectangleF (x + width.Center (size.Width) + swipeOffset, height.Center (size.Height), size.Width, size.Height);
			return 0;
		}

		protected override float PositionAdornerText (MBRectangleF rect, float top, float bottom, float left, float right)
		{
			// Returns 0 when neither text nor image would show; otherwise it returns rect.Height
			// after setting all six adorner rectangles.
			if ((!IsAdornerTextVisible || string.IsNullOrEmpty(AdornerText))
					&& (!IsAdornerImageVisible || AdornerImage == null)) {
				return 0;
			}
			var szAdorner = MBTextSizeF.Empty;
			var szAdornerExtra = MBTextSizeF.Empty;
			var szAdornerLabel = MBTextSizeF.Empty;
			var szSecondaryAdorner = MBTextSizeF.Empty;
			var szSecondaryAdornerExtra = MBTextSizeF.Empty;
			var szSecondaryAdornerLabel = MBTextSizeF.Empty;
			string adorner = AdornerText;
			string ex = AdornerExtraText;
			string lb = AdornerTextLabel;
			string adornerSe = SecondaryAdornerText;
			string exSe = SecondaryAdornerExtraText;
			string lbSe = SecondaryAdornerTextLabel;
			float height = 0;

			// compute the sizes
			if (!string.IsNullOrEmpty(adorner)) {
				szAdorner = MeasureText (adorner, AdornerTextFont);
				if (!string.IsNullOrEmpty(ex)) {
					szAdornerExtra = MeasureText (ex, Fonts.FontExtraExtraExtraSmall);
				}
				if (!string.IsNullOrEmpty(lb)) {
					szAdornerLabel = MeasureText (lb, Fonts.FontExtraExtraExtraSmall);
				}
				// The stack height counts the main text and its label. The extra text sits beside
				// the main text, so it adds width but no height.
				height += szAdorner.Height;
				height += szAdornerLabel.Height;
			}
			if (!string.IsNullOrEmpty(adornerSe)) {
				szSecondaryAdorner = MeasureText (adornerSe, AdornerTextFont);
				if (!string.IsNullOrEmpty(exSe)) {
					szSecondaryAdornerExtra = MeasureText (exSe, Fonts.FontExtraExtraExtraSmall);
				}
				if (!string.IsNullOrEmpty(lbSe)) {
					szSecondaryAdornerLabel = MeasureText (lbSe, Fonts.FontExtraExtraExtraSmall);
				}
				height += szSecondaryAdorner.Height;
				height += szSecondaryAdornerLabel.Height;
				// The spacing is added only when a secondary block exists.
				height += MBTableViewCell.SecondaryAdornerTextSpacing;
			}

			// set the sizes for primary adorner draw
			float x = rect.Width - rect.Height;
			// free is the adorner square less the bar, and both text blocks are centered
			// horizontally within it. For example, a 1000×120 rect with a bar of 9 starts x at 880
			// with 111 of free width.
			float free = rect.Height;
			free -= MBTableViewCell.AdornerBarWidth;
			float width = szAdorner.Width + szAdornerExtra.Width;
			x = x + free.Center (width);
			x += swipeOffset;
			// The whole stack is centered vertically in the row, so the primary block starts
			// higher when a secondary block is present.
			float y = rect.Height.Center (height);
			RectAdorner = new MBRectangleF (x, y, szAdorner.Width, szAdorner.Height);
			// The extra text follows the main text on the right and is lowered by one scaled unit.
			RectAdornerExtra = new MBRectangleF (x + szAdorner.Width, y + MBMetrics.Scale(1), szAdornerExtra.Width, szAdornerExtra.Height);
			// The label is centered under the combined width of the main and extra text, directly
			// below the main text.
			RectAdornerLabel = new MBRectangleF (x + (szAdorner.Width + szAdornerExtra.Width).Center (szAdornerLabel.Width), RectAdorner.Bottom, szAdornerLabel.Width, szAdornerLabel.Height);

			// set the sizes for secondary adorner draw
			width = szSecondaryAdorner.Width + szSecondaryAdornerExtra.Width;
			x = rect.Width - rect.Height + free.Center (width);
			x += swipeOffset;
			// The secondary block starts below the primary label plus the spacing. With no primary
			// text, the label rect has zero height at the centered y, so the secondary block
			// starts just below that y.
			y = RectAdornerLabel.Bottom + MBTableViewCell.SecondaryAdornerTextSpacing;
			RectSecondaryAdorner = new MBRectangleF (x, y, szSecondaryAdorner.Width, szSecondaryAdorner.Height);
			RectSecondaryAdornerExtra = new MBRectangleF (x + szSecondaryAdorner.Width, y + MBMetrics.Scale(1), szSecondaryAdornerExtra.Width, szSecondaryAdornerExtra.Height);
			RectSecondaryAdornerLabel = new MBRectangleF (x + (szSecondaryAdorner.Width + szSecondaryAdornerExtra.Width).Center (szSecondaryAdornerLabel.Width), RectSecondaryAdorner.Bottom, szSecondaryAdornerLabel.Width, szSecondaryAdornerLabel.Height);

			return rect.Height;
		}

		protected override void PositionAdditionalContent (MBRectangleF rect)
		{
			// Each action gets a square one row high, laid out right to left from the rightmost
			// square. For example, with width 1000, a row of 120 and a visible bar of 9, action 0
			// sits at x 880 with width 111 and action 1 sits at x 769.
			if (swipeActions != null && swipeActions.Length > 0) {
				float scaledRowHeight = MBMetrics.Scale (RowHeight);
				float x = rect.Width - scaledRowHeight;
				float y = 0f;
				float width = IsAdornerBarVisible == true ? scaledRowHeight - BarWidth : scaledRowHeight;
				float height = scaledRowHeight;
				for (var i = 0; i < swipeActions.Length; ++i) {
					swipeActions [i].OnLayout (x, y, width, height);
					x -= width;
				}
			}
			base.PositionAdditionalContent (rect);
		}

		protected override void DrawContent (MBRectangleF rect, MBCanvas canvas)
		{
			// rect is shifted before both calls. DrawSwipe reads only its width, so the swipe
			// strip stays put while the content moves.
			rect.X += swipeOffset;
			DrawSwipe (rect, canvas);
			base.DrawContent (rect, canvas);
		}

		protected override void DrawBackground (MBRectangleF rect, MBCanvas canvas)
		{
			// Ignores the passed rect and fills the whole cell, including any open panel area.
			rect = GetFullFrame ();
			// Subtracting the negated offset adds swipeOffset to the width, so a negative offset
			// narrows the fill by the same amount.
			rect.Width -= -swipeOffset;
			if (IsAdornerBarVisible && Style != MBTableViewCellStyle.PaletteV2) {
				rect.Width -= BarWidth;
			}
			MBColor c = null;
			// Highlighted or focused cells use a tinted primary color. At rest, palette and
			// default styles keep BackgroundColor, and all other styles use the extra-light
			// primary color.
			if (IsHighlighted || IsFocus) {
				if (Style.IsPalette ()) {
					c = GetExtraLightPrimaryColor ();
				} else {
					// A press color that differs from the theme default takes priority; otherwise
					// the light translucent primary color is used.
					if (!MBColor.Equals (BackgroundPressColor, Colors.TableViewCellPressBackground)) {
						c = BackgroundPressColor;
					} else {
						c = GetLightPrimaryColor ();
					}
				}
			} else if (Style.IsPalette () || Style.IsDefault ()) {
				c = this.BackgroundColor;
			} else {
				c = GetExtraLightPrimaryColor ();
			}
			canvas.SaveState ();
			canvas.SetFillColor (c);
			canvas.FillRect (rect);
			canvas.RestoreState ();
		}

		protected override void DrawBorder (MBRectangleF rect, MBCanvas canvas, MBRectangleF rectText)
		{
			rect = GetFullFrame ();
			// In Default style, a cell that is not last starts its border at the text's x, which
			// gives an inset bottom separator.
			if (Style == MBTableViewCellStyle.Default && !IsLastInTable) {
				rect.X = rectText.X;
				rect.Width -= rectText.X;
			}
			MBColor c = null;
			if (IsFocus) {
				c = Style.IsPalette () ? PaletteColor : Colors.TableViewPanelSpecialHighlight;
			} else if (IsHighlighted) {
				c = BorderPressColor;
			} else if (IsNextSiblingCellPressed) {
				c = BorderPressColor.Transparent (this.BackgroundPressColor);
			} else {
				c = BorderColor;
			}
			canvas.SaveState ();
			canvas.SetFillColor (c);
			// The top line is drawn only for the first cell or a focused one.
			if (IsFirstInTable || IsFocus) {
				canvas.FillRect (new MBRectangleF (0, 0, rect.Width, MBTableViewCell.BorderThickness));
			}
			
			// The bottom line is skipped when the next sibling is selected, or when it is a header
			// unless this cell is focused.
			if (!IsNextSiblingSelected && (IsFocus || !IsNextSiblingHeader)) {
				if (Style.IsSpecial () || NextSiblingCellStyle.IsSpecial () || IsHighlighted || IsFocus || IsLastInTable || IsNextSiblingCellPressed || Image == null) {
					canvas.FillRect (new MBRectangleF (rect.X, rect.Height - MBTableViewCell.BorderThickness, rect.Width, MBTableViewCell.BorderThickness));
				} else {
					// Otherwise the line starts at the text's x with swipeOffset removed, spanning
					// to the right edge.
					canvas.FillRect (new MBRectangleF (rectText.X - swipeOffset, rect.Height - MBTableViewCell.BorderThickness, rect.Width - rectText.X + swipeOffset, MBTableViewCell.BorderThickness));
				}
			}
			canvas.RestoreState ();
		}
		
		protected override void DrawAdornerBar (MBRectangleF rect, MBCanvas canvas)
		{
			rect = GetFullFrame ();
			float orgHeight = rect.Height;
			float rowHeight = MBMetrics.Scale (RowHeight);
			canvas.SaveState ();
			MBColor colorA = GetExtraLightPrimaryColor ();
			MBColor colorB = GetPrimaryColor ();
			// Faded cells draw the adorner colors in grayscale.
			if (IsFaded) {
				colorA = colorA.GrayScale ();
				colorB = colorB.GrayScale ();
			}
			float y = 0;
			float height = orgHeight;
			// The fill is trimmed by one border thickness at the top and at the bottom, under the
			// same conditions DrawSwipe uses.
			if ((IsFirstInTable && !IsPreviousSiblingHeader) || IsFocus) {
				y += MBTableViewCell.BorderThickness;
				height -= MBTableViewCell.BorderThickness;
			}
			if (!IsNextSiblingSelected && (IsFocus || !IsNextSiblingHeader)) {
				height -= MBTableViewCell.BorderThickness;
			}
			// PaletteV2 draws only a full-height bar at the left edge. Other styles draw a light
			// square behind the adorner, moved by SwipeOffset, plus the full-height bar at the
			// right edge.
			if (Style == MBTableViewCellStyle.PaletteV2) {
				canvas.SetFillColor (colorB);
				canvas.FillRect (new MBRectangleF (0, 0, BarWidth, orgHeight));
			} else {
				canvas.SetFillColor (colorA);
				canvas.FillRect (new MBRectangleF (rect.Width - rowHeight + SwipeOffset, y, rowHeight - BarWidth, height));

				canvas.SetFillColor (colorB);
				canvas.FillRect (new MBRectangleF (rect.Width - BarWidth, 0, BarWidth, orgHeight));
			}
			
			canvas.RestoreState ();
		}

		protected override void DrawTextSecondaryAdorner (MBRectangleF rect, MBCanvas canvas, MBRectangleF rectAdorner, MBRectangleF rectAdornerExtra)
		{
			// The separator is drawn only when both primary and secondary text exist. It sits
			// above rectAdorner by half the spacing, rounded up, and is inset by the padding on
			// both sides.
			if (!string.IsNullOrEmpty(AdornerText) && !string.IsNullOrEmpty(SecondaryAdornerText)) {
				float scaledRowHeight = MBMetrics.Scale (RowHeight);
				canvas.SetFillColor (GetPrimaryColor ());
				canvas.FillRect (new MBRectangleF (rect.Width - scaledRowHeight + SwipeOffset + SecondaryAdornerTextLinePadding, rectAdorner.Y - (float)Math.Ceiling ((SecondaryAdornerTextSpacing / 2f)), scaledRowHeight - BarWidth - (SecondaryAdornerTextLinePadding * 2), MBMetrics.Scale (0.5f)));
			}
			base.DrawTextSecondaryAdorner (rect, canvas, rectAdorner, rectAdornerExtra);
		}

		private void DrawSwipe (MBRectangleF rect, MBCanvas canvas)
		{
			if (swipeActions == null || swipeActions.Length == 0) {
				return;
			}
			float rowHeight = (float)MBMetrics.Scale (RowHeight);
			float barWidth = IsAdornerBarVisible ? BarWidth : 0;
			float height = rowHeight;
			// A single strip covers all actions and ends at the bar. For example, two actions with
			// a row of 120 and a bar of 9 give a strip 222 wide.
			float width = (rowHeight - barWidth) * swipeActions.Length;
			float x = rect.Width - barWidth - width;
			float y = 0;
			if ((IsFirstInTable && !IsPreviousSiblingHeader) || IsFocus) {
				y += MBTableViewCell.BorderThickness;
				height -= MBTableViewCell.BorderThickness;
			}
			if (!IsNextSiblingSelected && (IsFocus || !IsNextSiblingHeader)) {
				height -= MBTableViewCell.BorderThickness;
			}
			canvas.SetFillColor (GetMediumPrimaryColor (false));
			canvas.FillRect (new MBRectangleF (x, y, width, height));
			for (var i = 0; i < swipeActions.Length; ++i) {
				var action = swipeActions [i];
				// The pressed action is drawn in the primary color and every other action in white
				// text.
				var color = (pressedSwipeAction == action ? GetPrimaryColor (false) : Colors.WhiteText);
				action.OnDraw (canvas, color);
			}
		}
		
		/// <summary>
		/// Palette styles use PaletteColor. Default style uses it only when a palette color is set
		/// and useDefault is false. Every other case falls back to the special highlight color.
		/// </summary>
		private MBColor GetPrimaryColor (bool useDefault=true)
		{
			if (Style.IsPalette ()) {
				return PaletteColor;
			}
			if (Style.IsDefault () && PaletteColor != null && !useDefault) {
				return PaletteColor;
			}
			return Colors.TableViewPanelSpecialHighlight;
		}
		
		private MBColor GetMediumPrimaryColor (bool useDefault = true)
		{
			var c = GetPrimaryColor (useDefault);
			var light = GetExtraLightPrimaryColor (useDefault);
			// Blends the primary color with its extra-light variant, using a 0.3 mix factor.
			return c.Mix (light, 0.3f);
		}

		private MBColor GetLightPrimaryColor (bool useDefault = true)
		{
			return GetPrimaryColor (useDefault).Translucent (0.35f, 0.98f);
		}

		private MBColor GetExtraLightPrimaryColor (bool useDefault = true)
		{
			// Same base color as GetLightPrimaryColor, but with 0.1 in place of 0.35 for a fainter
			// tint.
			return GetPrimaryColor (useDefault).Translucent (0.1f, 0.98f);
		}
	}
}
