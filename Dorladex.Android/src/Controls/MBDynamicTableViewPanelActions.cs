/*
 * Draws a one-unit border line across the top of a panel's footer strip and right-aligns a single
 * text button with a trailing arrow image inside it. The button stays hidden until ViewCommandText
 * is given non-empty text. While it is hidden, OnMeasure returns an empty size and OnLayout skips
 * placement, so the strip collapses. The border and the button are inset by the same panel content
 * padding constants.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	// Represents the actions area at the bottom of a dynamic table view panel.
	internal class MBDynamicTableViewPanelActions : MBView
	{
		MBColor borderColor;
		MBTextButton viewButton;

		public MBDynamicTableViewPanelActions() : base()
		{
			InitializeTheme();
		}

		public MBDynamicTableViewPanelActions(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		// An event that is raised when the view command is tapped.
		public event EventHandler ViewCommandTapped
		{
			// Subscriptions go straight to the button's Clicked event, so no handler list is kept
			// here.
			add => viewButton.Clicked += value;
			remove => viewButton.Clicked -= value;
		}

		// Gets or sets the border color.
		public MBColor BorderColor
		{
			get { return borderColor; }
			set
			{
				if (value != borderColor)
				{
					borderColor = value;
					SetNeedsDisplay();
				}
			}
		}

		// Gets or sets the view command text.
		public string ViewCommandText
		{
			get => viewButton.Text;
			set
			{
				if (value != viewButton.Text)
				{
					// Null or empty text hides the button. The superviews are re-laid out because
					// this strip's measured height switches between zero and a full row.
					viewButton.SetVisibility(!string.IsNullOrEmpty(value));
					viewButton.Text = value;
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		// Gets or sets the view command text color.
		public MBColor ViewCommandTextColor
		{
			get => viewButton.TextColor;
			set
			{
				// The arrow image is tinted with the same color as the text so the two always
				// match.
				viewButton.ImageColor = value;
				viewButton.TextColor = value;
			}
		}

		// Gets or sets the view command text press color.
		public MBColor ViewCommandTextPressColor
		{
			get => viewButton.TextPressColor;
			set
			{
				viewButton.ImagePressColor = value;
				viewButton.TextPressColor = value;
			}
		}

		protected override void OnLayout(bool changed)
		{
			if (viewButton.GetVisibility())
			{
				var relativeFrame = GetRelativeFrame();
				relativeFrame.X += MBDynamicTableViewPanel.ContentPaddingLeft;
				relativeFrame.Width -= MBDynamicTableViewPanel.ContentPaddingWidth;

				var size = relativeFrame.Size;
				var viewSize = viewButton.Measure(size);

				// The button spans the full strip height and its right edge sits on the padded
				// right edge. For example, with padding left 16 and padding width 32, a 320-wide
				// strip gives Right 304, so an 80-wide button lands at X 224.
				viewButton.SetFrame(new MBRectangleF(relativeFrame.Right - viewSize.Width, 0, viewSize.Width, relativeFrame.Height));
			}
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			if (!viewButton.GetVisibility())
				return MBSizeF.Empty;

			var lineHeight = Fonts.FontMediumLargeNarrowBold.GetLineHeight();
		
			// The height is the line height of the bold font plus 20 scaled units, and the width
			// is taken whole from the offered size.
			return new MBSizeF(size.Width, lineHeight + MBMetrics.Scale(20));
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			MBRectangleF relativeFrame = GetRelativeFrame();
			var borderRect = new MBRectangleF(MBDynamicTableViewPanel.ContentPaddingLeft, 0, relativeFrame.Width - MBDynamicTableViewPanel.ContentPaddingWidth, 1);

			// Saving and restoring the state keeps the border's fill color and the disabled
			// antialiasing from affecting base.OnDraw.
			canvas.SaveState();
			canvas.SetFillColor(borderColor);
			canvas.SetShouldAntialias(false);
			canvas.FillRect(borderRect);
			canvas.RestoreState();

			base.OnDraw(canvas);
		}

		void InitializeTheme()
		{
			this.SetBackground(Colors.Transparent);
			SetDrawingEnabled(true);

			// The border is transparent until BorderColor is set.
			borderColor = Colors.Transparent;

			viewButton = new MBTextButton
			{
				Font = Fonts.FontMediumBold,
				Image = new MBImage("Images/arrow_forward_small"),
				ImageAlignment = MBTextAlignment.Right,
				ImagePadding = new MBThickness(0, 6, 0, 0)
			};
			viewButton.SetVisibility(false);
			AddSubview(viewButton);
		}
	}
}
