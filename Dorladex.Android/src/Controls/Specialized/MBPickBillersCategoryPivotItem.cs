/*
 * One cell of the category pivot: a fixed-size view that ignores touches, holds no subviews and
 * paints its own state. Each property setter stores its value and requests a redraw only when it
 * changes. OnDraw then paints the background, the bottom border, the centred icon and, for
 * completed or skipped items, a small corner badge, in that order, so each later layer sits on
 * top. Completed, selected and skipped all count as active, which switches the border and icon
 * tint from their inactive colours to Color.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPivotItem : MBView
    {

		// Constructor
		// ---------------------------------------------
        public MBPickBillersCategoryPivotItem()
            : base()
        {
            InitializeTheme();
        }
		public MBPickBillersCategoryPivotItem(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }


        // Static Properties
        // ---------------------------------------------
        static readonly float ItemWidth = MBMetrics.Scale(60);
        static readonly float ItemHeight = MBMetrics.Scale(60);

		/// <summary>
		/// Height of the bottom strip; the badge is lifted by this amount so it stays clear of the
		/// strip.
		/// </summary>
		static readonly float BorderHeight = MBMetrics.Scale(3);
        static readonly float AnnotationInset = MBMetrics.Scale(5);


        // Private Properties
        // ---------------------------------------------
		MBImage image;
		MBColor color;

		/// <summary>
		/// Badge images are created on the first draw that needs them and kept until disposal.
		/// </summary>
		MBImage imageCompleted;
		MBImage imageSkipped;
        
		bool isCompleted;
		bool isSelected;
		bool isSkipped;


        // Properties
        // ---------------------------------------------
		public MBImage Image
		{
			get { return image; }
			set 
			{
				if (!MBImage.Equals(image, value))
				{
					image = value;
					SetNeedsDisplay();
				}
			}
		}
		public MBColor Color
		{
			get { return color; }
			set 
			{
				if (color != value)
				{
					color = value;
					SetNeedsDisplay();
				}
			}
		}
		public bool IsCompleted
		{
			get { return isCompleted; }
			set 
			{
				if (isCompleted != value)
				{
					isCompleted = value;
					SetNeedsDisplay();
				}
			}
		}
		public bool IsSelected
		{
			get { return isSelected; }
			set 
			{
				if (isSelected != value)
				{
					isSelected = value;
                    SetNeedsDisplay();
				}
			}
		}
		public bool IsSkipped
		{
			get { return isSkipped; }
			set 
			{
				if (isSkipped != value)
				{
					isSkipped = value;
					SetNeedsDisplay();
				}
			}
		}


        // Dispose
        // ---------------------------------------------
        protected override void OnDisposed()
		{
			// Releases the icon and any cached badge images; the badges are still null if they
			// were never drawn.
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
            if (imageCompleted != null)
            {
                imageCompleted.Dispose();
                imageCompleted = null;
            }
            if (imageSkipped != null)
            {
                imageSkipped.Dispose();
                imageSkipped = null;
            }
			base.OnDisposed();
		}


        // Events - Override
        // ---------------------------------------------
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
			// Ignores the offered size; every cell is ItemWidth by ItemHeight.
			return new MBSizeF(ItemWidth, ItemHeight);
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            var frame = GetRelativeFrame();
            DrawBackground(frame, canvas);
            DrawBorder(frame, canvas);
            DrawImage(frame, canvas);
			// Completed or skipped items get a badge; being selected alone does not add one.
			if (isCompleted || isSkipped)
			{
                DrawAnnotation(frame, canvas);
			}

            base.OnDraw(canvas);
        }


		// Private - Helper
		// ---------------------------------------------
        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
			// Inactive items (not completed, selected or skipped) leave the background unpainted.
			if (isCompleted || isSelected || isSkipped)
			{
				canvas.SaveState();
                canvas.SetFillColor(color.Translucent(0.15f));
                canvas.FillRect(rect);
                canvas.RestoreState();
			}
        }
        private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();

            if (isCompleted || isSelected || isSkipped)
            {
                canvas.SetFillColor(color);
            }
            else
            {
                // Inactive items draw the border in the GrayScale form of Color instead of the
                // colour itself.
                canvas.SetFillColor(color.GrayScale());
            }

            // The strip spans the full width along the bottom: in a 60-high cell with a 3-high
            // border it covers y 57 to 60.
            canvas.FillRect(new MBRectangleF(0, rect.Height - BorderHeight, rect.Width, BorderHeight));
            canvas.RestoreState();
        }
        private void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
			// image must be set before the first draw; the mask is applied to this same MBImage
			// instance on every draw.
			var currentImage = image;

            if (isCompleted || isSelected || isSkipped)
            {
                currentImage.AddMask(color);
            }
            else if (!isCompleted && !isSkipped)
            {
                currentImage.AddMask(Colors.FirstRunPickerCategoryImage);
            }
            else
            {
                currentImage.ClearMask();
            }

			var height = currentImage.IntrinsicHeight;
			var width = currentImage.IntrinsicWidth;
            currentImage.SetBounds(new MBRectangleF(rect.Width.Center(width), rect.Height.Center(height), width, height));
			currentImage.Draw(canvas);
        }
        private void DrawAnnotation(MBRectangleF rect, MBCanvas canvas)
        {
            if (isCompleted && imageCompleted == null)
            {
                imageCompleted = new MBImage("Images/firstrun_check");
            }
            if (isSkipped && imageSkipped == null) 
            {
				imageSkipped = new MBImage("Images/firstrun_skipped");
            }

			// When both flags are set, the completed check is drawn instead of the skipped badge.
			var currentImage = isCompleted ? imageCompleted : imageSkipped;
            currentImage.AddMask(color);

			var height = currentImage.IntrinsicHeight;
            var width = currentImage.IntrinsicWidth;
			// Bottom-right corner, inset by AnnotationInset and lifted above the border: a 16-unit
			// badge in a 60-unit cell lands at x 60 - 16 - 5 = 39 and y 60 - 16 - 5 - 3 = 36.
			currentImage.SetBounds(new MBRectangleF(
				rect.Width - width - AnnotationInset,
				rect.Height - height - AnnotationInset - BorderHeight, 
                width, 
                height));
			currentImage.Draw(canvas);
        }
        
		
        // Private - Theme
        // ---------------------------------------------
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            // The cell ignores touches, as the pivot that holds it does.
            SetIgnoreTouches(true);
        }
    }
}
