/*
 * A custom-drawn button that puts an optional image and optional text side by side. Property
 * setters store the value, then ask for a redraw, a layout of the superviews, or both. OnMeasure
 * adds up the image and text widths and takes the larger height. OnLayout works out rectImage and
 * rectText, and OnDraw paints both using colors that depend on isPressed, which touch events
 * update. A click hides the keyboard, plays the sound if one is set, and raises Clicked before
 * calling the base handler.
 */
namespace Dorladex.Controls
{
	using System;
	using Android.App;
	using Android.Content;
	using Android.Runtime;
	using Android.Util;


	internal class MBTextButton : MBView
	{
		/// <summary>
		/// Owned by the button: replaced images and the last image are disposed.
		/// </summary>
		private MBImage image;
		private MBColor imagePressColor;
		private MBColor imageColor;
		private MBThickness imagePadding;
		private MBTextAlignment imageAlignment;
		private String text;
		private MBFont textFont;
		private MBColor textColor;
		private MBColor textPressColor;
		private MBThickness textPadding;
		private MBTextFlow textFlow;
		private MBTextAlignment textAlignment;
		private MBTextFormat textFormat;
		/// <summary>
		/// Computed in OnLayout and read by DrawText and DrawImage, so drawing uses the most recent
		/// layout.
		/// </summary>
		private MBRectangleF rectText;
		private MBRectangleF rectImage;
		/// <summary>
		/// Updated on every touch event and chooses between the normal and pressed colors while
		/// drawing.
		/// </summary>
		private Boolean isPressed;
		/// <summary>
		/// PlaySound plays it only when it is not null.
		/// </summary>
		private MBSound sound;


		public MBTextButton()
		{
			InitializeTheme();
		}


		public MBTextButton
		(
			IntPtr ptr,
			JniHandleOwnership ownership
		) : base(ptr, ownership) { }


		public event EventHandler Clicked;


		#region Properties


		/// <summary>
		/// There is no equality check, so every assignment triggers a redraw and a layout.
		/// </summary>
		public MBFont Font
		{
			get
			{
				return this.textFont;
			}
			set
			{
				textFont = value;
				SetNeedsDisplay();
				this.SetNeedsLayoutOnSuperviews();
			}
		}
		public String Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if(value != text)
				{
					text = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}
		/// <summary>
		/// Alignment only changes drawing inside rectText, so no layout is requested.
		/// </summary>
		public MBTextAlignment TextAlignment
		{
			get
			{
				return this.textAlignment;
			}
			set
			{
				if(textAlignment != value)
				{
					textAlignment = value;
					SetNeedsDisplay();
				}
			}
		}
		public MBTextFlow TextFlow
		{
			get
			{
				return this.textFlow;
			}
			set
			{
				if(textFlow != value)
				{
					textFlow = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}
		public MBTextFormat TextFormat
		{
			get
			{
				return this.textFormat;
			}
			set
			{
				if(textFormat != value)
				{
					textFormat = value;
					this.SetNeedsLayoutOnSuperviews();
					SetNeedsDisplay();
				}
			}
		}
		public MBThickness TextPadding
		{
			get
			{
				return this.textPadding;
			}
			set
			{
				textPadding = value;
				SetNeedsDisplay();
				this.SetNeedsLayoutOnSuperviews();
			}
		}
		public MBColor TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				if(textColor != value)
				{
					textColor = value;
					SetNeedsDisplay();
				}
			}
		}
		public MBColor TextPressColor
		{
			get
			{
				return this.textPressColor;
			}
			set
			{
				if(textPressColor != value)
				{
					textPressColor = value;
					SetNeedsDisplay();
				}
			}
		}
		public MBColor ImageColor
		{
			get
			{
				return this.imageColor;
			}
			set
			{
				imageColor = value;
				SetNeedsDisplay();
			}
		}
		public MBColor ImagePressColor
		{
			get
			{
				return this.imagePressColor;
			}
			set
			{
				imagePressColor = value;
				SetNeedsDisplay();
			}
		}
		public MBImage Image
		{
			get
			{
				return this.image;
			}
			set
			{
				// When the new image is a different one, the old image is disposed, so a caller
				// must not keep using an image it has replaced.
				if(!MBImage.Equals(image, value))
				{
					if(null != this.image)
						this.image.Dispose();
					this.image = value;
					this.SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}
		public MBThickness ImagePadding
		{
			get
			{
				return this.imagePadding;
			}
			set
			{
				imagePadding = value;
				SetNeedsDisplay();
				this.SetNeedsLayoutOnSuperviews();
			}
		}
		public MBTextAlignment ImageAlignment
		{
			get
			{
				return this.imageAlignment;
			}
			set
			{
				if(imageAlignment != value)
				{
					imageAlignment = value;
					SetNeedsDisplay();
					this.SetNeedsLayoutOnSuperviews();
				}
			}
		}
		#endregion


		#region Override Methods


		/// <summary>
		/// Releases the owned image before the base cleanup.
		/// </summary>
		protected override void OnDisposed()
		{
			if(null != this.image)
			{
				this.image.Dispose();
				this.image = null!;
			}
			this.sound = null!;
			base.OnDisposed();
		}
		protected override Boolean OnTouchEvent(MBTouchEvent e)
		{
			// Set press
			isPressed = e.IsPressed(this);
			// Redraws on every touch event so the pressed colors follow the finger.
			SetNeedsDisplay(true);
			// Check result
			return base.OnTouchEvent(e);
		}
		/// <summary>
		/// Width is the image width plus its padding, plus the text width plus its padding. Height
		/// is the larger of the two. For example, an image of 24x24 with padding width 4 and height
		/// 0, and text measured at 80x20 with no padding, give 108x24.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
		{
			Single height = 0;
			Single width = 0;
			// Check image
			if(null != this.image)
			{
				// Store values
				MBSizeF ret = this.image.IntrinsicSize;
				height = ret.Height;
				height += imagePadding.ScaledHeight;
				width = ret.Width;
				width += imagePadding.ScaledWidth;
			}
			// Check text
			if(!String.IsNullOrEmpty(this.text))
			{
				// Subtract wdith previously calculated
				size.Width -= width;
				// Allow text to fill width of control
				MBTextSizeF ret = MeasureText(this.text, this.textFont, size.Width, this.textFlow, -1, this.textFormat);
				height = Math.Max(height, ret.Height + this.textPadding.ScaledHeight);
				width += ret.Width;
				width += this.textPadding.ScaledWidth;
			}
			// Send back result
			return new MBSizeF(width, height);
		}
		/// <summary>
		/// Places image and text within the current frame. The resulting rectangles are stored for
		/// OnDraw.
		/// </summary>
		protected override void OnLayout(Boolean changed)
		{
			// Get relative frame
			MBRectangleF rect = GetRelativeFrame();
			MBSizeF size = rect.Size;
			MBSizeF imageSize = MBSizeF.Empty;
			MBTextSizeF textSize = MBTextSizeF.Empty;
			// Check image
			if(null != this.image)
			{
				// Store values
				imageSize = this.image.IntrinsicSize;
				// Set rect
				this.rectImage = new MBRectangleF(this.imagePadding.ScaledLeft, this.imagePadding.ScaledTop, imageSize.Width, imageSize.Height);
				// Adjust layout width
				size.Width -= imageSize.Width;
				// Removes the image and its padding from the width, so the text gets the rest, the
				// same as in OnMeasure.
				size.Width -= this.imagePadding.ScaledWidth;
			}
			// Check text
			if(!String.IsNullOrEmpty(this.text))
			{
				// Allow text to have remaining width after image
				textSize = MeasureText(this.text, this.textFont, size.Width, this.textFlow, -1, this.textFormat);
				// Set rect
				this.rectText = new MBRectangleF(this.textPadding.ScaledLeft, this.textPadding.ScaledTop, textSize.Width, textSize.Height);
			}
			// Check alignment
			if(MBTextAlignment.Left == this.imageAlignment)
			{
				// Check image
				if(null != this.image)
					// Move text after image
					this.rectText.X = imageSize.Width + this.imagePadding.ScaledWidth + this.textPadding.ScaledLeft;
			}
			else
				// Move image after text
				this.rectImage.X = textSize.Width + this.textPadding.ScaledWidth + this.imagePadding.ScaledLeft;

			// Check if there is no padding
			if(0 == this.imagePadding.ScaledHeight && 0 == this.textPadding.ScaledHeight)
			{
				rectImage.Y = size.Height.Center(rectImage.Height);
				rectText.Y = size.Height.Center(rectText.Height);
			}
		}
		/// <summary>
		/// The image is drawn first, so the text is painted over it wherever the two overlap.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas)
		{
			// Get bonds
			MBRectangleF rect = GetRelativeFrame();
			// Draw
			DrawImage(rect, canvas);
			DrawText(rect, canvas);
		}
		#endregion


		#region Methods


		/// <summary>
		/// The mask is applied again on every draw, so the image shows the press color only while
		/// isPressed is true.
		/// </summary>
		protected virtual void DrawImage(MBRectangleF rect, MBCanvas canvas)
		{
			// Check image
			if(null != this.image)
			{
				// Set mask
				if(isPressed)
					this.image.AddMask(imagePressColor);
				else
					this.image.AddMask(imageColor);
				// Set bounds
				this.image.SetBounds(rectImage);
				// Draw
				this.image.Draw(canvas);
			}
		}
		/// <summary>
		/// Passes -1 in the same position as MeasureText does, so drawing uses the same settings as
		/// measuring.
		/// </summary>
		protected virtual void DrawText(MBRectangleF rect, MBCanvas canvas)
		{
			// Draw text + icon
			DrawText(canvas, this.Text, this.Font, isPressed ? this.textPressColor : this.textColor, this.rectText, this.textAlignment, this.textFlow, -1, this.textFormat);
		}
		/// <summary>
		/// The keyboard is hidden and the sound played before Clicked is raised, and subscribers
		/// run before the base handler.
		/// </summary>
		protected override void OnClicked(Object sender, EventArgs e)
		{
			// Hide any keyboard
			this.HideKeyboard();
			// Play sound
			PlaySound();
			// Fire event
			var evt = Clicked;
			evt?.Invoke(this, e);
			// Call base
			base.OnClicked(sender, e);
		}
		/// <summary>
		/// Defaults are written to the fields directly, bypassing the setters, so no redraw or
		/// layout is requested while the button is being built.
		/// </summary>
		private void InitializeTheme()
		{
			// Set background
			this.SetBackground(Colors.Transparent);
			this.SetDrawingEnabled(true);
			this.SetSoftwareLayerIfNeeded();
			// Add touch events
			this.AddInteractions(MBViewInteractions.Click);
			// Set colors
			imageColor = Colors.ButtonImage;
			imagePressColor = Colors.ButtonPressImage;
			textColor = Colors.TextButtonThemeText;
			textPressColor = Colors.TextButtonThemePressText;
			// Set defaults
			textAlignment = MBTextAlignment.Center;
			textFormat = MBTextFormat.Plain;
			imagePadding = new MBThickness(0, 0, 0, 5);
			textPadding = MBThickness.Empty;
		}
		private void PlaySound()
		{
			if(null != sound)
				sound.Play();
		}
		#endregion
	}
}
