/*
 * Draws a box with an optional border, chosen rounded corners, and a background of image, gradient
 * or colour, and lays out its children inside margin, border and padding insets. Property setters
 * store a value and request a redraw; those that change size also ask superviews for a new layout.
 * Measuring sizes the box to its largest child plus insets, bounded by a fixed height and width
 * limits where set. Drawing fills the border shape first and then paints the background over it,
 * inset by the border thickness, so the border shows as the uncovered rim.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
    internal class MBBorder : MBView
    {
        private MBImage backgroundImage;
        private MBLinearGradient backgroundGradient;
        private MBColor backgroundColor, borderColor;
        private MBThickness borderThickness, padding, margin;
        /// <summary>
        /// A value of -1 in height or maxWidth means that bound is not applied. The theme sets both
        /// to -1.
        /// </summary>
        private float cornerRadius, height;
        private float maxWidth, minWidth;
        private MBBorderStyle borderStyle;
        private MBCorners corners;

        public MBBorder()
        {
            this.InitializeTheme();
        }

        public MBColor BackgroundColor
        {
            get => this.backgroundColor;
            set
            {
                this.backgroundColor = value;
                this.SetNeedsDisplay();
            }
        }

        public MBImage BackgroundImage
        {
            get => this.backgroundImage;
            set
            {
                if (!MBImage.Equals(this.backgroundImage, value))
                {
                    this.backgroundImage = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBLinearGradient BackgroundGradient
        {
            get => this.backgroundGradient;
            set
            {
                this.backgroundGradient = value;
                this.SetNeedsDisplay();
            }
        }
        
        public MBColor BorderColor
        {
            get => this.borderColor;
            set
            {
                this.borderColor = value;
                this.SetNeedsDisplay();
            }
        }

        public MBBorderStyle BorderStyle
        {
            get => this.borderStyle;
            set
            {
                this.borderStyle = value;
                this.SetNeedsDisplay();
            }
        }
        
        public MBThickness BorderThickness
        {
            get => this.borderThickness;
            set {
                this.borderThickness = value;
                this.SetNeedsDisplay();
            }
        }

        public MBCorners Corners
        {
            get => this.corners;
            set {
                this.corners = value;
                this.SetNeedsDisplay();
            }
        }
        
        public float CornerRadius
        {
            get => this.cornerRadius;
            set {
                this.cornerRadius = value;
                this.SetNeedsDisplay();
            }
        }

        public MBThickness Margin
        {
            get => this.margin;
            set
            {
                this.margin = value;
                this.SetNeedsDisplay();
                // Margin and padding change the measured size, so superviews are asked to lay out
                // again as well as redraw.
                this.SetNeedsLayoutOnSuperviews();
            }
        }

        public MBThickness Padding
        {
            get => this.padding;
            set
            {
                this.padding = value;
                this.SetNeedsDisplay();
                this.SetNeedsLayoutOnSuperviews();
            }
        }
        
        public float FixedHeight
        {
            get => this.height;
            set
            {
                if (value != this.height)
                {
                    this.height = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public float MaxWidth
        {
            get => this.maxWidth;
            set
            {
                if (this.maxWidth != value)
                {
                    this.maxWidth = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public float MinWidth
        {
            get => this.minWidth;
            set
            {
                if (this.minWidth != value)
                {
                    this.minWidth = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        /// <summary>
        /// The assigned background image is disposed together with the view, and the field is
        /// cleared.
        /// </summary>
        protected override void OnDisposed()
        {
            if (this.backgroundImage != null)
            {
                this.backgroundImage.Dispose();
                this.backgroundImage = null!;
            }

            base.OnDisposed();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            float height = 0, width = 0;

            // Children are measured against the width left after removing border, margin and
            // padding, so they cannot claim the insets.
            size.Width -= this.borderThickness.ScaledWidth;
            size.Width -= this.margin.ScaledWidth;
            size.Width -= this.padding.ScaledWidth;

            for (int i = 0, c = this.ChildCount; i < c; i++)
            {
                var childSize = this.GetBaseChildAt(i).Measure(size);
                
                height = Math.Max(childSize.Height, height);
                width = Math.Max(childSize.Width, width);
            }

            // A fixed height replaces the measured one outright, insets included. Otherwise the
            // tallest child plus vertical insets is used. Example: a child 40 tall with scaled
            // insets of 6, 2 and 4 gives 52.
            if (this.height != -1)
            {
                height = MBMetrics.Scale(this.height);
            }
            else {
                height += this.margin.ScaledHeight;
                height += this.padding.ScaledHeight;
                height += this.borderThickness.ScaledHeight;
            }

            width += this.borderThickness.ScaledWidth;
            width += this.margin.ScaledWidth;
            width += this.padding.ScaledWidth;

            // Width bounds act after insets are added. Content 100 wide plus 20 of insets gives
            // 120, and a scaled maxWidth of 110 trims it to 110.
            if (this.minWidth != -1)
            {
                width = Math.Max(width, MBMetrics.Scale(this.minWidth));
            }

            if (this.maxWidth != -1)
            {
                width = Math.Min(width, MBMetrics.Scale(this.maxWidth));
            }

            return new MBSizeF(width, height);
        }

        protected override void OnLayout(bool changed)
        {
            // Every child receives the same inset frame, so children overlap rather than stack.
            var frame = this.GetRelativeFrame();

            frame = frame.Adjust(this.borderThickness);
            frame = frame.Adjust(this.margin);
            frame = frame.Adjust(this.padding);


            for (int i = 0, c = this.ChildCount; i < c; i++)
            {
                this.GetBaseChildAt(i).SetFrame(frame, false);
            }
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = this.GetRelativeFrame();

            // Order matters. The border path is filled over the whole margin-inset area, and the
            // background is then drawn over it, smaller by the border thickness, so only a rim of
            // border colour stays visible. Swapping the calls would hide the background under the
            // border.
            DrawBorder(rect, canvas);
            DrawBackground(rect, canvas);
            base.OnDraw(canvas);
        }

        private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            // With no thickness the border step is skipped, and the background alone covers the
            // margin-inset area.
            if (this.borderThickness.IsEmpty) return;

            rect = rect.Adjust(this.margin);

            canvas.SaveState();

            // Solid uses the rounded outline for the selected corners. Dash uses vertical strips
            // from CreateDashedPath.
            if (this.borderStyle == MBBorderStyle.Solid)
            {
                canvas.AddPath(canvas.CreateRoundedPath(rect, this.cornerRadius, this.corners, true));
            }
            else if (this.borderStyle == MBBorderStyle.Dash)
            {
                canvas.AddPath(this.CreateDashedPath(rect));
            }

            canvas.SetFillColor(this.borderColor);
            canvas.FillPath();
            canvas.RestoreState();
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            rect = rect.Adjust(this.borderThickness).Adjust(this.margin);

            canvas.SaveState();

            // The inner corner radius is reduced by the mean of the four edge thicknesses. Edges
            // of 0, 0, 2 and 0 give 0.5, turning a radius of 5 into 4.5.
            var obtuseOffset = (this.borderThickness.Top + this.borderThickness.Right + this.borderThickness.Bottom + this.borderThickness.Left) / 4f;

            // An image takes precedence over a gradient, and a gradient over the plain background
            // colour.
            if (this.backgroundImage != null)
            {
                this.backgroundImage.SetBounds(rect);
                this.backgroundImage.DrawWithCorners(canvas, rect, this.cornerRadius - obtuseOffset, this.corners, true);
            }
            else
            {
                canvas.AddPath(canvas.CreateRoundedPath(rect, this.cornerRadius - obtuseOffset, this.corners, true));
                
                if (this.backgroundGradient != null)
                {
                    canvas.FillPathInRectWithGradient(rect, this.backgroundGradient);
                }
                else
                {
                    canvas.SetFillColor(this.backgroundColor);
                    canvas.FillPath();
                }
            }

            canvas.RestoreState();
        }

        /// <summary>
        /// Builds vertical strips the full rect height, one per scaled period of 6, each half a
        /// period wide. At a scale of 1 and a width of 20, strips start at x offsets 0, 6, 12 and
        /// 18, each 3 wide.
        /// </summary>
        private MBPath CreateDashedPath(MBRectangleF rect)
        {
            var path = new MBPath();

            var dash = MBMetrics.Scale(6f);
            var dashWidth = dash / 2;
            float x = 0;

            while (x <= rect.Width)
            {
                path.OpenPath(rect.X + x, rect.Y);
                path.AddRect(new MBRectangleF(rect.X + x, rect.Y, dashWidth, rect.Height));
                path.ClosePath();
                x += dash;
            }

            return path;
        }

        private void InitializeTheme()
        {
            // The native background is made transparent so that only the custom drawing in OnDraw
            // shows.
            this.SetBackground(Colors.Transparent);
            this.SetDrawingEnabled(true);
            this.SetSoftwareLayerIfNeeded();

            this.backgroundColor = Colors.BorderBackground;
            this.borderColor = Colors.BorderBorder;
            this.borderThickness = new MBThickness(0, 0, 2, 0);
            this.corners = MBCorners.Bottom;
            this.cornerRadius = 5;
            this.height = -1;
            this.maxWidth = -1;
        }
    }
}
