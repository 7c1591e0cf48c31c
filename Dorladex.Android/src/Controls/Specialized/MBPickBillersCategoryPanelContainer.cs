/*
 * Holds the category panels side by side, one per child, and shows the selected one across the
 * full frame. Children are placed at steps of the container width, shifted so that the selected
 * panel sits at x 0. Changing SelectedPanel slides and cross-fades the old and new panels, and
 * layout is suspended until that animation ends. Back presses are passed on to the selected panel.
 */
using System;
namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelContainer : MBView
    {
        private MBPickBillersCategoryPanel selectedPanel;
        /// <summary>
        /// Set while a slide runs so that OnLayout does not move the panels in the middle of the
        /// animation.
        /// </summary>
        private bool animating;
        public MBPickBillersCategoryPanelContainer() : base()
        {
        }
        public MBPickBillersCategoryPanelContainer(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        public MBPickBillersCategoryPanel SelectedPanel
        {
            get
            {
                return (selectedPanel);
            }
            set
            {
                if ((selectedPanel != value))
                {
                    MBPickBillersCategoryPanel panelOld = selectedPanel;
                    selectedPanel = value;
                    // The old panel is kept before the field changes, so the animation knows which
                    // panel to slide out.
                    AnimateToPanel(panelOld, value);
                }
            }
        }
        public void OnBackPressed()
        {
            if ((selectedPanel != null))
            {
                (selectedPanel).OnBackPressed();
            }
        }
        /// <summary>
        /// Takes all the space it is offered.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return (size);
        }
        protected override void OnLayout(bool changed)
        {
            if ((!animating))
            {
                PositionViews();
            }
        }
        private void PositionViews()
        {
            MBRectangleF rect = this.GetRelativeFrame();
            // A null selection, or a panel that is not a child, gives -1, which is treated as the
            // first child.
            int indexOfSelectedView = IndexOfChild(selectedPanel);
            if ((indexOfSelectedView == -1))
            {
                indexOfSelectedView = 0;
            }
            // For example, with a width of 400 and the selected child at index 2, the children are
            // placed at x -800, -400, 0, 400 and so on, so index 2 lands at 0.
            float translateX = -(((float)(indexOfSelectedView)) * rect.Width);
            int i = 0;
            for (
            int numViews = this.ChildCount;
            (i < numViews);
            i = (i + 1))
            {
                MBView view = this.GetChildAt(i);
                (view).TranslationX = 0.0f;
                (view).SetFrame(new MBRectangleF(translateX, 0.0f, rect.Width, rect.Height), false);
                translateX += rect.Width;
            }
        }
        private void AnimateToPanel(MBPickBillersCategoryPanel panelOld, MBPickBillersCategoryPanel panelNew)
        {
            if ((panelOld == panelNew))
            {
                return;
            }
            // With no previous or no new panel there is nothing to slide between; the views are
            // placed directly.
            if (((panelOld == null) || (panelNew == null)))
            {
                PositionViews();
                return;
            }
            this.animating = true;
            MBRectangleF frame = this.GetRelativeFrame();
            MBSizeF size = (frame).Size;
            int indexOld = IndexOfChild(panelOld);
            int indexNew = IndexOfChild(panelNew);
            // Moving to a later child slides both panels left by one width, and moving to an
            // earlier child slides them right.
            float translateX = (((indexOld < indexNew) ? (-(size.Width)) : size.Width));
            (panelNew).Opacity = 0.0f;
            TimeSpan timeAnimation = TimeSpan.FromMilliseconds(350.0f);
            MBAnimationSet setAnimation = new MBAnimationSet();
            (setAnimation).Add(MBAnimation.MoveViews(this, new Android.Views.View[] { panelOld, panelNew }, new MBPointF(translateX, 0.0f), timeAnimation));
            (setAnimation).Add(MBAnimation.FadeOutView(((Android.Views.View)(panelOld)), timeAnimation));
            (setAnimation).Add(MBAnimation.FadeInView(((Android.Views.View)(panelNew)), timeAnimation));
            (setAnimation).Execute(() =>
            {
                this.animating = false;
                PositionViews();
            }, null);
        }
    }
}
