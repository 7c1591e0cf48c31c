/*
 * Lays out a single child in a padded footer area that collapses to zero size when there is no
 * child or the child reports itself not visible. OnMeasure pads the first child's measured size
 * only when that child is visible. OnLayout ignores visibility, measures the child again against
 * the padded frame, and gives it its desired width at a horizontal offset while keeping the padded
 * height.
 */
using System;
using Android.Graphics;

namespace Dorladex.Controls
{
    class MBTableViewFooter : MBView
    {
        public MBTableViewFooter() { }

        public MBTableViewFooter(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (ChildCount > 0)
            {
                Android.Views.View child = GetBaseChildAt(0);
                if (child.GetVisibility())
                {
                    size.Width -= PaddingWidth * 2;
                    MBSizeF result = child.Measure(size);
                    result.Height += PaddingHeight * 2;
                    result.Width += PaddingWidth * 2;
                    return result;
                }
            }
            return MBSizeF.Empty;
        }

        protected override void OnLayout(bool changed)
        {
            if (ChildCount <= 0)
            {
                return;
            }
            MBRectangleF frame = GetRelativeFrame();
            frame.Height -= PaddingHeight * 2;
            frame.Width -= PaddingWidth * 2;
            Android.Views.View childView = GetBaseChildAt(0);
            // The child is measured again here instead of reusing OnMeasure's result, so its width
            // and offset follow the frame actually assigned.
            MBSizeF childDesiredSize = childView.Measure(frame.Size);
            frame.X = PaddingWidth + IntExtensions.Center(frame.Width, childDesiredSize.Width);
            frame.Y = PaddingHeight;
            frame.Width = childDesiredSize.Width;
            childView.SetFrame(frame, false);
        }

        private static readonly float PaddingHeight = MBMetrics.Scale(15);
        private static readonly float PaddingWidth = MBMetrics.Scale(20);
    }
}
