/*
 * Hosts the home screen's tab strip, a swipeable notice panel, four content panels and a progress
 * spinner, and lays them all out. The content panels sit side by side in a horizontal strip that
 * is offset by the selected tab's order, so a tab change becomes a slide. A shared animation
 * manager handles that slide, and it also animates readiness and notice visibility. Until every
 * content panel and the notice panel have been added, layout only centres the spinner below the
 * tabs. Layout is skipped while animations run, and the animation manager is created by the
 * default constructor and disposed with the view.
 */
using System;
using Java.Lang;
using Dorladex.Models;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controls.Specialized
{
    internal class MBHomeScreenContentPanel : MBView
    {
        #region Constructors

        public MBHomeScreenContentPanel()
        {
            InitializeTheme();
        }

        public MBHomeScreenContentPanel(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #endregion Constructors

        #region Properties

        public HomeScreenView SelectedTab
        {
            get
            {
                return selectedTab;
            }
            set
            {
                if (selectedTab != value)
                {
                    var old = selectedTab;
                    selectedTab = value;
                    // Before the panel is ready, a tab change only records the value, and the next
                    // layout places the panels directly at the new tab.
                    if (isReady)
                    {
                        animations.AnimateContentTo(old, value);
                    }
                }
            }
        }

        public bool IsReady
        {
            get
            {
                return isReady;
            }
            set
            {
                if (isReady != value)
                {
                    isReady = value;
                    // Only a real change animates. True brings the content in and false takes it
                    // out.
                    if (isReady)
                    {
                        animations.AnimateContentIn();
                    }
                    else
                    {
                        animations.AnimateContentOut();
                    }
                }
            }
        }

        public bool HasNotice
        {
            get
            {
                return hasNotice;
            }
            set
            {
                if (hasNotice != value)
                {
                    hasNotice = value;

                    // On the More tab the flag is only stored without animating, and PositionViews
                    // also ignores it there.
                    if (selectedTab != HomeScreenView.More)
                    {
                        if (hasNotice)
                        {
                            animations.AnimateNoticeIn();
                        }
                        else
                        {
                            animations.AnimateNoticeOut();
                        }
                    }
                }
            }
        }

        public MBView Content
        {
            get
            {
                // Bills and Payments share the bills panel, and any unlisted value falls back to
                // it as well.
                switch (selectedTab)
                {
                    case HomeScreenView.Balances:
                        return balancesPanel;
                    case HomeScreenView.Bills:
                    case HomeScreenView.Payments:
                        return billsPanel;
                    case HomeScreenView.Notifications:
                        return notificationsPanel;
                    case HomeScreenView.More:
                        return morePanel;
                    default:
                        return billsPanel;
                }
            }
        }

        public MBHomeScreenBillsPanel BillsPanel
        {
            get
            {
                return billsPanel;
            }
        }

        public MBHomeScreenBalancesPanel BalancesPanel
        {
            get
            {
                return balancesPanel;
            }
        }

        public MBHomeScreenNotificationsPanel NotificationsPanel
        {
            get
            {
                return notificationsPanel;
            }
        }

        public MBHomeScreenMorePanel MorePanel
        {
            get
            {
                return morePanel;
            }
        }

        public MBHomeScreenNoticePanel Notices
        {
            get
            {
                return notices;
            }
        }

        public MBHomeScreenContentTabs Tabs
        {
            get
            {
                return tabs;
            }
        }

        public MBProgressCircle Progress
        {
            get
            {
                return progress;
            }
        }

        #endregion Properties
        #region Add Methods

        public void AddNoticePanel(MBHomeScreenNoticePanel panel)
        {
            notices = panel;
            // The notice panel starts fully transparent, and its appearance is left to the
            // animations.
            notices.Opacity = 0;
            AddSubview(panel);
        }

        public void AddTabs(MBHomeScreenContentTabs tabs)
        {
            this.tabs = tabs;
            AddSubview(tabs);
            // Requests a layout so the tabs get a frame and the content area shrinks to make room
            // for them.
            this.SetNeedsLayout();
        }

        public void AddBillsPanel(MBHomeScreenBillsPanel panel)
        {
            // Each content panel starts hidden and shares this view's animation manager, so tab
            // slides can move it.
            AddSubviewInLayout(panel, 0, Width, Height);
            billsPanel = panel;
            billsPanel.SetVisibility(false);
            billsPanel.AnimationManager = animations;
        }

        public void AddBalancesPanel(MBHomeScreenBalancesPanel panel)
        {
            AddSubviewInLayout(panel, 0, Width, Height);
            balancesPanel = panel;
            balancesPanel.SetVisibility(false);
            balancesPanel.AnimationManager = animations;
        }

        public void AddNotificationsPanel(MBHomeScreenNotificationsPanel panel)
        {
            AddSubviewInLayout(panel, 0, Width, Height);
            notificationsPanel = panel;
            notificationsPanel.SetVisibility(false);
            notificationsPanel.AnimationManager = animations;
        }

        public void AddMorePanel(MBHomeScreenMorePanel panel)
        {
            AddSubviewInLayout(panel, 0, Width, Height);
            morePanel = panel;
            // Unlike the other three panels, the More panel is given no animation manager.
            morePanel.SetVisibility(false);
        }

        #endregion Add Methods

        public void PositionViews()
        {
            // Nothing is positioned until tabs exist, so the spinner keeps its last frame until
            // then.
            if (tabs == null)
            {
                return;
            }

            var r = GetRelativeFrame();
            var z = r.Size;

            var tabsSize = tabs.Measure(z);
            // Material design puts the tabs at the top, and otherwise they go at the bottom. For a
            // height of 800 and tabs 50 high, non-material tabs sit at y 750 with content from 0
            // to 750. Material tabs sit at y 0 with content from 50, 750 high.
            tabs.SetFrame(new MBRectangleF(0, Dorladex.DeviceInfo.IsMaterialDesign ? 0 : r.Height - tabsSize.Height, tabsSize.Width, tabsSize.Height));
            r.Height -= tabsSize.Height;

            if (Dorladex.DeviceInfo.IsMaterialDesign)
            {
                r.Y += tabsSize.Height;
            }

            // All five panels must be present before the content is laid out.
            if (billsPanel == null || balancesPanel == null || notificationsPanel == null || morePanel == null || notices == null)
            {
                // Only the spinner should be showing.
                var progressSize = progress.Measure(z);
                progress.SetFrame(new MBRectangleF(r.Width.Center(progressSize.Width), r.Y + r.Height.Center(progressSize.Height), progressSize.Width, progressSize.Height));
                return;
            }

            var hasNotice = false;
            // On the More tab the notice frame and its cached size are left untouched.
            if (selectedTab != HomeScreenView.More)
            {
                hasNotice = this.hasNotice;
                if (hasNotice)
                {
                    // The notice size is measured once and cached until the notice is hidden,
                    // which resets it to empty.
                    if (sizeNotice.IsEmpty)
                    {
                        sizeNotice = notices.Measure(z);
                    }

                    // The notice sits at the bottom of the content area, and the panels above it
                    // lose its height.
                    notices.SetFrame(new MBRectangleF(0, r.Bottom - sizeNotice.Height, sizeNotice.Width, sizeNotice.Height));
                    r.Height -= sizeNotice.Height;
                }
                else
                {
                    notices.SetFrame(MBRectangleF.Empty);
                    sizeNotice = MBSizeF.Empty;
                }
            }

            var size = progress.Measure(z);
            // The spinner stays centred in whatever content area is left after the tabs and
            // notice.
            progress.SetFrame(new MBRectangleF(r.Width.Center(size.Width), r.Y + r.Height.Center(size.Height), size.Width, size.Height));

            // Shifts the strip left so the selected tab's panel lands at x 0. With tab order 2 and
            // width 400: bills at -800, balances at -400, notifications at 0 and more at 400.
            r.X = selectedTab.GetTabOrder() * (-r.Width);

            // Resetting the translation makes the frame alone decide where each panel sits.
            billsPanel.TranslationX = 0;
            billsPanel.SetFrame(r);

            r.X += r.Width;
            balancesPanel.TranslationX = 0;
            balancesPanel.SetFrame(r);

            r.X += r.Width;
            notificationsPanel.TranslationX = 0;
            notificationsPanel.SetFrame(r);

            r.X += r.Width;
            morePanel.TranslationX = 0;
            morePanel.SetFrame(r);
        }

        public void MoveBillShard(MBDynamicTableViewMoveOperation operation)
        {
            animations.MoveBillShard(operation);
        }

        public void MoveBalanceShard(MBDynamicTableViewMoveOperation operation)
        {
            animations.MoveBalanceShard(operation);
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Accepts whatever size it is offered.
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            // While an animation runs, layout is skipped so panel frames are not reset partway
            // through it.
            if (animations.IsAnimating)
            {
                return;
            }

            PositionViews();
        }

        protected override void OnSizeChanged(MBSizeF oldSize, MBSizeF newSize)
        {
            // The animation manager is told the new size before base handling runs.
            animations.OnContentSizeChanged(newSize);
            base.OnSizeChanged(oldSize, newSize);
        }

        protected override void OnDisposed()
        {
            if (animations != null)
            {
                animations.Dispose();
            }

            base.OnDisposed();
        }

        private void InitializeTheme()
        {
            this.animations = new MBHomeScreenAnimationManager(this);
            this.progress = new MBProgressCircle
            {
                SquareSize = MBMetrics.Scale(55),
                Stroke = MBMetrics.Scale(6),
            };
            // The spinner is visible from the start, so it shows while panels are still missing.
            progress.SetVisibility(true);
            AddSubview(progress);
        }

        private MBHomeScreenAnimationManager animations;
        private bool isReady;
        private bool hasNotice;
        private HomeScreenView selectedTab;
        private MBHomeScreenContentTabs tabs;
        private MBHomeScreenNoticePanel notices;
        private MBHomeScreenBillsPanel billsPanel;
        private MBHomeScreenBalancesPanel balancesPanel;
        private MBHomeScreenNotificationsPanel notificationsPanel;
        private MBHomeScreenMorePanel morePanel;
        private MBSizeF sizeNotice;
        private MBProgressCircle progress;
    }
}
