/*
 * Shows a placeholder made of an image stacked above a word-wrapped string, with the pair centred
 * as one block in the view. OnLayout computes both rectangles from the view's frame and caches
 * them in fields, and OnDraw then paints from those cached rectangles, so a layout pass must run
 * before the first draw. The image is created by the parameterless constructor and released in
 * OnDisposed.
 */
using System;
using Android.Content;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportEmpty : MBView
    {
        /// <summary>
        /// Padding applies only to the text: it is subtracted from both sides of the width the text
        /// may wrap in.
        /// </summary>
        private static readonly float Padding = MBMetrics.Scale(25);
        /// <summary>
        /// Gap between the image's bottom and the text's top, also counted in the block height used
        /// for vertical centring.
        /// </summary>
        private static readonly float Spacing = MBMetrics.Scale(30);

        private MBImage image;
        private MBRectangleF rectImage;
        private MBRectangleF rectText;

        public MBSupportEmpty()
        {
            InitializeTheme();
        }

        public MBSupportEmpty(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        protected override void OnDisposed()
        {
            if (this.image != null)
            {
                this.image.Dispose();
                // Clearing the field makes a repeated OnDisposed skip the image.
                this.image = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Calculates the preferred size for this view
        /// </summary>
        /// <returns>The measure.</returns>
        /// <param name="size">The size.</param>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Returns the offered size unchanged, so the view takes whatever space its parent
            // gives it.
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            MBRectangleF rect = GetRelativeFrame();
            MBSizeF imageSize = this.image.IntrinsicSize;
            MBTextSizeF sizeText = MeasureText(Strings.SupportNone, Fonts.FontNormal, rect.Width - (Padding * 2), flow: MBTextFlow.WordWrap);
            // Height of the whole image-plus-text block, used to centre it vertically; e.g. a
            // 100-high image, 30 spacing and 40-high text give 170.
            float height = imageSize.Height + Spacing + sizeText.Height;

            this.rectImage = new MBRectangleF(rect.Width.Center(imageSize.Width), rect.Height.Center(height), imageSize.Width, imageSize.Height);
            // The text sits Spacing below the image's bottom and is centred horizontally by its
            // own measured width.
            this.rectText = new MBRectangleF(rect.Width.Center(sizeText.Width), this.rectImage.Bottom + Spacing, sizeText.Width, sizeText.Height);

            base.OnLayout(changed);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = GetRelativeFrame();

            DrawImage(rect, canvas);
            DrawText(rect, canvas);

            base.OnDraw(canvas);
        }

        private void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
            this.image.SetBounds(this.rectImage);
            this.image.Draw(canvas);
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            DrawText(canvas, Strings.SupportNone, Fonts.FontNormal, Colors.BlackText, this.rectText, MBTextAlignment.Center, MBTextFlow.WordWrap);
        }

        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            this.image = new MBImage("Images/header_support");
        }
    }
}
