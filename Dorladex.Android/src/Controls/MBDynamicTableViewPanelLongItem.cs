/*
 * Stacks a word-wrapped label above an optional left-aligned button, and can draw a separator line
 * below them. A single LayoutViews routine serves both OnMeasure, with arrange false, which only
 * computes a size, and OnLayout, with arrange true, which also sets the child frames. Measuring
 * and arranging therefore use the same arithmetic. The button stays hidden until ButtonText is
 * non-empty. The children are disposed and cleared in OnDisposed.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	// Represents a long-style item in a dynamic table view panel.
	internal class MBDynamicTableViewPanelLongItem : MBView
	{
		MBLabel label;
		MBTextButton button;
		bool isSeparatorVisible;
		MBColor separatorColor;

		public MBDynamicTableViewPanelLongItem() : base()
		{
			InitializeTheme();
		}

		public MBDynamicTableViewPanelLongItem(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		// An event that is raised when the button is tapped.
		public event EventHandler ButtonTapped
		{
			add => button.Clicked += value;
			remove => button.Clicked -= value;
		}

		// Gets or sets the button text.
		public string ButtonText
		{
			get => button.Text;
			set
			{
				if (value != button.Text)
				{
					button.Text = value;
					// Null or empty text hides the button. The superviews are re-laid out because
					// the button row adds to or removes from this item's height.
					button.SetVisibility(!string.IsNullOrEmpty(value));
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		// Gets or sets the button text color.
		public MBColor ButtonTextColor
		{
			get => button.TextColor;
			set => button.TextColor = value;
		}

		public MBColor ButtonTextPressColor
		{
			get => button.TextPressColor;
			set => button.TextPressColor = value;
		}

		// Gets or sets the text.
		public string Text
		{
			get { return label.Text; }
			set
			{
				if (value != label.Text)
				{
					label.Text = value;
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		// Gets or sets the text color.
		public MBColor TextColor
		{
			get { return label.TextColor; }
			set
			{
				if (value != label.TextColor)
				{
					label.TextColor = value;
				}
			}
		}

		// Gets or sets whether the separator is visible.
		public bool IsSeparatorVisible
		{
			get { return isSeparatorVisible; }
			set
			{
				if (isSeparatorVisible != value)
				{
					isSeparatorVisible = value;
					// Layout is needed as well as a redraw, because LayoutViews adds 18 scaled
					// units of height while the separator is visible.
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}

		// Gets or sets the separator color.
		public MBColor SeparatorColor
		{
			get { return separatorColor; }
			set
			{
				if (separatorColor != value)
				{
					separatorColor = value;
					SetNeedsDisplay();
				}
			}
		}

		protected override void OnLayout(bool changed)
		{
			var relativeFrame = GetRelativeFrame();
			LayoutViews(relativeFrame.Size, arrange: true);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return LayoutViews(size, arrange: false);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			if (isSeparatorVisible)
			{
				MBRectangleF relativeFrame = GetRelativeFrame();

				canvas.SetFillColor(separatorColor);
				// The line sits 13 scaled units above the bottom, inside the 18-unit band that
				// LayoutViews reserves for the separator.
				canvas.FillRect(new MBRectangleF(
					x: 0,
					y: relativeFrame.Height - MBMetrics.Scale(13),
					width: relativeFrame.Width,
					height: 1));
			}

			base.OnDraw(canvas);
		}

		protected override void OnDisposed()
		{
			// The null checks keep the method from failing on an instance built through the handle
			// constructor, which never creates the children.
			if (label != null)
			{
				label.Dispose();
				label = null;
			}

			if (button != null)
			{
				button.Dispose();
				button = null;
			}

			base.OnDisposed();
		}

		MBSizeF LayoutViews(MBSizeF size, bool arrange)
		{
			MBRectangleF buttonFrame = MBRectangleF.Empty;

			var labelSize = label.Measure(size);
			var labelFrame = new MBRectangleF(MBPointF.Empty, labelSize);

			// A hidden button keeps an empty frame, so it adds nothing to the Max calls below, and
			// arranging gives it that empty frame.
			if (button.GetVisibility())
			{
				var buttonSize = button.Measure(size);
				// The button goes 5 scaled units below the label, aligned with the label's left
				// edge.
				buttonFrame = new MBRectangleF(labelFrame.X, labelFrame.Bottom + MBMetrics.Scale(5), buttonSize.Width, buttonSize.Height);
			}

			if (arrange)
			{
				label.SetFrame(labelFrame);
				button.SetFrame(buttonFrame);
			}

			// For example, a 200x40 label and a 90x20 button put the button at Y 45, so its bottom
			// is 65. This gives width 200 and height 65 + 10 = 75, or 93 with the separator.
			var resultWidth = Math.Max(labelFrame.Right, buttonFrame.Right);
			var resultHeight = Math.Max(labelFrame.Bottom, buttonFrame.Bottom) + MBMetrics.Scale(10);
			if (isSeparatorVisible)
				resultHeight += MBMetrics.Scale(18);

			return new MBSizeF(resultWidth, resultHeight);
		}

		void InitializeTheme()
		{
			this.SetBackground(Colors.Transparent);
			SetDrawingEnabled(true);

			label = new MBLabel()
			{
				Font = Fonts.FontSmall,
				TextColor = Colors.TableViewPanelText,
				TextFlow = MBTextFlow.WordWrap
			};

			button = new MBTextButton()
			{
				Font = Fonts.FontSmallBold
			};
			// The button starts hidden, so an item with no button text measures as the label
			// alone.
			button.SetVisibility(false);

			AddSubviews(label, button);
		}
	}
}
