/*
 * Stacks a notifications list and an optional welcome-message scroll view over a centered progress
 * spinner, and leaves the staggered in and out animations to an MBHomeScreenAnimationManager.
 * IsReady drives the flow. Turning it on asks the manager to animate in. Turning it off asks for
 * the out animation and, 350 ms later, shows the spinner if the panel is still not ready. A
 * manager assigned while the panel is already ready animates in at once, and layout is skipped
 * while there is no manager or while it is animating.
 */
using System;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents a view that allows for home screen notifications and the welcome message to be animated in or out in a staggered fashion.
    /// </summary>
    internal class MBHomeScreenNotificationsPanel : MBView
    {
        private bool isReady;
        private MBHomeScreenAnimationManager animations;
        private MBTableView list;
        private MBScrollView welcomeMessage;
        private MBProgressCircle progress;

        public MBHomeScreenNotificationsPanel()
        {
            InitializeTheme();
        }

        public MBHomeScreenNotificationsPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #region Properties

        public MBHomeScreenAnimationManager AnimationManager
        {
            get { return animations; }
            set
            {
                if (animations != value)
                {
                    animations = value;
                    
                    // This covers a manager that arrives after IsReady was already set, when the
                    // ready transition found no manager to call.
                    if (animations != null && isReady)
                    {
                        animations.AnimateNotificationsIn();
                    }
                }
            }
        }

        public bool IsReady
        {
            get { return isReady; }
            set
            {
                if (isReady != value)
                {
                    isReady = value;

                    if (isReady)
                    {
                        if (animations != null)
                        {
                            animations.AnimateNotificationsIn();
                        }
                    }
                    else
                    {
                        // The spinner appears only if ready has not been set again within 350 ms,
                        // so a shorter not-ready period never shows it. The delayed callback also
                        // checks for disposal.
                        PostDelayed(() =>
                            {
                                if (IsDisposed == false)
                                {                        
                                    if (isReady == false)
                                    {
                                        progress.Opacity = 1;
                                        progress.SetVisibility(true);
                                    }
                                }
                            }, 350);
                        // Like the true branch, the out animation only runs once a manager
                        // has been set.
                        if (animations != null)
                        {
                            animations.AnimateNotificationsOut();
                        }
                    }
                }
            }
        }

        public MBTableView List
        {
            get { return list; }
        }

        public MBScrollView WelcomeMessage
        {
            get { return welcomeMessage; }
        }

        public MBProgressCircle Progress
        {
            get { return progress; }
        }

        #endregion

        #region Public Methods

        public void AddList(MBTableView view)
        {
            list = view;
            // The list starts fully transparent until an animation raises its opacity.
            list.Opacity = 0;
            // Index 0 puts the list lowest in the child order, with the welcome message at 1 and
            // the spinner, which was added at construction, after them.
            InsertSubview(list, 0);
            this.SetNeedsLayout();
        }

        public void AddScrollView(MBScrollView scrollView)
        {
            welcomeMessage = scrollView;
            InsertSubview(welcomeMessage, 1);
            this.SetNeedsLayout();
        }
        
        public void PositionViews()
        {
            // Nothing is positioned until a list has been added, not even the spinner.
            if (list == null)
            {
                return;
            }

            var area = GetRelativeFrame();
            var bounds = area.Size;

            var progressSize = progress.Measure(bounds);
            progress.SetFrame(new MBRectangleF(area.Width.Center(progressSize.Width), area.Height.Center(progressSize.Height), progressSize.Width, progressSize.Height));
            
            // Horizontal translations are reset before frames are set, so offsets left by an
            // animation do not persist.
            list.TranslationX = 0;
            list.SetFrame(area);

            if (welcomeMessage != null)
            {
                welcomeMessage.SetTranslationX(0);
                welcomeMessage.SetFrame(area);
            }
        }

        #endregion

        #region Protected Methods

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            // This keeps layout from overwriting views while the manager moves them. Without a
            // manager, no layout happens at all.
            if (animations == null || animations.IsAnimating)
            {
                return;
            }

            PositionViews();
        }

        protected override void OnDisposed()
        {
            if (progress != null)
            {
                progress.RemoveFromSuperview();
                progress.Dispose();
                progress = null;
            }

            base.OnDisposed();
        }

        #endregion

        #region Private Methods

        private void InitializeTheme()
        {
            progress = new MBProgressCircle
                {
                    SquareSize = (55).Scale(),
                    Stroke = (6).Scale(),
                };
            // The spinner starts visible, so it shows until the panel first becomes ready and the
            // animations take over.
            progress.SetVisibility(true);
            AddSubview(progress);
        }

        #endregion
    }
}
