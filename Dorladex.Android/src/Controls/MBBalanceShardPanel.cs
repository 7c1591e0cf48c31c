/*
 * Builds a table-cell panel that shows a word-wrapped description label above a row of up to three
 * text buttons (support, update, sync), followed by the short items the base panel lays out.
 * Visibility flags decide which buttons are placed. The sync button is also hidden while a sync is
 * in progress: it fades out or in when the panel is attached to a window, and switches at once
 * otherwise. MeasureViews and PositionViews walk the same vertical sequence of top padding, label,
 * a 2-unit gap, button row and bottom padding. The three command events pass subscriptions
 * straight through to the buttons' Clicked events.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Views;

using Java.Lang;

namespace Dorladex.Controls
{
    internal class MBBalanceShardPanel : MBDynamicTableViewPanel
    {
        private static readonly float PaddingPanelTop = MBMetrics.Scale(5);

        private static readonly float PaddingPanelBottom = MBMetrics.Scale(5);

        /// <summary>
        /// Replaces PaddingPanelBottom whenever at least one short item is visible.
        /// </summary>
        private static readonly float PaddingBottomItems = MBMetrics.Scale(25);

        /// <summary>
        /// Backing field for Details; the label's text is kept in step with it.
        /// </summary>
        private string description;

        private MBLabel label;

        private MBTextButton buttonSync;

        private MBTextButton buttonUpdate;

        private MBTextButton buttonSupport;

        private bool isUpdateVisible;

        private bool isSyncVisible;

        private bool isSupportVisible;

        /// <summary>
        /// While true, the sync button is hidden even if isSyncVisible is true.
        /// </summary>
        private bool isSyncing;

        /// <summary>
        /// Animation pair that fades the sync button in and out; it is created in InitializeTheme.
        /// </summary>
        private MBAnimationInOut animButton;
        
        public MBBalanceShardPanel(MBDynamicTableViewCell cell)
            : base(cell)
        {
            InitializeTheme();
        }

        /// <summary>
        /// This constructor does not call InitializeTheme, so the label, buttons and animation
        /// exist only when the panel is built through the cell constructor.
        /// </summary>
        public MBBalanceShardPanel(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Handlers are attached to the button itself, so they must be removed before the button is
        /// disposed in OnDisposed.
        /// </summary>
        public event EventHandler SupportCommandTapped
        {
            add { buttonSupport.Clicked += value; }
            remove { buttonSupport.Clicked -= value; }
        }

        public event EventHandler SyncCommandTapped
        {
            add { buttonSync.Clicked += value; }
            remove { buttonSync.Clicked -= value; }
        }

        public event EventHandler UpdateCommandTapped
        {
            add { buttonUpdate.Clicked += value; }
            remove { buttonUpdate.Clicked -= value; }
        }

        public string Details
        {
            get { return description; }
            set
            {
                // An unchanged value returns early, which skips the label update and the relayout.
                if (value == description)
                    return;

                description = value;
                label.Text = value;

                this.SetNeedsLayout();
            }
        }

        public bool IsUpdateCommandVisible
        {
            get { return isUpdateVisible; }
            set
            {
                if (isUpdateVisible == value)
                    return;

                isUpdateVisible = value;
                buttonUpdate.SetVisibility(isUpdateVisible);

                this.SetNeedsLayout();
            }
        }

        public bool IsSyncCommandVisible
        {
            get { return isSyncVisible; }
            set
            {
                if (isSyncVisible == value)
                    return;

                isSyncVisible = value;
                // Sync visibility combines both flags. Example: with IsSyncCommandVisible true
                // while IsSyncing is true, the button stays hidden.
                buttonSync.SetVisibility(!isSyncing && isSyncVisible);

                this.SetNeedsLayout();
            }
        }

        public bool IsSupportCommandVisible
        {
            get { return isSupportVisible; }
            set
            {
                if (isSupportVisible == value)
                    return;

                isSupportVisible = value;
                // Reads the property getter, which returns the field that was just assigned.
                buttonSupport.SetVisibility(IsSupportCommandVisible);

                this.SetNeedsLayout();
            }
        }

        public bool IsSyncing
        {
            get { return isSyncing; }
            set
            {
                if (isSyncing == value)
                    return;

                isSyncing = value;

                // When the sync command is hidden, only the flag is stored. A later
                // IsSyncCommandVisible = true applies it through !isSyncing.
                if (isSyncVisible)
                {
                    // Animation is used only while attached to a window; when detached, the state
                    // is applied immediately.
                    if (IsAttachedToWindow)
                    {
                        if (isSyncing)
                        {
                            // The callback given to AnimateOut hides the sync button as well as
                            // fading it.
                            animButton.AnimateOut(delegate
                            {
                                buttonSync.SetVisibility(false);
                            });
                        }
                        else
                        {
                            // Fading in depends on the lambdas built in InitializeTheme, which
                            // reset opacity to zero and make the button visible first.
                            animButton.AnimateIn();
                        }
                    }
                    else
                    {
                        // Restores full opacity before showing, so a button left faded by an
                        // earlier animation does not reappear invisible.
                        if (!isSyncing)
                            buttonSync.Opacity = 1.0f;
                        buttonSync.SetVisibility(!isSyncing);
                    }
                }
            }
        }

        protected override MBSizeF MeasureViews(MBSizeF size)
        {
            var availableSize = size;
            // Padding is removed from the width so that the label wraps within the padded content
            // area.
            availableSize.Width -= ContentPaddingWidth;

            var labelSize = label.Measure(availableSize);
            var syncSize = buttonSync.Measure(availableSize);

            // The base size covers the short items, and this panel's own rows are added on top of
            // it. Example with top and bottom padding of 5, a 40-high label and a 20-high sync
            // button: 5 + 40 + 2 + 20 + 5 adds 72 to the base height.
            var contentSize = base.MeasureViews(size);
            contentSize.Height += PaddingPanelTop;
            contentSize.Height += labelSize.Height;
            contentSize.Height += MBMetrics.Scale(2);
            contentSize.Height += syncSize.Height;
            // The same check is made in PositionViews, so the measured height and the placed
            // content use the same bottom padding.
            if (ShortItems.Any(i => i.GetVisibility()))
                contentSize.Height += PaddingBottomItems;
            else
                contentSize.Height += PaddingPanelBottom;
            return contentSize;
        }

        /// <summary>
        /// Places the visible buttons left to right in the order support, update, sync, with a
        /// 5-unit gap after each. Hidden buttons take no space. Example: if support is 80 wide and
        /// update is hidden, sync starts at the left padding plus 85.
        /// </summary>
        protected override void PositionViews(MBSizeF size, float x, float y)
        {
            float xIcon = x + ContentPaddingLeft;
            
            var availableSize = size;
            availableSize.Width -= ContentPaddingWidth;

            var labelSize = label.Measure(availableSize);
            var syncSize = buttonSync.Measure(availableSize);
            var updateSize = buttonUpdate.Measure(availableSize);
            var supportSize = buttonSupport.Measure(availableSize);

            y += PaddingPanelTop;
            label.SetFrame(new MBRectangleF(xIcon, y, labelSize.Width, labelSize.Height), false);
            y += labelSize.Height;
            y += MBMetrics.Scale(2);

            if(isSupportVisible)
            {
                buttonSupport.SetFrame(new MBRectangleF(xIcon, y, supportSize.Width, supportSize.Height), false);

                xIcon += supportSize.Width;
                xIcon += MBMetrics.Scale(5);
            }

            if(isUpdateVisible)
            {
                buttonUpdate.SetFrame(new MBRectangleF(xIcon, y, updateSize.Width, updateSize.Height), false);

                xIcon += updateSize.Width;
                xIcon += MBMetrics.Scale(5);
            }

            if (isSyncVisible)
                buttonSync.SetFrame(new MBRectangleF(xIcon, y, syncSize.Width, syncSize.Height), false);

            // The row height is the tallest of the three buttons, whether they are visible or not.
            y += System.Math.Max(syncSize.Height, System.Math.Max(supportSize.Height, updateSize.Height));

            if (ShortItems.Any(i => i.GetVisibility()))
                y += PaddingBottomItems;
            else
                y += PaddingPanelBottom;
            // The base panel then positions its short items starting at the y reached below the
            // button row.
            base.PositionViews(size, x, y);
        }

        /// <summary>
        /// Each field is set to null after disposal, so a repeated call skips what is already
        /// released. The base disposal runs last.
        /// </summary>
        protected override void OnDisposed()
        {
            if (label != null)
            {
                label.Dispose();
                label = null;
            }
            if (buttonSync != null)
            {
                buttonSync.RemoveFromSuperview();
                buttonSync.Dispose();
                buttonSync = null;
            }
            if (buttonUpdate != null)
            {
                buttonUpdate.RemoveFromSuperview();
                buttonUpdate.Dispose();
                buttonUpdate = null;
            }
            if (buttonSupport != null)
            {
                buttonSupport.RemoveFromSuperview();
                buttonSupport.Dispose();
                buttonSupport = null;
            }

            if (animButton != null)
            {
                animButton.Dispose();
                animButton = null;
            }
            base.OnDisposed();
        }

        private void InitializeTheme()
        {
            // The panel's own background is transparent, so the cell behind it shows through.
            this.SetBackground(Colors.Transparent);

            label = new MBLabel
            {
                Font = Fonts.FontSmall,
                TextColor = Colors.TableViewPanelText,
                TextFlow = MBTextFlow.WordWrap
            };

            // All three buttons take their text color from the cell's palette color, and their
            // pressed color is derived from it with Transparent(0.1f).
            var cellColor = Cell.PaletteColor;
            var pressColor = cellColor.Transparent(0.1f);

            buttonSupport = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Dorladex.Resources.Strings.CommandSendUsAMessage,
                TextColor = cellColor,
                TextPressColor = pressColor
            };
            buttonSync = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Dorladex.Resources.Strings.CommandSyncNow,
                TextColor = cellColor,
                TextPressColor = pressColor
            };
            buttonUpdate = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                Text = Dorladex.Resources.Strings.CommandUpdateNow,
                TextColor = cellColor,
                TextPressColor = pressColor
            };

            // These flags are set directly rather than through the properties, so no SetVisibility
            // call or layout request is made here.
            isSupportVisible = true;
            isSyncVisible = true;
            isUpdateVisible = true;

            var animDuration = TimeSpan.FromMilliseconds(150);
            // Both fades last 150 ms. The fade-in lambda first sets opacity to zero and makes the
            // button visible, so the fade always starts from fully transparent.
            animButton = new MBAnimationInOut(
                () =>
                {
                    buttonSync.Opacity = 0.0f;
                    buttonSync.SetVisibility(true);
                    return MBAnimation.FadeInView(buttonSync, animDuration);
                },
                () =>
                {
                    return MBAnimation.FadeOutView(buttonSync, animDuration);
                });

            // Adds the children in this order, after all of them exist, so the events and
            // properties above can use them.
            this.AddSubviews(label,
                              buttonSupport,
                              buttonSync,
                              buttonUpdate);
        }
    }
}
