/*
 * Draws an image inside its frame and reports a desired size for layout. The image can be tinted,
 * drawn with rounded corners, or drawn with a second overlay image hanging off its top-right
 * corner. OnMeasure and OnDraw both apply the scaling mode: Contain shrinks the size to fit, and
 * Cover enlarges it until it fills. Setters that affect size request layout on superviews and a
 * redraw, while the tint setter only redraws. The view owns the image and overlay it holds:
 * replacing either disposes the previous one, and disposal releases both.
 */
using System;
using System.Linq;

namespace Dorladex.Controls
{
    /// <summary>
    /// A control that allows you to display an image in an app. Built-in functions for loading image using the MBImage
    /// class. If you need more control of image loading, you can subclass it.
    /// </summary>
    internal class MBImageView
        : MBView
    {
        MBImage image;

        public MBImageView()
        {
            InitializeTheme();
        }

        public MBImageView(MBImage image)
            : this()
        {
            // Assigns the field directly, so no layout or redraw is requested during construction.
            this.image = image;
        }

        // Some sizing capabilities. All in absolute coords. Generally, they should
        // be in main-screen coordinates (all backing scales are flattened).
        MBImageScaling scaling;
        /// <summary>
        /// A value of -1 means no limit; InitializeTheme sets both limits to -1, and OnMeasure
        /// skips a limit that holds it.
        /// </summary>
        float maxHeight, maxWidth;
        MBImage overlay;
        float cornerRadius;

        /// <summary>
        /// Scaling mode for the image.
        /// </summary>
        public MBImageScaling Scaling
        {
            get
            {
                return scaling;
            }
            set
            {
                if (scaling != value)
                {
                    scaling = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Maximum height (will always constrain if it fits.)
        /// </summary>
        public float MaxHeight
        {
            get
            {
                return maxHeight;
            }
            set
            {
                if (maxHeight != value)
                {
                    maxHeight = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Maximum width (will always constrain if it fits.)
        /// </summary>
        public float MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                if (maxWidth != value)
                {
                    maxWidth = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// The image to display.
        /// </summary>
        public MBImage Image
        {
            get
            {
                return image;
            }
            set
            {
                // An image that counts as equal is ignored, so the current image is not disposed.
                if (!MBImage.Equals(image, value))
                {
                    if (image != null)
                    {
                        // The replaced image is disposed, so a caller must not draw it elsewhere
                        // afterwards.
                        image.Dispose();
                    }

                    image = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        MBColor imageColor;

        public MBColor ImageColor
        {
            get
            {
                return imageColor;
            }
            set
            {
                // The tint does not change the size, so only a redraw is requested.
                if (imageColor != value)
                {
                    imageColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// An overlay (right aligned and partially offset outside of the image/view).
        /// </summary>
        public MBImage Overlay
        {
            get
            {
                return overlay;
            }
            set
            {
                if (!MBImage.Equals(overlay, value))
                {
                    if (overlay != null)
                    {
                        overlay.Dispose();
                    }

                    overlay = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        public float CornerRadius
        {
            get
            {
                return cornerRadius;
            }
            set
            {
                if (cornerRadius != value)
                {
                    cornerRadius = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            if (image != null)
            {
                var frame = GetRelativeFrame();
                var dest = frame;
                var size = image.IntrinsicSize;

                // With an overlay the image keeps its intrinsic size and is shifted right and down
                // by half the overlay's size. Example: with a 100x100 image and a 40x40 overlay,
                // the image starts at (20, 20). The overlay is then placed at (100, 0), with its
                // top edge flush with the frame.
                if (overlay != null)
                {
                    var osize = overlay.IntrinsicSize;
                    dest.Height = size.Height;
                    dest.Width = size.Width;
                    dest.X = (float)(dest.X + osize.Width / 2);
                    dest.Y = (float)(dest.Y + osize.Height / 2);
                }
                else if (size.Height != dest.Height || size.Width != dest.Width)
                {
                    // Scaling runs only when the intrinsic size differs from the frame. Any other
                    // scaling value leaves dest as the whole frame.
                    if (scaling == MBImageScaling.Contain)
                    {
                        // rescale to fit
                        if (size.Width > dest.Width)
                        {
                            // Width is reduced first, then height if the image is still too tall,
                            // and aspect ratio is kept. Example: 200x100 into a 100x100 frame
                            // becomes 100x50, which Center then positions within the frame.
                            size = ScaleByWidth(size, dest.Width);
                        }

                        if (size.Height > dest.Height)
                        {
                            size = ScaleByHeight(size, dest.Height);
                        }

                        dest.X = dest.Width.Center(size.Width);
                        dest.Y = dest.Height.Center(size.Height);

                        dest.Height = size.Height;
                        dest.Width = size.Width;
                    }
                    else if (scaling == MBImageScaling.Cover)
                    {
                        // Cover may produce a size larger than the frame; the overflow is
                        // positioned with the same Center calls.
                        size = ScaleCover(size, dest.Size);

                        dest.X = dest.Width.Center(size.Width);
                        dest.Y = dest.Height.Center(size.Height);
                        dest.Height = size.Height;
                        dest.Width = size.Width;
                    }
                }

                // InitializeTheme sets the tint to Transparent, so a mask is added on every draw
                // unless ImageColor is set to null.
                if (imageColor != null)
                {
                    image.AddMask(imageColor);
                }

                image.SetBounds(dest);
                // Rounded corners are applied against the whole frame rather than the scaled
                // destination.
                if (cornerRadius > 0)
                {
                    image.DrawWithCorners(canvas, frame, cornerRadius, MBCorners.All, false);
                }
                else
                {
                    image.Draw(canvas);
                }

                if (overlay != null)
                {
                    var osize = overlay.IntrinsicSize;
                    overlay.SetBounds(new MBRectangleF(dest.X + size.Width - osize.Width / 2, dest.Y - osize.Height / 2, osize.Width, osize.Height));
                    overlay.Draw(canvas);
                }
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (image != null)
            {
                // An overlay adds its full width but only half its height, matching the offsets
                // OnDraw uses to place it.
                var result = new MBSizeF(image.IntrinsicWidth, image.IntrinsicHeight);
                if (overlay != null)
                {
                    var osize = overlay.IntrinsicSize;
                    result.Height += osize.Height / 2;
                    result.Width += osize.Width;
                }

                if (scaling == MBImageScaling.Contain)
                {
                    if (overlay != null)
                    {
                        throw new NotSupportedException("Image with overlay cannot be scaled.");
                    }

                    // Each limit is the smaller of the maximum property and the offered size, and
                    // the height step runs on the already width-scaled result. Example: 300x150
                    // with MaxWidth 200 and an offered width of 250 becomes 200x100. When MaxWidth
                    // is -1, the offered width is not applied either.
                    if (maxWidth != -1)
                    {
                        if (result.Width > maxWidth || result.Width > size.Width)
                        {
                            result = ScaleByWidth(result, Math.Min(maxWidth, size.Width));
                        }
                    }

                    if (maxHeight != -1)
                    {
                        if (result.Height > maxHeight || result.Height > size.Height)
                        {
                            result = ScaleByHeight(result, Math.Min(maxHeight, size.Height));
                        }
                    }
                }
                else if (scaling == MBImageScaling.Cover)
                {
                    // Cover sizes from the offered space, so the result can exceed it on one axis.
                    result = ScaleCover(result, size);
                }

                return result;
            }
            else
            {
                // Without an image the view asks for no space.
                return MBSizeF.Empty;
            }
        }

        protected override void OnDisposed()
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }

            if (overlay != null)
            {
                overlay.Dispose();
                overlay = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Enlarges the size with aspect ratio kept, rounding up, until both sides reach the
        /// target; it never shrinks, and a size that already covers the target comes back
        /// unchanged. Inside, nwidth carries the height and nheight the width, and the return
        /// restores width-then-height order. Example: 100x50 into 200x200 scales by 2 to 200x100,
        /// then by 2 again to 400x200.
        /// </summary>
        MBSizeF ScaleCover(MBSizeF imageSize, MBSizeF size)
        {
            // Fit-scale to height, scale width.
            var nwidth = imageSize.Height;
            var nheight = imageSize.Width;

            // Ensure we always fit to height and width
            if (nheight < size.Width)
            {
                var ratio = size.Width / nheight;
                nwidth = (float)Math.Ceiling(nwidth * ratio);
                nheight = (float)Math.Ceiling(nheight * ratio);
            }

            if (nwidth < size.Height)
            {
                var ratio = size.Height / nwidth;
                nwidth = (float)Math.Ceiling(nwidth * ratio);
                nheight = (float)Math.Ceiling(nheight * ratio);
            }

            // Cover effect
            if (nwidth > nheight)
            {
                var ratio = size.Width / nheight;
                if (ratio > 1)
                {
                    nwidth = (float)Math.Ceiling(nwidth * ratio);
                    nheight = (float)Math.Ceiling(nheight * ratio);
                }
            }
            else
            {
                var ratio = size.Height / nwidth;
                if (ratio > 1)
                {
                    nwidth = (float)Math.Ceiling(nwidth * ratio);
                    nheight = (float)Math.Ceiling(nheight * ratio);
                }
            }

            return new MBSizeF(nheight, nwidth);
        }

        MBSizeF ScaleByHeight(MBSizeF size, float maxHeight)
        {
            // The ratio is the target over the current height, and both sides are multiplied by
            // it; a zero height yields an infinite ratio in float arithmetic.
            return ScaleByRatio(size, maxHeight / size.Height);
        }

        MBSizeF ScaleByWidth(MBSizeF size, float maxWidth)
        {
            return ScaleByRatio(size, maxWidth / size.Width);
        }

        MBSizeF ScaleByRatio(MBSizeF size, float ratio)
        {
            var height = size.Height * ratio;
            return new MBSizeF(size.Width * ratio, height);
        }

        void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            this.SetDrawingEnabled(true);
            // These defaults run from every constructor, including the image overload through
            // this().
            imageColor = Colors.Transparent;
            maxHeight = -1;
            maxWidth = -1;
            cornerRadius = 0;
        }
    }
}
