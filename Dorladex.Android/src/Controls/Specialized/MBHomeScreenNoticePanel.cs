/*
 * Hosts the swipeable stack of notices and keeps its background colour in step with the visible
 * notice's PanelColor. The colour is set directly on layout, blended by drag distance while
 * swiping, and cross-faded over 200 ms when a removal or move lands on a notice with a different
 * colour. The indicator dot takes the visible notice's PrimaryColor, or a default when no valid
 * notice is visible. Every child must be an MBHomeScreenNotice, since each is cast without a
 * check.
 */
using System;
using Android.Animation;

namespace Dorladex.Controls.Specialized
{
    internal class MBHomeScreenNoticePanel : MBSwipePanel
    {
        public MBHomeScreenNoticePanel()
        {
            InitializeTheme();
        }

        public MBHomeScreenNoticePanel(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void PositionViews()
        {
            base.PositionViews();

            // Index is checked against the child count. Outside that range, for example with no
            // notices, the background is left unchanged.
            var i = Index;
            if (i >= 0 && i < ChildCount)
            {
                var item = (MBHomeScreenNotice)GetChildAt(i);
                this.SetBackground(item.PanelColor);
            }
        }

        protected override MBAnimationSet GetRemovePanelAnimation(MBView view, int index)
        {
            var set = base.GetRemovePanelAnimation(view, index);

            // A removal fades toward the following notice, or toward the previous one when the
            // last is removed. A single notice gets no fade.
            if (index + 1 < ChildCount)
            {
                AddCrossFadeIfNeeded(set, (MBHomeScreenNotice)view, (MBHomeScreenNotice)GetChildAt(index + 1));
            }
            else if (index - 1 >= 0)
            {
                AddCrossFadeIfNeeded(set, (MBHomeScreenNotice)view, (MBHomeScreenNotice)GetChildAt(index - 1));
            }

            return set;
        }

        protected override MBAnimationSet GetMoveToAnimation(int index, float left)
        {
            var set = base.GetMoveToAnimation(index, left);

            // Index is still the current notice here and index is the target, so the fade runs
            // from the current colour to the target's.
            AddCrossFadeIfNeeded(set, (MBHomeScreenNotice)GetChildAt(Index), (MBHomeScreenNotice)GetChildAt(index));

            return set;
        }

        protected override void OnTouchMove(MBTouchEvent e)
        {
            base.OnTouchMove(e);
            var offset = Offset;

            // A positive offset drags toward the previous notice and a negative one toward the
            // next.
            var direction = offset > 0 ? -1 : 1;
            var i = Index;
            if (i + direction >= 0 && i + direction < ChildCount)
            {
                // Pick right panel.
                var viewCurrent = (MBHomeScreenNotice)GetChildAt(i);
                var viewNext = (MBHomeScreenNotice)GetChildAt(i + direction);

                // Mix colors based on scroll distance.
                var colorCurrent = viewCurrent.PanelColor;
                var colorNext = viewNext.PanelColor;

                if (!colorNext.Equals(colorCurrent))
                {
                    var frame = GetRelativeFrame();
                    // An offset of -150 on a 600-wide panel gives 0.25, a quarter of the way from
                    // the current colour to the next.
                    var amount = System.Math.Abs(offset) / frame.Width;

                    this.SetBackground(colorCurrent.Mix(colorNext, amount));
                }
            }
        }

        protected override void OnVisiblePanelChanged()
        {
            var index = Index;
            if (index >= 0 && index < ChildCount)
            {
                var item = (MBHomeScreenNotice)GetChildAt(index);
                IndicatorDotColor = item.PrimaryColor;
            }
            else
            {
                // Used when no notice is visible, for example after the last one is removed.
                IndicatorDotColor = Colors.ShardNoticeDotColor;
            }

            // The indicator colour is set before base handling runs.
            base.OnVisiblePanelChanged();
        }

        private void AddCrossFadeIfNeeded(MBAnimationSet set, MBHomeScreenNotice viewCurrent, MBHomeScreenNotice viewNext)
        {
            var colorCurrent = viewCurrent.PanelColor;
            var colorNext = viewNext.PanelColor;

            if (!colorNext.Equals(colorCurrent))
            {
                // Fades from whatever background is showing, which may be a part blend left by a
                // drag, not from the current notice's own colour.
                set.Add(MBAnimation.CrossFadeBackgroundColor(this, this.GetBackground(), colorNext, TimeSpan.FromMilliseconds(200)));
            }
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.ShardNoticeBackgroundNormal);

            // Fixed height reserved for the page indicator, in scaled units.
            IndicatorHeight = MBMetrics.Scale(20.0f);
        }
    }
}
