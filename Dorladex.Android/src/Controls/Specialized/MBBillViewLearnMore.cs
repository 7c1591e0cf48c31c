/*
 * Shows a wrapped, markdown-formatted message with an optional image and a text button below it,
 * optionally inside a rounded, bordered box. PositionViews holds all the layout math and runs
 * twice. OnMeasure calls it only to get the height, and OnLayout calls it again with the final
 * size to store the image and text rectangles and to frame the button. OnDraw then paints the box,
 * text and image from those stored rectangles, so each property that moves content also requests a
 * new layout.
 */
using System;
using Android.Graphics;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillViewLearnMore : MBView
	{
		/// <summary>
		/// Horizontal inset on both sides: 20 scaled units on small devices, 40 otherwise.
		/// </summary>
		private static readonly float Margin = DeviceInfo.IsSmall ? MBMetrics.Scale(20f) : MBMetrics.Scale(40f);
		/// <summary>
		/// Extra inset inside the box, applied only when IsBoxed is set.
		/// </summary>
		private static readonly float Padding = MBMetrics.Scale(10);
		private static readonly float SpacingButton = MBMetrics.Scale(5f);
		private static readonly float SpacingImage = MBMetrics.Scale(8f);

		private bool isImageVisible;
		private MBTextButton button;
		private MBImage image;
		private MBRectangleF rectImage;
		private MBRectangleF rectText;
		private string message;
		private MBFont font;
		private bool isBoxed;
		private MBTextAlignment textAlignment;

		public MBBillViewLearnMore()
		{
			InitializeTheme();
		}

        public MBBillViewLearnMore(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

		/// <summary>
		/// Forwards straight to the button's Clicked event, so the button must exist when a handler
		/// subscribes.
		/// </summary>
		public event EventHandler ButtonTapped
		{
			add
			{
				button.Clicked += value;
			}
			remove
			{
				button.Clicked -= value;
			}
		}

		public string ButtonText
		{
			get
			{
				return button.Text;
			}
			set
			{
				if (button.Text != value)
				{
					button.Text = value;
					this.SetNeedsLayout();
				}
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				if (message != value)
				{
					message = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public MBImage Image
		{
			get
			{
				return image;
			}
			set
			{
				if (!MBImage.Equals(image, value))
				{
					image = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public bool IsImageVisible
		{
			get
			{
				return isImageVisible;
			}
			set
			{
				if (isImageVisible != value)
				{
					isImageVisible = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public bool IsBoxed
		{
			get
			{
				return isBoxed;
			}
			set
			{
				if (isBoxed != value)
				{
					isBoxed = value;
					// The button's colors follow the boxed state.
					if (isBoxed)
					{
						button.TextColor = Colors.SecurityButton;
						button.TextPressColor = Colors.SecurityButtonPress;
					}
					else
					{
						button.TextColor = Colors.Theme;
						button.TextPressColor = Colors.ThemeDark;
					}
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

		public MBTextAlignment TextAlignment
		{
			get
			{
				return textAlignment;
			}
			set
			{
				if (textAlignment != value)
				{
					textAlignment = value;
					SetNeedsDisplay();
					this.SetNeedsLayout();
				}
			}
		}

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
					// The button uses the bold variant of the message font.
					button.Font = font.AsBold();
					this.SetNeedsLayout();
					SetNeedsDisplay();
				}
			}
		}

		protected override void OnDisposed()
		{
			if (button != null)
			{
				// Removes and disposes the owned button, and disposes whichever image is held at
				// the time.
				button.RemoveFromSuperviewAndDispose();
				button = null;
			}
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
			base.OnDisposed();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return PositionViews(size, false);
		}

		protected override void OnLayout(bool changed)
		{
			var rect = GetRelativeFrame();
			var size = rect.Size;

			PositionViews(size, true);
		}

		private MBSizeF PositionViews(MBSizeF size, bool position)
		{
			// baseSize keeps the full width, which is used for centering and for the returned
			// size.
			var baseSize = size;

			// The available text width shrinks step by step. A 360-wide, unboxed, left-aligned
			// view with a 16-wide image gives 360 - 80 - 16 - 8 = 256 unscaled units.
			size.Width -= Margin * 2;
			if (isBoxed)
			{
				size.Width -= (Padding * 2);
			}

			var sizeImage = MBSizeF.Empty;
			if (image != null && isImageVisible)
			{
				sizeImage = image.IntrinsicSize;

				if (textAlignment == MBTextAlignment.Left)
				{
					// Only left alignment puts the image beside the text; otherwise the image is
					// stacked above it.
					size.Width -= sizeImage.Width;
					size.Width -= SpacingImage;
				}
			}
			
			var sizeText = MeasureText(message, font, size.Width, MBTextFlow.WordWrap, 5, MBTextFormat.Markdown);
			// The button is measured against the same reduced size as the text.
			var sizeButton = button.Measure(size);

			var x = 0f;
			var y = isBoxed ? Padding : 0f;
			if (textAlignment == MBTextAlignment.Left)
			{
				x += Margin;
				x += isBoxed ? Padding : 0f;
			}

			var rectImage = new MBRectangleF(x, y, sizeImage.Width, sizeImage.Height);
			if (!sizeImage.IsEmpty)
			{
				if (textAlignment == MBTextAlignment.Left)
				{
					x += sizeImage.Width;
					x += SpacingImage;
					y += MBMetrics.Scale(1);
				}
				else
				{
					y += sizeImage.Height;
					y += SpacingImage;
				}
			}
			
			var rectText = new MBRectangleF(x, y, sizeText.Width, sizeText.Height);
			// The button starts SpacingButton below the text, at the text's x.
			y = rectText.Bottom + SpacingButton;
			var rectButton = new MBRectangleF(x, y, sizeButton.Width, sizeButton.Height);

			// Centered layout centers the image, text and button separately over the full width.
			if (textAlignment == MBTextAlignment.Center)
			{
				var fullWidth = baseSize.Width;
				rectImage.X = fullWidth.Center(rectImage.Width);
				rectText.X = fullWidth.Center(rectText.Width);
				rectButton.X = fullWidth.Center(rectButton.Width);
			}
			else if (!isBoxed)
			{
				// In an unboxed left layout, the image and text are centered as one group by
				// shifting both by the same amount, while the button is centered on its own. A
				// boxed left layout keeps the margin-and-padding offsets.
				var width = rectText.Right - rectImage.X;
				var fullWidth = baseSize.Width;
				var center = fullWidth.Center(width) - rectImage.X;
				rectImage.X += center;
				rectText.X += center;
				rectButton.X = fullWidth.Center(rectButton.Width);
			}
			
			// Only the layout pass stores results; the measure pass leaves the current frames
			// unchanged.
			if (position)
			{
				this.rectImage = rectImage;
				this.rectText = rectText;
				button.SetFrame(rectButton, false);
			}

			// The height ends at the button, plus bottom padding when boxed to match the top
			// padding.
			var ret = new MBSizeF(baseSize.Width, rectButton.Bottom);
			if (isBoxed)
			{
				ret.Height += Padding;
			}
			return ret;
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			if (isBoxed)
			{
				var rect = GetRelativeFrame();
				rect.X = Margin;
				rect.Width -= (Margin * 2);
				// Fills a rounded rectangle in the border color, then a copy inset by 0.5 on every
				// side in the background color, which leaves a 0.5-unit border. The box spans the
				// full height between the side margins.
				var path = canvas.CreateRoundedPath(rect, 5f, MBCorners.All, true);
				canvas.SetFillColor(Colors.InputFieldBorder);
				canvas.AddPath(path);
				canvas.FillPath();
				rect = rect.Adjust(new MBThickness(0.5f, 0.5f, 0.5f, 0.5f));
				path = canvas.CreateRoundedPath(rect, 5f, MBCorners.All, true);
				canvas.SetFillColor(Colors.SecurityBackground);
				canvas.AddPath(path);
				canvas.FillPath();
			}

			// Uses the rectangles stored by the last layout pass.
			DrawText(canvas, message, font, Colors.BlackText, rectText, textAlignment, MBTextFlow.WordWrap, 5, MBTextFormat.Markdown);
			if (isImageVisible && image != null)
			{
				image.SetBounds(rectImage);
				image.Draw(canvas);
			}
		}

		private void InitializeTheme()
		{
			SetDrawingEnabled(true);
			font = Fonts.FontSmall;

			button = new MBTextButton
			{
				Font = Fonts.FontSmallBold,
				Text = Strings.CommandLearnMore
			};
			AddSubview(button);
			// Starts with the image visible and a default image set, so a new view shows it.
			isImageVisible = true;

			image = new MBImage("Images/lock");
		}
	}
}
