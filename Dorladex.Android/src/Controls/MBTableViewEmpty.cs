/*
 * Shows a single child inside fixed padding and, when boxed, paints a white panel with thin border
 * bars along its top and bottom. Measuring and layout use only the first child. OnMeasure shrinks
 * the available width by the horizontal padding and adds the padding back around the child's size.
 * OnLayout insets the child's frame by the same amounts, so measured and laid-out sizes agree.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
    class MBTableViewEmpty : MBView
    {
        public MBTableViewEmpty()
        {
            // Only this constructor turns boxing and drawing on; the handle constructor leaves
            // isBoxed at its default of false.
            isBoxed = true;
            SetDrawingEnabled(true);
        }

        public MBTableViewEmpty(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        public bool IsBoxed
        {
            get { return isBoxed; }
            set
            {
                if (isBoxed != value)
                {
                    isBoxed = value;
                    SetNeedsDisplay();
                }
            }
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            if (isBoxed)
            {
                MBRectangleF frame = GetRelativeFrame();
                canvas.SetFillColor(Colors.White);
                canvas.FillRect(frame);

                canvas.SetFillColor(Colors.TableViewEmptyBorder);
                // The border is two strips of BorderThickness height, one at y 0 and one ending at
                // the bottom edge; the sides get no border.
                canvas.FillRect(new MBRectangleF(0, 0, frame.Width, BorderThickness));
                canvas.FillRect(new MBRectangleF(0, frame.Height - BorderThickness, frame.Width, BorderThickness));
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (ChildCount <= 0)
            {
                return MBSizeF.Empty;
            }
            // Example, if Scale leaves values unchanged: with 300 of width the child is measured
            // at 260 wide, and its result then grows by 40 in width and 30 in height.
            size.Width -= PaddingWidth * 2;
            MBSizeF result = GetBaseChildAt(0).Measure(size);
            result.Height += PaddingHeight * 2;
            result.Width += PaddingWidth * 2;
            return result;
        }

        protected override void OnLayout(bool changed)
        {
            if (ChildCount <= 0)
            {
                return;
            }
            MBRectangleF frame = GetRelativeFrame();
            frame.X += PaddingWidth;
            frame.Y += PaddingHeight;
            frame.Height -= PaddingHeight * 2;
            frame.Width -= PaddingWidth * 2;
            GetBaseChildAt(0).SetFrame(frame, false);
        }

        private bool isBoxed;

        private static readonly float BorderThickness = MBMetrics.Scale(1);
        private static readonly float PaddingHeight = MBMetrics.Scale(15);
        private static readonly float PaddingWidth = MBMetrics.Scale(20);
    }
}
