/*
 * Lays out an image at the top-left, a word-wrapped label to its right, and an optional button.
 * The button is placed either inline after the label or beneath it, according to ButtonPlacement,
 * which defaults to Inline. A single LayoutViews routine serves OnMeasure, which only computes the
 * size, and OnLayout, which also assigns the child frames, so both use the same geometry. The
 * button stays hidden until ButtonText is non-empty. The three children are disposed and cleared
 * in OnDisposed.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
	// Represents a short-style item in a dynamic table view panel.
	internal class MBDynamicTableViewPanelShortItem : MBView
	{
		MBImageView image;
		MBLabel label;
		MBTextButton button;
		MBDynamicTableViewPanelShortItemButtonPlacement buttonPlacement;

		public MBDynamicTableViewPanelShortItem() : base()
		{
			InitializeTheme();
		}

		public MBDynamicTableViewPanelShortItem(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		// An event that is raised when the button is tapped.
		public event EventHandler ButtonTapped
		{
			add => button.Clicked += value;
			remove => button.Clicked -= value;
		}

		// Gets or sets the button placement.
		public MBDynamicTableViewPanelShortItemButtonPlacement ButtonPlacement
		{
			get { return buttonPlacement; }
			set
			{
				if (value != buttonPlacement)
				{
					buttonPlacement = value;
					// Switching the placement moves the button and changes the label's available
					// width, so the superviews must lay out again.
					this.SetNeedsLayoutOnSuperviews();
				}
			}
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
					// Null or empty text hides the button, and LayoutViews then stops reserving
					// room for it in the label's width.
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

		// Gets or sets the image.
		public MBImage Image
		{
			get => image.Image;
			set
			{
				// MBImage.Equals is used rather than the != operator to decide whether the image
				// changed. A new image can change the measured size, so the superviews are re-laid
				// out.
				if (!MBImage.Equals(image.Image, value))
				{
					image.Image = value;
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}

		// Gets or sets the image color.
		public MBColor ImageColor
		{
			get => image.ImageColor;
			set
			{
				if (value != image.ImageColor)
				{
					image.ImageColor = value;
				}
			}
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

		protected override void OnLayout(bool changed)
		{
			var relativeFrame = GetRelativeFrame();
			LayoutViews(relativeFrame.Size, arrange: true);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return LayoutViews(size, arrange: false);
		}

		MBSizeF LayoutViews(MBSizeF size, bool arrange)
		{
			var imageSize = image.Measure(size);
			var imageFrame = new MBRectangleF(MBPointF.Empty, imageSize);

			// The label gets the offered width less the image width and a 7-unit gap.
			var labelMaxSize = new MBSizeF(size.Width - imageFrame.Width - MBMetrics.Scale(7), size.Height);

			MBRectangleF buttonFrame = MBRectangleF.Empty;
			if (button.GetVisibility())
			{
				var buttonSize = button.Measure(size);
				buttonFrame = new MBRectangleF(MBPointF.Empty, buttonSize);
				// Only a visible inline button takes width away from the label: its own width plus
				// a 10-unit gap.
				if (buttonPlacement == MBDynamicTableViewPanelShortItemButtonPlacement.Inline)
				{
					labelMaxSize.Width -= buttonFrame.Width;
					labelMaxSize.Width -= MBMetrics.Scale(10);
				}
			}

			var labelSize = label.Measure(labelMaxSize);
			// The label starts 7 units right of the image. Its Y comes from Center applied to the
			// image and label heights, clamped at zero so that a label taller than the image
			// starts at the top.
			var labelFrame = new MBRectangleF(imageFrame.Width + MBMetrics.Scale(7), Math.Max(0, (imageFrame.Height).Center(labelSize.Height)), labelSize.Width, labelSize.Height);

			if (buttonPlacement == MBDynamicTableViewPanelShortItemButtonPlacement.Inline)
			{
				var inlineHeight = Math.Max(imageFrame.Height, labelFrame.Height);

				buttonFrame.X = labelFrame.Right + MBMetrics.Scale(10);
				// The inline button is positioned against the taller of the image and label, then
				// nudged down half a scaled unit.
				buttonFrame.Y = (inlineHeight.Center(buttonFrame.Height)) + MBMetrics.Scale(0.5f);
			}
			else
			{
				buttonFrame.X = labelFrame.X;
				// Below placement aligns the button with the label's left edge, 3 units under the
				// label.
				buttonFrame.Y = labelFrame.Bottom + MBMetrics.Scale(3);
			}

			if (arrange)
			{
				image.SetFrame(imageFrame);
				label.SetFrame(labelFrame);
				button.SetFrame(buttonFrame);
			}

			// For example, with width 300, a 24x24 image and a 60-wide inline button, the label
			// may use 300 - 24 - 7 - 60 - 10 = 199. A 150-wide label then spans X 31 to 181, and
			// the button runs from 191 to 251, giving width 251. The height is the lowest bottom
			// among the image, label and button.
			return new MBSizeF(
				Math.Max(labelFrame.Right, buttonFrame.Right),
				Math.Max(imageFrame.Bottom, Math.Max(labelFrame.Bottom, buttonFrame.Bottom)));
		}

		void InitializeTheme()
		{
			image = new MBImageView();

			label = new MBLabel()
			{
				Font = Fonts.FontSmall,
				TextColor = Colors.TableViewPanelText,
				TextFlow = MBTextFlow.WordWrap
			};

			// Inline is the default placement.
			buttonPlacement = MBDynamicTableViewPanelShortItemButtonPlacement.Inline;

			button = new MBTextButton()
			{
				Font = Fonts.FontSmallBold
			};
			button.SetVisibility(false);

			AddSubviews(image, label, button);
		}

		protected override void OnDisposed()
		{
			// The null checks keep the method from failing on an instance built through the handle
			// constructor, which never creates the children.
			if (image != null)
			{
				image.Dispose();
				image = null;
			}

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
	}
}
