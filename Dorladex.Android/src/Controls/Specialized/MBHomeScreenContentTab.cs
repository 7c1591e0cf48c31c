/*
 * Draws one self-rendered home screen tab. It shows an image above a small label, an optional
 * count beside the image, and, on material design, a bar along the bottom when selected. OnLayout
 * computes the image, label and count rectangles that OnDraw paints. Touch events update the
 * pressed state and trigger a redraw, and clicks are re-raised as Clicked with the tab as sender.
 * The width is fixed at TabWidth, and the height is whatever the parent offers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Dorladex.Controls;

namespace Dorladex.Controls.Specialized
{
	internal class MBHomeScreenContentTab : MBView
	{

#region Variables
		private static readonly float BorderHeight = MBMetrics.Scale(2.5f);
		/// <summary>
		/// On material design this is -Scale(2). It shrinks the height of the centered
		/// image-and-label block, and subtracting it from the image's y moves the image down by
		/// Scale(2).
		/// </summary>
		private static readonly float TabOffset = DeviceInfo.IsMaterialDesign ? MBMetrics.Scale(-2) : 0.0f;
		private static readonly float TabWidth = MBMetrics.Scale(65.0f);

		private int count;
		private MBImage image;
		private MBImage imagePressed;
		private string label;
		private bool selected;

		private bool pressed;

		private MBRectangleF rectImage;
		private MBRectangleF rectLabel;
		private MBRectangleF rectCount;
#endregion

#region Events
		public event EventHandler Clicked;
#endregion

#region Public
		public MBHomeScreenContentTab(string label, MBImage image, MBImage imagePressed)
		{
			// Initialize
			this.image = image;
			this.imagePressed = imagePressed;
			this.label = label;

			// Initialize Theme
			InitializeTheme();
		}


		/// <summary>
		/// Through this constructor, image, imagePressed and label stay null.
		/// </summary>
		public MBHomeScreenContentTab(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
#endregion

#region MBHomeScreenContentTab

		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				// Layout is requested as well as a redraw, because rectCount is computed only in
				// OnLayout and only when count is above zero.
				if (count != value)
				{
					// Set Notification Count
					count = value;

					// Invlidate
					this.SetNeedsLayout();
					this.SetNeedsDisplay();
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				return selected;
			}
			set
			{
				if (selected != value)
				{
					// Update Selection
					selected = value;
					SetNeedsDisplay();
				}
			}
		}
#endregion

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Check Press
			pressed = e.IsPressed(this);
			SetNeedsDisplay();

			// Handled In Event Call
			return base.OnTouchEvent(e);
		}

		protected override void OnLayout(bool changed)
		{
			// Cache Values
			MBRectangleF frame = GetRelativeFrame();
			MBSizeF sizeImage = image.IntrinsicSize;
			MBTextSizeF sizeLabel = MeasureText(label, Fonts.FontExtraExtraSmall, frame.Width);
			// The label starts Scale(3) above the image's bottom edge, so the block height
			// subtracts that overlap before the whole block is centered vertically.
			float height = sizeImage.Height + sizeLabel.Height - MBMetrics.Scale(3) + TabOffset;

			// Setup Rects
			rectImage = new MBRectangleF(
				frame.Width.Center(sizeImage.Width),
				frame.Height.Center(height)- TabOffset,
				sizeImage.Width,
				sizeImage.Height);
			rectLabel = new MBRectangleF(
				frame.Width.Center(sizeLabel.Width),
				rectImage.Bottom - MBMetrics.Scale(3),
				sizeLabel.Width,
				sizeLabel.Height);
			if (count > 0)
			{
				// Setup Count
				string countText = count.ToString();
				MBTextSizeF sizeCount = MeasureText(countText, Fonts.FontSmallBold);
				
				// The count sits Scale(3) to the right of the image. Math.Min keeps its right edge
				// inside the frame, and it is vertically centered on the image.
				rectCount = new MBRectangleF(
					Math.Min(frame.Width - sizeCount.Width, rectImage.Right + MBMetrics.Scale(3)),
					rectImage.Y + rectImage.Height.Center(sizeCount.Height),
					sizeCount.Width,
					sizeCount.Height);
			}
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return new MBSizeF(TabWidth, size.Height);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			// Draw Image
			MBImage drawImage = image;
			// The pressed image with the pressed tint is used when the tab is pressed or selected;
			// otherwise the normal tint is used. The tint mask is applied again before every draw.
			if (pressed || selected)
			{
				drawImage = imagePressed;
				drawImage.AddMask(Colors.HomeScreenTabImagePressed);
			}
			else drawImage.AddMask(Colors.HomeScreenTabImage);
			drawImage.SetBounds(rectImage);
			drawImage.Draw(canvas);
			// The bar is drawn only for a selected tab, not a merely pressed one: white,
			// BorderHeight tall, along the bottom edge.
			if(DeviceInfo.IsMaterialDesign && selected)
			{
				//Draw Bar
				MBRectangleF frame = GetRelativeFrame();
				canvas.SetFillColor(Colors.White);
				canvas.FillRect(new MBRectangleF(0, frame.Height - BorderHeight, frame.Width, BorderHeight));
			}

			// Draw Label
			DrawText(canvas, label, Fonts.FontExtraExtraSmall,
				pressed || selected ? Colors.HomeScreenTabTextPressed : Colors.HomeScreenTabText, rectLabel);

			// Draw Notification Count
			if (count > 0) DrawText(canvas, count.ToString(), Fonts.FontSmallBold, Colors.HomeScreenNotificationCount, rectCount);
		}

		protected override void OnClicked(object sender, EventArgs e)
		{
			// Forward CLick
			var clicked = Clicked;
			// The handler is copied to a local first so an unsubscribe between the null check and
			// the call cannot null it.
			if (clicked != null) clicked(this, new EventArgs());
		}

		/// <summary>
		/// Turns on click interaction and custom drawing for this view.
		/// </summary>
		private void InitializeTheme()
		{
			// Initialize Theme
			AddInteractions(MBViewInteractions.Click);
			SetDrawingEnabled(true);
		}
	}
}
