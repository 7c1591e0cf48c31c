/*
 * Draws a horizontal progress bar: the view paints a rounded track, then a fill whose width
 * follows an integer percentage, ending in a small triangular wedge until it reaches 100. Every
 * property setter on the view requests a redraw, and colors left null fall back to theme colors.
 * The wrapping control forwards those properties to the view, raises change notification for
 * Percentage and owns an optional binding that writes to Percentage and is disposed with the
 * control.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using Android.Content.Res;
using Android.OS;
using Math = System.Math;
using Path = Android.Graphics.Path;

namespace Dorladex.Controls
{
    /// <summary>
    /// Draws a determinate progress bar.
    /// </summary>
    class MBDeterminateProgressBar : MBView
    {
        /// <summary>
        /// OnMeasure uses these sizes when a dimension is not fixed, and DefaultHeight also caps
        /// the corner radius.
        /// </summary>
        private static readonly float DefaultHeight = MBMetrics.Scale(10);
        private static readonly float DefaultWidth = MBMetrics.Scale(200);

        /// <summary>
        /// Width of the triangular wedge drawn at the right end of an unfinished fill.
        /// </summary>
        private static readonly float SlantWidth = MBMetrics.Scale(5);

        private int percentage;
        private MBThickness padding;

        MBColor progressColor;
        MBColor barColor;

        public MBDeterminateProgressBar()
        {
            InitializeTheme();
        }

        public MBDeterminateProgressBar(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public MBThickness Padding
        {
            get { return padding; }
            set { padding = value; SetNeedsDisplay(); }
        }

        /// <summary>
        /// Setting the same value skips the redraw, and a value of 0 or less draws no fill.
        /// </summary>
        public int Percentage
        {
            get { return percentage; }
            set
            {
                if (value != percentage)
                {
                    percentage = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor ProgressColor
        {
            get
            {
                return progressColor;
            }
            set
            {
                if (progressColor != value)
                {
                    progressColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor BarColor
        {
            get
            {
                return barColor;
            }
            set
            {
                if (barColor != value)
                {
                    barColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// The padding insets the frame before drawing, and the track is painted first so the
        /// progress fill lands on top of it.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            var containerFrame = GetRelativeFrame();

            containerFrame.X += padding.ScaledLeft;
            containerFrame.Width -= padding.ScaledWidth;
            containerFrame.Y += padding.ScaledTop;
            containerFrame.Height -= padding.ScaledHeight;

            DrawBar(containerFrame, canvas);
            DrawProgress(containerFrame, canvas);

            base.OnDraw(canvas);
        }

        /// <summary>
        /// Exactly keeps the offered size; otherwise the default is used, capped by the offer under
        /// AtMost, so an AtMost width of 150 gives the smaller of DefaultWidth and 150.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
        {
            float height = size.Height;
            float width = size.Width;

            float actualHeight = size.Height;
            float actualWidth = size.Width;

            if (modeHeight != MBMeasureMode.Exactly)
            {
                actualHeight = DefaultHeight;
                if (modeHeight == MBMeasureMode.AtMost)
                {
                    actualHeight = Math.Min(actualHeight, height);
                }
            }

            if (modeWidth != MBMeasureMode.Exactly)
            {
                actualWidth = DefaultWidth;
                if (modeWidth == MBMeasureMode.AtMost)
                {
                    actualWidth = Math.Min(actualWidth, width);
                }
            }

            return new MBSizeF(actualWidth, actualHeight);
        }

        private void DrawBar(MBRectangleF rect, MBCanvas canvas)
        {
            float cornerRadius = GetCornerRadius(rect);
            Path path = canvas.CreateRoundedPath(rect, cornerRadius, MBCorners.All, false);
            
            // Saving and restoring state keeps the fill color and path from carrying into later
            // drawing.
            canvas.SaveState();

            canvas.AddPath(path);
            if (barColor == null)
            {
                canvas.SetFillColor(Colors.DeterminateProgressBar);
            }
            else
            {
                canvas.SetFillColor(barColor);
            }
            canvas.FillPath();

            canvas.RestoreState();
        }

        private void DrawProgress(MBRectangleF rect, MBCanvas canvas)
        {
            if (percentage > 0)
            {
                // The fill width is rounded up, so 50 percent of 200 gives 100.
                rect.Width = (float)Math.Ceiling(rect.Width * (percentage / 100f));
                // The left end is always rounded; the right end is rounded only when full, since
                // otherwise the wedge forms it.
                MBCorners corners = MBCorners.Left;

                if (percentage == 100)
                {
                    corners |= MBCorners.Right;
                }
                else
                {
                    // Room is made for the wedge and the corner, then the width is kept at least
                    // twice the height: with a wedge of 5 and a radius of 5, 100 becomes 90, while
                    // 1 percent of 200 goes 2, -8, then 20 for a height of 10.
                    rect.Width -= SlantWidth;
                    rect.Width -= (float)Math.Ceiling(GetCornerRadius(rect));
                    rect.Width = Math.Max(rect.Height * 2, rect.Width);
                }

                canvas.SaveState();

                if (progressColor == null)
                {
                    canvas.SetFillColor(Colors.DeterminateProgressBarFill);
                }
                else
                {
                    canvas.SetFillColor(progressColor);
                }

                if (rect.Width > 0)
                {
                    float cornerRadius = GetCornerRadius(rect);

                    Path path = canvas.CreateRoundedPath(rect, cornerRadius, corners, false);
                    canvas.AddPath(path);
                    canvas.FillPath();
                }

                if (percentage != 100)
                {
                    // The wedge starts where the fill ends, with its top edge along the bar top
                    // and its slanted side running down to the bottom-left corner.
                    rect.X += Math.Max(0f, rect.Width);
                    rect.Width = SlantWidth;

                    MBPath path = new MBPath();

                    path.OpenPath(rect.X, rect.Y);
                    path.AddLineTo(rect.X + rect.Width, rect.Y);
                    path.AddLineTo(rect.X, rect.Y + rect.Height);
                    path.AddLineTo(rect.X, rect.Y);
                    path.ClosePath();
                    
                    canvas.AddPath(path);
                    canvas.FillPath();
                }

                canvas.RestoreState();
            }
        }

        /// <summary>
        /// Half the height, but never more than half of DefaultHeight, so taller bars keep the
        /// default rounding.
        /// </summary>
        private float GetCornerRadius(MBRectangleF rect)
        {
            return (float)Math.Min(rect.Height / 2f, DefaultHeight / 2f);
        }

        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            padding = MBThickness.Empty;
        }
    }

    /// <summary>
    /// Control wrapper that exposes the view's properties; Percentage also raises a change
    /// notification and can be driven by a binding.
    /// </summary>
    class DeterminateProgressBar : Control<MBDeterminateProgressBar>
    {
        private Data.Binding percentageBinding;

        public DeterminateProgressBar() : base(new MBDeterminateProgressBar())
        {
        }

        public MBThickness Padding
        {
            get { return View.Padding; }
            set { View.Padding = value; }
        }

        public MBColor ProgressColor
        {
            get { return View.ProgressColor; }
            set { View.ProgressColor = value; }
        }

        public MBColor BarColor
        {
            get { return View.BarColor; }
            set { View.BarColor = value; }
        }

        public int Percentage
        {
            get { return View.Percentage; }
            set
            {
                // Notification is raised only on an actual change, so writing the current value,
                // as a binding may, stays silent.
                if (value != View.Percentage)
                {
                    View.Percentage = value;
                    OnPropertyChanged("Percentage");
                }
            }
        }

        public Data.Binding PercentageBinding
        {
            get
            {
                return percentageBinding;
            }
            set
            {
                // The previous binding is disposed before it is replaced; a new one is aimed at
                // Percentage, and UpdateTarget pushes the source value in at once.
                if (value != percentageBinding)
                {
                    if (percentageBinding != null)
                    {
                        percentageBinding.Dispose();
                    }

                    percentageBinding = value;

                    if (percentageBinding != null)
                    {
                        percentageBinding.Target = this;
                        percentageBinding.TargetPath = "Percentage";
                        percentageBinding.UpdateTarget();
                    }
                }
            }
        }

        protected override void OnDisposed()
        {
            // Clearing the property disposes the current binding through the setter.
            PercentageBinding = null;
            base.OnDisposed();
        }
    }
}
