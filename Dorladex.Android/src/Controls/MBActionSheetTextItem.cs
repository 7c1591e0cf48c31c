/*
 * Draws one tappable action-sheet row: an optional image on the left, then a truncated text label,
 * with a highlight while pressed and a separate colour set for destructive rows. Setters act only
 * when the value really changes. Image, Text and TextFormat ask for both layout and redraw because
 * they move the image and text rectangles, while IsDestructive and IsImageMaskEnabled only ask for
 * a redraw. OnLayout fills rectImage and rectText and OnDraw later reads them, so drawing relies
 * on a layout pass having run after any content change. Touch events keep the pressed flag
 * current, and a click plays a sound before the click is raised.
 */
using System;
using Android.Content.Res;
using Android.Graphics;

namespace Dorladex.Controls
{
	internal class MBActionSheetTextItem : MBActionSheetItem
	{
		// Constants
		private static readonly float HeightItem = MBMetrics.Scale(45);
		/// <summary>
		/// Horizontal inset applied on both sides, so the content width starts as the frame width
		/// minus twice this value.
		/// </summary>
		private static readonly float PaddingWidth = MBMetrics.Scale(10);
		/// <summary>
		/// Gap between image and text; it is subtracted only when an image is present.
		/// </summary>
		private static readonly float SpacingImage = MBMetrics.Scale(10);

		// Fields
		private MBImage image;
		private string text;
		private MBTextFormat textFormat;

		private bool isDestructive;
		private bool isImageMaskEnabled;
		/// <summary>
		/// Updated on every touch event and read only by DrawBackground to decide whether to paint
		/// the highlight.
		/// </summary>
		private bool isPressed;
		/// <summary>
		/// Computed in OnLayout relative to this view and used later by DrawImage and DrawText;
		/// until a layout pass runs they keep their default values.
		/// </summary>
		private MBRectangleF rectImage;
		private MBRectangleF rectText;

		// Constructors
		public MBActionSheetTextItem()
		{
			// Only this constructor enables drawing, click interaction and the default image mask.
			this.InitializeTheme();
		}

		/// <summary>
		/// Handle constructor used when the runtime wraps an existing Java object; it skips
		/// InitializeTheme, so none of the theme setup happens on this path.
		/// </summary>
		public MBActionSheetTextItem(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		// Properties
		public MBImage Image
		{
			get { return this.image; }
			set
			{
				if (!MBImage.Equals(this.image, value))
				{
					this.image = value;
					// Layout is redone because the image's intrinsic size changes where the text
					// starts and how much width it gets.
					this.SetNeedsLayout();
					this.SetNeedsDisplay();
				}
			}
		}

		public string Text
		{
			get { return this.text; }
			set
			{
				if (this.text != value)
				{
					this.text = value;
					this.SetNeedsLayout();
					this.SetNeedsDisplay();
				}
			}
		}

		public MBTextFormat TextFormat
		{
			get { return this.textFormat; }
			set
			{
				if (this.textFormat != value)
				{
					this.textFormat = value;
					this.SetNeedsLayout();
					this.SetNeedsDisplay();
				}
			}
		}

		public bool IsDestructive
		{
			get { return this.isDestructive; }
			set
			{
				if (this.isDestructive != value)
				{
					this.isDestructive = value;
					// Destructive changes only colours, not geometry, so a redraw is enough.
					this.SetNeedsDisplay();
				}
			}
		}

		public bool IsImageMaskEnabled
		{
			get { return this.isImageMaskEnabled; }
			set
			{
				if (this.isImageMaskEnabled != value)
				{
					this.isImageMaskEnabled = value;
					this.SetNeedsDisplay();
				}
			}
		}

		// Overrides
		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Pressed state follows each touch event, and the redraw shows or clears the highlight
			// at once.
			this.isPressed = e.IsPressed(this);
			this.SetNeedsDisplay();
			return base.OnTouchEvent(e);
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{			
			// Width comes from the size offered by the parent, while the height is always the
			// fixed row height.
			return new MBSizeF(size.Width, HeightItem);
		}

		protected override void OnLayout(bool changed)
		{
			var rect = this.GetRelativeFrame();
			var size = rect.Size;
			// Worked example, taking padding and spacing as 10 after scaling: a 300-wide frame
			// leaves 280; a 24-wide image then uses 24 plus 10, so the text starts at x = 44 with
			// 246 of width.
			size.Width -= PaddingWidth * 2;

			var x = PaddingWidth;
			if (this.image != null)
			{
				var imageSize = this.image.IntrinsicSize;
				this.rectImage = new MBRectangleF(x, size.Height.Center(imageSize.Height), imageSize.Width, imageSize.Height);
				x += imageSize.Width;
				x += SpacingImage;
				size.Width -= imageSize.Width;
				size.Width -= SpacingImage;
			}

			var textSize = this.MeasureText(this.text, Fonts.FontNormal, size.Width, MBTextFlow.Truncate, -1, this.textFormat);
			// Text is measured against the width that remains and truncated to fit, then moved
			// down by one scaled unit from its centred position.
			this.rectText = new MBRectangleF(x, size.Height.Center(textSize.Height) + MBMetrics.Scale(1), textSize.Width, textSize.Height);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			var rect = this.GetRelativeFrame();			
			// Background is filled first so that the image and text paint over the pressed
			// highlight.
			this.DrawBackground(rect, canvas);
			this.DrawImage(rect, canvas);
			this.DrawText(rect, canvas);
			base.OnDraw(canvas);
		}

        protected override void OnClicked(object sender, EventArgs e)
        {
            this.PlaySound();
            this.OnClicked();
            base.OnClicked(sender, e);
        }

		// Private			
		private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
		{			
			if (this.isPressed)
			{
				if (this.isDestructive)
				{
				    canvas.SetFillColor(Colors.ActionSheetItemPressBackgroundDestructive);
				}
				else
				{
				    canvas.SetFillColor(Colors.ActionSheetItemPressBackground);
				}
				canvas.FillRect(rect);
			}
		}
		
		private void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			if (this.image != null)
			{         
                // The mask is reapplied or cleared on the shared image object at every draw, so a
                // change to IsImageMaskEnabled or IsDestructive shows on the next redraw.
                if (this.isImageMaskEnabled)
				{
					if (this.isDestructive)
					{
						this.image.AddMask(Colors.ActionSheetItemImageDestructive);
					}
					else
					{
						this.image.AddMask(Colors.ActionSheetItemImage);
					}                    
				}
				else
				{
					this.image.ClearMask();
				}
                // Uses the bounds from the last layout pass, not the rect passed in.
                this.image.SetBounds(this.rectImage);
                this.image.Draw(canvas);
			}
		}
		
		private void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
		    // Colour is the destructive text colour for destructive rows and black text otherwise.
		    this.DrawText(canvas, this.text, Fonts.FontNormal, this.isDestructive ? Colors.ActionSheetItemTextDestructive : Colors.BlackText, this.rectText, MBTextAlignment.Left, MBTextFlow.Truncate, -1, this.textFormat);
		}

		private void PlaySound()
		{
			Sounds.Button.Play();
		}
		
		private void InitializeTheme()
		{	
			this.SetDrawingEnabled(true);	
			this.AddInteractions(MBViewInteractions.Click);
			// Masking is on by default; the field is set directly because nothing needs to redraw
			// yet.
			this.isImageMaskEnabled = true;
		}
	}	
}
