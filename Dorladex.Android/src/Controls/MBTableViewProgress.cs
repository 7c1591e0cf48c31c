/*
 * Draws a round progress indicator of fixed scaled size. In determinate mode it draws a disc with
 * a pie slice proportional to progress. In indeterminate mode it draws a rotating gradient disc.
 * Both modes are hollowed by an inner circle in the app background colour, leaving only a ring.
 * Min, Max and Value feed UpdateProgress, which maps Value onto a 0 to 1 Progress that drives both
 * the slice and the opacity. Turning IsIndeterminate on starts a self-restarting rotation
 * animation; turning it off or disposing the view cancels it.
 */
using System;
using Android.OS;
using Android.Renderscripts;
using Android.Support.V4.View;
using Android.Text;
using Android.Text.Style;
using Android.Graphics;

namespace Dorladex.Controls
{
    class MBTableViewProgress : MBView
    {
        public MBTableViewProgress()
        {
            InitializeTheme();
        }

        public MBTableViewProgress(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool IsIndeterminate
        {
            get { return isIndeterminate; }
            set {
                if (isIndeterminate != value)
                {
                    isIndeterminate = value;
                    // Entering indeterminate mode starts the rotation loop; leaving it cancels the
                    // running animation so no more rotation updates or redraws arrive.
                    if (value)
                    {
                        RotateCircle();
                    }
                    else
                    {
                        if (anim != null)
                        {
                            anim.Cancel();
                            anim = null;
                        }
                    }
                }
            }
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    SetNeedsDisplay();
                }
                // Opacity follows progress on every assignment, changed or not, so progress 0
                // leaves the view fully transparent and 1 fully opaque.
                Opacity = progress;
            }
        }

        public float Min
        {
            get { return min; }
            set
            {
                if (min != value)
                {
                    min = value;
                    UpdateProgress();
                }
            }
        }

        public float Max
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = value;
                    UpdateProgress();
                }
            }
        }

        public float Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    UpdateProgress();
                }
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return new MBSizeF(Size, Size);
        }

        protected override void OnDisposed()
        {
            if (anim != null)
            {
                anim.Cancel();
                anim = null;
            }

            base.OnDisposed();
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF frame = GetRelativeFrame();

            /// Draw Fill
            if (!isIndeterminate)
            {
                canvas.SetFillColor(Colors.TableViewProgress);
                canvas.FillEllipseInRect(frame);

                if (progress > 0)
                {
                    float startAngle = -90;
                    // Example: progress 0.25 sweeps 90 degrees starting from -90.
                    float sweepAngle = 360 * progress;
                    canvas.SetFillColor(Colors.TableViewProgressFill);
                    canvas.FillArcInRect(frame, startAngle, sweepAngle, true);
                }
            }
            else
            {
                float centerX = frame.X + (frame.Width / 2);
                float centerY = frame.Y + (frame.Height / 2);

                MBAngleGradient gradient = new MBAngleGradient(Colors.TableViewProgressFill, Colors.TableViewProgress);
                // The canvas is rotated about the disc centre before filling, so the gradient
                // itself turns; the -90 offset matches the determinate start angle.
                canvas.SetRotation(-90 + rotation, centerX, centerY);
                canvas.FillEllipseInRectWithGradient(frame, gradient);
            }

            /// Draw Internal Circle
            frame.X += SizeStroke;
            frame.Y += SizeStroke;
            frame.Height -= SizeStroke * 2;
            frame.Width -= SizeStroke * 2;

            canvas.SetFillColor(Colors.AppBackground);
            canvas.FillEllipseInRect(frame);

            base.OnDraw(canvas);
        }

        private void RotateCircle()
        {
            rotation = 0;
            rotationTime = MBAnimation.GetCurrentAnimationTime();
            anim = MBAnimation.Custom(this
                , (float progress) =>
                {
                    long elapsedTime = MBAnimation.GetCurrentAnimationTime() - rotationTime;
                    // The angle comes from the time elapsed since this loop started, not from the
                    // animation's progress argument, giving one full turn per 1500 time units; for
                    // example, 750 elapsed gives 180 degrees.
                    rotation = 360 * (elapsedTime / 1500f);
                    SetNeedsDisplay();
                }
                , TimeSpan.MaxValue
            );
            anim.IsUserInteractionDisabled = false;
            anim.Execute(
                () =>
                {
                    // The loop restarts only while the view is still indeterminate and not
                    // disposed, so a completion after cancellation or disposal ends it.
                    if (!IsDisposed && isIndeterminate)
                    {
                        RotateCircle();
                    }
                }
                , null
            );
        }

        private static readonly float Size = MBMetrics.Scale(35);
        private static readonly float SizeStroke = MBMetrics.Scale(5);

        private void UpdateProgress()
        {
            // Values below Min give 0 and values above Max give 1; between them the mapping is
            // linear, for example min 0, max 200 and value 50 give 0.25.
            if (value < min)
            {
                Progress = 0;
            }
            else if (value > max)
            {
                Progress = 1;
            }
            else
            {
                Progress = (value - min) / (max - min);
            }

            SetNeedsDisplay();
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            SetDrawingEnabled(true);
            SetSoftwareLayerIfNeeded();
        }

        private bool isIndeterminate = false;
        private float progress;
        private float min = 0;
        private float max;
        private float value = 0;

        private float rotation;
        private long rotationTime;

        private MBAnimation anim;
    }
}
