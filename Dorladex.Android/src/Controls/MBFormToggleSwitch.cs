/*
 * Draws one full-width form-grid row. It fills a white background and draws hairline borders
 * chosen by the Position flags. It shows an optional small bold placeholder label at the top left
 * and up to two wrapped lines of text. A child MBToggleSwitch sits at the right, vertically
 * centered. OnLayout places the toggle and caches the two text rectangles, and OnMeasure derives
 * the row height from rectText as computed by the last layout. Checked and enabled state live in
 * the child toggle; this view only forwards them and its CheckedChanged event.
 */
using System;
using Android.Content;
using Android.Views;

namespace Dorladex.Controls
{
	internal class MBFormToggleSwitch : MBView, IMBFormGridField
	{
		/// <summary>
		/// All sizes pass through MBMetrics.Scale. FieldHeight is the minimum row height.
		/// </summary>
		private static readonly float BorderHeight = MBMetrics.Scale(0.5f);
		private static readonly float FieldHeight = MBMetrics.Scale(53);
		private static readonly float PlaceholderOffset = MBMetrics.Scale(10);
		private static readonly float TextSpacing = MBMetrics.Scale(10);
		private static readonly float ToggleSpacing = MBMetrics.Scale(15);
		private static readonly float PaddingWidth = MBMetrics.Scale(20);
		private static readonly float IndentWidth = MBMetrics.Scale(10);

		/// <summary>
		/// Created only by the parameterless constructor, through InitializeTheme. The forwarding
		/// members assume it exists.
		/// </summary>
		private MBToggleSwitch toggle;
		private string placeholderText;
		private string text;
		private bool isNextSiblingPressed;
		private bool isPreviousSiblingPressed;
		private bool isNextSiblingFocused;
		private bool isPreviousSiblingFocused;
		private MBFormGridFieldPosition position;
		/// <summary>
		/// Cached by OnLayout and read by OnMeasure and DrawText.
		/// </summary>
		private MBRectangleF rectText;
		private MBRectangleF rectPlaceholder;
		private MBFont font;
		private int textIndent;

		public MBFormToggleSwitch()
		{
			InitializeTheme();
		}

		public MBFormToggleSwitch(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		/// <summary>
		/// Handlers attach directly to the child toggle's event, so the sender they receive is the
		/// MBToggleSwitch, not this view.
		/// </summary>
		public event EventHandler CheckedChanged
		{
			add
			{
				toggle.CheckedChanged += value;
			}
			remove
			{
				toggle.CheckedChanged -= value;
			}
		}

		public event EventHandler FieldCompleted;

		public event EventHandler FieldGotFocus;

		public event EventHandler FieldLostFocus;

		public event EventHandler FieldTouchDown;

		public event EventHandler FieldTouchUp;

		public void Focus()
		{
		}

		public void RemoveFocus()
		{
		}

		public bool IsEdgeToEdge
		{
			get
			{
				return true;
			}
		}

		public bool IsVisible
		{
			get
			{
				return GetVisibility();
			}
		}

		public bool IsVisuallyVisible
		{
			get
			{
				return GetVisualVisibility();
			}
		}

		/// <summary>
		/// Of the four sibling flags, only isPreviousSiblingPressed is read when drawing. It pulls
		/// the separator line out to the left edge.
		/// </summary>
		public bool IsPreviousSiblingPressed
		{
			get
			{
				return isPreviousSiblingPressed;
			}
			set
			{
				if (isPreviousSiblingPressed != value)
				{
					isPreviousSiblingPressed = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsNextSiblingPressed
		{
			get
			{
				return isNextSiblingPressed;
			}
			set
			{
				if (isNextSiblingPressed != value)
				{
					isNextSiblingPressed = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsNextSiblingFocused
		{
			get
			{
				return isNextSiblingFocused;
			}
			set
			{
				if (isNextSiblingFocused != value)
				{
					isNextSiblingFocused = value;
					SetNeedsDisplay();
				}
			}
		}

		public bool IsPreviousSiblingFocused
		{
			get
			{
				return isPreviousSiblingFocused;
			}
			set
			{
				if (isPreviousSiblingFocused != value)
				{
					isPreviousSiblingFocused = value;
					SetNeedsDisplay();
				}
			}
		}

		public MBFormGridFieldPosition Position
		{
			get
			{
				return position;
			}
			set
			{
				if (position != value)
				{
					position = value;
					SetNeedsDisplay();
				}
			}
		}

		public int TabIndex
		{
			get;
			set;
		}

		/// <summary>
		/// A new font changes the wrapped text height and with it the measured row height, so
		/// superviews also lay out again.
		/// </summary>
		public MBFont Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font != value)
				{
					font = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		public bool IsEnabled
		{
			get { return toggle.IsEnabled; }
			set { toggle.IsEnabled = value; }
		}

		public bool IsChecked
		{
			get { return toggle.IsChecked; }
			set { toggle.IsChecked = value; }
		}

		public bool IsToggleVisible
		{
			get
			{
				return toggle.GetVisibility();
			}
			set
			{
				toggle.SetVisibility(value);
			}
		}

		public string PlaceholderText
		{
			get
			{
				return placeholderText;
			}
			set
			{
				if (placeholderText != value)
				{
					placeholderText = value;
					// Relayout recomputes both text rectangles. Whether the placeholder is empty
					// also decides whether the text is pushed down by TextSpacing.
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if (text != value)
				{
					text = value;
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// Counted in IndentWidth steps. An indent of 2 moves both texts right by 2 × IndentWidth
		/// and narrows them by the same amount.
		/// </summary>
		public int TextIndent
		{
			get
			{
				return textIndent;
			}
			set
			{
				if (textIndent != value)
				{
					textIndent = value;
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		/// <summary>
		/// The height is the bottom of the text plus PlaceholderOffset, but never less than
		/// FieldHeight. For example, text at Y 30 with height 40 plus an offset of 10 gives 80,
		/// which beats a minimum of 53.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			float height = rectText.Y + rectText.Height;
			height += PlaceholderOffset;
			return new MBSizeF(size.Width, Math.Max(height, FieldHeight));
		}

		protected override void OnLayout(bool changed)
		{
			MBRectangleF rectFrame = GetRelativeFrame();
			MBSizeF size = rectFrame.Size;

			MBSizeF sizeToggle = toggle.Measure(size);
			// The toggle's x is the frame width minus PaddingWidth minus the toggle width, which
			// right-aligns it; Center places it vertically.
			toggle.SetFrame(new MBRectangleF(size.Width - PaddingWidth - sizeToggle.Width, size.Height.Center(sizeToggle.Height), sizeToggle.Width, sizeToggle.Height), false);

			// Text width is the frame width minus both paddings, the toggle, ToggleSpacing and the
			// indent. For example, 400 − 40 − 19 − 15 − 10 = 316 for indent 1 with constants of
			// 20, 15 and 10 and a 19-wide toggle.
			size.Width -= (PaddingWidth * 2);
			size.Width -= sizeToggle.Width;
			size.Width -= ToggleSpacing;
			size.Width -= (IndentWidth * textIndent);
			MBTextSizeF sizePlaceholder = MeasureText(placeholderText, Fonts.FontSmallBold, size.Width, MBTextFlow.Truncate);
			MBTextSizeF sizeText = MeasureText(text, font, size.Width, MBTextFlow.WordWrapAndTruncateLastLine, 2);

			rectPlaceholder = new MBRectangleF(PaddingWidth + (IndentWidth * textIndent), PlaceholderOffset, sizePlaceholder.Width, sizePlaceholder.Height);
			// Text is centered in the full frame height, since only the width was reduced above.
			// When a placeholder is shown, the text then moves down by TextSpacing.
			rectText = new MBRectangleF(PaddingWidth + (IndentWidth * textIndent), (string.IsNullOrEmpty(placeholderText) ? 0 : TextSpacing) + (size.Height.Center(sizeText.Height)), sizeText.Width, sizeText.Height);

			base.OnLayout(changed);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF rect = GetRelativeFrame();
			DrawContainer(rect, canvas);
			DrawText(rect, canvas);
		}

		private void DrawContainer(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(Colors.White);
			canvas.FillRect(rect);
			DrawBorder(rect, canvas);
		}

		protected void DrawBorder(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SaveState();
			canvas.SetFillColor(Colors.ButtonFormBorder);
			canvas.SetShouldAntialias(true);

			// r keeps the untouched frame, because each branch below overwrites fields of rect.
			MBRectangleF r = rect;

			// draw top border
			if (position.HasFlag(MBFormGridFieldPosition.Top))
			{
				// Top draws a full-width line at y 0; its width is still the frame width here.
				rect.X = 0;
				rect.Y = 0;
				rect.Height = BorderHeight;

				canvas.FillRect(rect);
			}

			// draw center border
			if (position.HasFlag(MBFormGridFieldPosition.Center))
			{
				// This is the separator between rows. It starts at PaddingWidth, or at 0 while the
				// previous sibling is pressed.
				rect.X = isPreviousSiblingPressed ? 0 : PaddingWidth;
				rect.Y = 0;
				rect.Height = BorderHeight;
				rect.Width = r.Width - rect.X;

				canvas.FillRect(rect);
			}

			// draw bottom border
			if (position.HasFlag(MBFormGridFieldPosition.Bottom))
			{
				// Bottom always draws a full-width line along the bottom edge. When the row is not
				// also Top, it adds the same inset separator at the top.
				rect.Height = BorderHeight;
				rect.X = 0;
				rect.Y = r.Height - rect.Height;

				canvas.FillRect(rect);

				if (!position.HasFlag(MBFormGridFieldPosition.Top))
				{
					rect.X = isPreviousSiblingPressed ? 0 : PaddingWidth;
					rect.Y = 0;
					rect.Height = BorderHeight;
					rect.Width = r.Width - rect.X;

					canvas.FillRect(rect);
				}
			}
			canvas.RestoreState();
		}

		private void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			// Both calls draw into the rectangles cached by OnLayout, using the same fonts and
			// flow settings that measurement used, so the wrapping matches the layout.
			DrawText(canvas, text, font, Colors.InputFieldPlaceholder, rectText, MBTextAlignment.Left, MBTextFlow.WordWrapAndTruncateLastLine, 2);
			DrawText(canvas, placeholderText, Fonts.FontSmallBold, Colors.BlackText, rectPlaceholder, MBTextFlow.Truncate);
		}

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
			// FontExtraSmall is the default text font until Font is set. The toggle is added as a
			// subview so that it gets laid out and drawn with this row.
			font = Fonts.FontExtraSmall;
			toggle = new MBToggleSwitch();
			AddSubview(toggle);
		}
	}
}
