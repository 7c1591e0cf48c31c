/*
 * Vertical list view that builds and measures a row for every source item at once and stacks them
 * top to bottom. It scrolls by shifting all rows with OffsetTopAndBottom, tracking the content
 * offset in panningY. A gesture detector reports touches back through the listener methods: drags
 * are clamped to the content, and flings run an MBScroller that ComputeScroll advances. Scrollbar
 * metrics come from the summed row heights. With IsStuckAtBottom set, fills and resizes keep the
 * view pinned to the end while the user is within 5 pixels of it.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Dorladex.Controls
{
    internal class MBListView : MBView, IMBGestureDetectorListener
    {
        private List<MBView> views;
        /// <summary>
        /// Parallel to views: index i holds the measured size of row i, and their height sum is the
        /// scroll range.
        /// </summary>
        private List<MBSizeF> sizes;
        private MBListViewSource source;
        private bool isFillFromTopCompleted;
        private bool isTouchOwner;
        private bool isFlinging;
        private bool isStuckAtBottom;
        private bool isPanningAtBottom;
        private MBGestureDetector detector;
        /// <summary>
        /// Content scroll offset in pixels, from 0 (top) up to range minus Height; rows are
        /// displaced by its negative.
        /// </summary>
        private float panningY;
        private MBScroller fling;

        public MBListView()
        {
            InitializeTheme();
        }

        public MBListView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public bool IsStuckAtBottom
        {
            get { return isStuckAtBottom; }
            set
            {
                if (isStuckAtBottom != value)
                {
                    isStuckAtBottom = value;
                    // Rebuilds the rows so the new setting takes effect, pinning to the bottom or
                    // resetting to the top.
                    FillFromTop();
                }
            }
        }

        public MBListViewSource Source
        {
            get { return source; }
            set
            {
                if (source != value)
                {
                    source = value;
                    OnSourceChanged();
                }
            }
        }

        public override void ComputeScroll()
        {
            if (isFlinging)
            {
                if (fling.ComputeScrollOffset())
                {
                    // The delta since the last frame moves the rows; for example, panningY 100 and
                    // CurrY 130 shift every row up by 30.
                    var delta = fling.CurrY - panningY;
                    panningY = fling.CurrY;
                    this.AwakenScrollBars();
                    AdjustViewsFromScroll(delta);
                    return;
                }

                isFlinging = false;
            }
        }

        public void OnSourceChanged()
        {
            // An empty source resets offset and fling and marks the view as at-bottom, since the
            // range is then negative.
            if (IsSourceNullOrEmpty())
            {
                RemoveAllItems();
                panningY = 0;
                isFlinging = false;
                AdjustPanningAtBottom();
                return;
            }

            FillFromTop();
            this.AwakenScrollBars();
        }

        bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
        {
            return false;
        }

        bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
        {
            // A new touch stops a running fling at its current offset.
            if (isFlinging)
            {
                isFlinging = false;
            }
            return true;
        }

        bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
        {
            var height = Height;
            var range = ComputeVerticalScrollRange();
            // Flings only when content is taller than the view, with bounds 0 to range minus
            // Height.
            if (range > height)
            {
                if (fling == null)
                {
                    fling = new MBScroller();
                }

                var maxScrollY = ComputeVerticalScrollRange() - Height;
                var minScrollY = (float)0;

                isFlinging = true;
                // velocityY is negated because panningY grows as content moves up.
                fling.Fling(panningY, -velocityY, minScrollY, maxScrollY);
                this.AwakenScrollBars();
            }

            return true;
        }

        bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
        {
            this.HideKeyboard();
            return true;
        }

        bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
        {
            if (!isTouchOwner)
            {
                // The first drag claims the gesture: the parent is asked not to intercept, and
                // OnInterceptTouchEvent returns true until OnTouchUp, taking later events from
                // child rows.
                isTouchOwner = true;
                Parent.RequestDisallowInterceptTouchEvent(true);
            }

            if (IsSourceNullOrEmpty())
            {
                return true;
            }

            var delta = (float)Math.Round(distanceY);

            //check top
            if (panningY + delta < 0)
            {
                // This sets delta to -panningY so the list stops exactly at the top; for example,
                // panningY 10 and delta -25 become -10.
                delta += Math.Abs(panningY + delta);
            }
            else
            {
                var range = ComputeVerticalScrollRange();
                range -= Height;
                if (range > 0)
                {
                    //check bottom
                    if (panningY + delta > range)
                    {
                        // This stops at the bottom. For example, content 1000, Height 600 and
                        // panningY 390 give a range of 400, so a delta of 20 becomes 10.
                        delta = range - panningY;
                    }
                }
                else
                {
                    //no scroll
                    delta = 0;
                }
            }

            panningY += delta;
            this.AwakenScrollBars();
            AdjustViewsFromScroll(delta);
            return true;
        }

        bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
        {
            isTouchOwner = false;

            return false;
        }

        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            // Returns false after disposal, when the detector is null.
            return detector != null && detector.OnTouchEvent(e);
        }

        protected override bool OnInterceptTouchEvent(MBTouchEvent e)
        {
            return isTouchOwner;
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Takes whatever size it is offered rather than sizing to its content.
            return size;
        }

        protected override void OnDisposed()
        {
            if (detector != null)
            {
                detector.Dispose();
                detector = null;
            }

            base.OnDisposed();
        }

        protected override void OnSizeChanged(MBSizeF oldSize, MBSizeF newSize)
        {
            if (newSize.Height > 0)
            {
                // FillFromTop returns early while Height is 0, so the first non-zero size performs
                // the initial fill. Later resizes do not re-measure rows.
                if (!isFillFromTopCompleted)
                {
                    FillFromTop();
                }
                else if (isStuckAtBottom && isPanningAtBottom)
                {
                    // Re-pins to the bottom when the height changes. For example, content 1000,
                    // height 600→500 and panningY 400 give a delta of 100. If the new range is
                    // negative (content 300, height 500), delta is -panningY and the offset
                    // returns to 0.
                    var range = ComputeVerticalScrollRange();
                    range -= (int)newSize.Height;
                    if (range != panningY)
                    {
                        var delta = range - panningY;
                        if (delta + panningY < 0)
                        {
                            delta = -panningY;
                            range = 0;
                        }
                        panningY = range;

                        AdjustViewsFromScroll(delta);
                    }
                }
            }

            base.OnSizeChanged(oldSize, newSize);
        }

        protected override int ComputeVerticalScrollExtent()
        {
            var range = ComputeVerticalScrollRange();
            return Math.Min(range, Height);
        }

        protected override int ComputeVerticalScrollOffset()
        {
            return (int)panningY;
        }

        protected override int ComputeVerticalScrollRange()
        {
            // Total content height, which is the sum of all measured row heights.
            return (int)sizes.Sum((s) => s.Height);
        }

        protected virtual void FillFromTop()
        {
            if (IsSourceNullOrEmpty())
            {
                return;
            }

            var height = Height;
            if (height <= 0)
            {
                return;
            }

            // Detaches existing rows first, so the source can reuse their entries for the new
            // fill.
            RemoveAllItems();

            isFillFromTopCompleted = true;

            var relativeFrame = GetRelativeFrame();
            var top = 0f;

            for (int i = 0, ii = source.Count; i < ii; i++)
            {
                var view = source.GetView(i);
                var size = view.Measure(relativeFrame.Size);

                AddSubviewInLayout(view, i, size.Width, size.Height);
                // Rows are placed at unscrolled positions, so panningY is reset below or the rows
                // are shifted to match.
                view.SetFrame(new MBRectangleF(0, top, size.Width, size.Height), false);

                sizes.Add(size);
                views.Add(view);

                top += size.Height;
            }

            if (isStuckAtBottom)
            {
                var range = ComputeVerticalScrollRange();
                range -= Height;
                if (range > 0)
                {
                    // Starts pinned to the end by shifting all rows up by the full range.
                    panningY = range;
                    AdjustViewsFromScroll(range);
                }
            }
            else
            {
                panningY = 0;
            }

            AdjustPanningAtBottom();
        }

        private void AdjustViewsFromScroll(float delta)
        {
            for (int i = 0, ii = views.Count; i < ii; i++)
            {
                // The offset is truncated to whole pixels, and its sign is inverted so rows move
                // up as panningY grows.
                views[i].OffsetTopAndBottom(-(int)delta);
            }

            AdjustPanningAtBottom();
        }

        private void AdjustPanningAtBottom()
        {
            var range = ComputeVerticalScrollRange();
            range -= Height;

            // Allows 5 pixels of slack. When the content fits, the range is negative and this is
            // always true.
            isPanningAtBottom = (panningY >= range - 5);
        }

        private bool IsSourceNullOrEmpty()
        {
            return source == null || source.Count == 0;
        }

        private void RemoveAllItems()
        {
            for (int i = 0, ii = views.Count; i < ii; i++)
            {
                // Detaches every row; both lists are cleared together to stay parallel.
                views[i].RemoveFromSuperview();
            }

            sizes.Clear();
            views.Clear();
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            InitializeScrollbars();

            sizes = new List<MBSizeF>();
            views = new List<MBView>();
            // The detector is given this view, which implements IMBGestureDetectorListener.
            detector = new MBGestureDetector(this);
        }
    }
}
