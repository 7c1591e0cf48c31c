/*
 * Stacks a pivot directly above a bar inside one MBView. The pivot sits at the top-left, the bar
 * starts at the pivot's bottom edge, and the measured height is the sum of the two heights.
 * AddTypePivot and AddBar attach the two children and request a layout. OnShardExpanded and
 * OnShardCollapsed switch the bar's highlight and the pivot's fade together. Touches on the header
 * are handed to the pivot.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Dorladex.Controls.Specialized;

namespace Dorladex.Controls
{
    internal class MBBalanceShardHeader : MBView
    {
        private MBShardPivot pivot;

        private MBShardBar bar;

        public MBBalanceShardHeader()
        {
        }

        public MBBalanceShardHeader(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public MBShardPivot Pivot
        {
            get { return pivot; }
        }

        public MBShardBar Bar
        {
            get { return bar; }
        }

        public void AddTypePivot(MBShardPivot view)
        {
            pivot = view;
            AddSubview(pivot);
            this.SetNeedsLayout();
        }

        public void AddBar(MBShardBar view)
        {
            bar = view;
            // The bar is attached with zero opacity, so it stays invisible until something raises
            // its Opacity.
            bar.Opacity = 0.0f;
            AddSubview(bar);
            this.SetNeedsLayout();
        }

        public void OnShardExpanded()
        {
            // Both expand and collapse dereference bar and pivot, so both children must be added
            // before either is called.
            bar.SetSelectedGraphItemHighlighted(true);
            pivot.SetIsFaded(true);
        }

        public void OnShardCollapsed()
        {
            bar.SetSelectedGraphItemHighlighted(false);
            pivot.SetIsFaded(false);
        }

        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            // Asks the ancestors not to intercept the rest of this touch gesture, so a scrolling
            // parent cannot take it over while the pivot is handling it.
            Parent.RequestDisallowInterceptTouchEvent(true);

            if (pivot != null)
                return pivot.OnTouch(e);
            // With no pivot attached, the event is reported as unhandled.
            return false;
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Both children must already be added, because this method reads them without a null
            // check. Example: a pivot 30 high and a bar 50 high give a height of 80 at the full
            // given width.
            var pivotSize = pivot.Measure(size);
            var barSize = bar.Measure(size);
            return new MBSizeF(size.Width, pivotSize.Height + barSize.Height);
        }

        protected override void OnLayout(bool changed)
        {
            // Layout is skipped until both children exist, since the bar's position depends on the
            // pivot's height.
            if (bar == null || pivot == null)
                return;

            MBRectangleF bounds = GetRelativeFrame();

            var pivotSize = pivot.Measure(bounds.Size);
            pivot.SetFrame(new MBRectangleF(0.0f, 0.0f, pivotSize.Width, pivotSize.Height), false);

            var barSize = bar.Measure(bounds.Size);
            bar.SetFrame(new MBRectangleF(0.0f, pivotSize.Height, barSize.Width, barSize.Height), false);
        }
    }
}
