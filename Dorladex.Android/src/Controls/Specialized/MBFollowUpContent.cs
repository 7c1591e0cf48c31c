/*
 * Single-child container that insets its first child by a padding. It measures the child at the
 * offered width minus the horizontal padding and reports the full width with the child's height
 * plus the vertical padding. At layout it places the child in its own frame shrunk by that
 * padding.
 */
using System;

using Android.Runtime;

namespace Dorladex.Controls.Specialized
{
    internal class MBFollowUpContent : MBView
    {
        MBThickness padding;

        public MBFollowUpContent()
            : base()
        {
            // The default inset is 30 on every side, with top and bottom reduced to 20 on narrow
            // devices.
            padding = new MBThickness(30, DeviceInfo.IsNarrow ? 20 : 30, 30, DeviceInfo.IsNarrow ? 20 : 30);
        }

        public MBFollowUpContent(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public MBThickness Padding
        {
            get
            {
                return padding;
            }

            set
            {
                padding = value;
                this.SetNeedsLayout();
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Only the first child is measured and placed, and with no child the size is empty.
            if (ChildCount > 0)
            {
                var child = GetChildAt(0);

                var childSize = size;
                childSize.Width -= padding.ScaledWidth;

                childSize = child.Measure(childSize);

                return new MBSizeF(size.Width, childSize.Height + padding.ScaledHeight);
            }

            return MBSizeF.Empty;
        }

        protected override void OnLayout(bool changed)
        {
            if (ChildCount > 0)
            {
                MBRectangleF frame = GetRelativeFrame();
                frame = frame.Adjust(padding);

                GetChildAt(0).SetFrame(frame);
            }
        }
    }
}
