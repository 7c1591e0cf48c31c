/*
 * A native view that draws a checklist section header. It has a header band with a Close text
 * button and, below it, a white content area holding four full-width checklist buttons. The
 * buttons are built in InitializeTheme, laid out in UpdateContentLayout and disposed in
 * OnDisposed. When a completion flag changes, it restyles its button through UpdateButtonCompleted
 * and calls UpdateContent. Button clicks are re-raised as this view's own events, with the view as
 * sender, and the wrapper control turns them into commands.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents the checklist section header of table view.
    /// </summary>
    internal class MBBillShardTableViewChecklistSectionHeader : MBBillShardTableViewSectionHeader
    {
        /// <summary>
        /// GetContentFrame uses this as the height of the content area below the header band.
        /// Before scaling, the leading Spacing plus four rows of HeightButton take 138 of these 148
        /// units.
        /// </summary>
        public static readonly float ContentHeight = MBMetrics.Scale(148f);
        private static readonly float Spacing = MBMetrics.Scale(10f);
        /// <summary>
        /// This gap is zero, so adjacent rows touch.
        /// </summary>
        private static readonly float SpacingButton = MBMetrics.Scale(0f);
        private static readonly float HeightButton = MBMetrics.Scale(32f);

        /// <summary>
        /// All four flags start false, matching the unfinished look that CreateButton gives every
        /// button.
        /// </summary>
        private bool isPickBillersCompleted;
        private bool isAddPaydayCompleted;
        private bool isConfigureNotificationsCompleted;
        private bool isSyncBillerCompleted;

        private MBButton buttonPickBillers;
        private MBButton buttonAddPayday;
        private MBButton buttonConfigureNotifications;
        private MBButton buttonSyncBiller;
        private MBTextButton buttonClose;

        #region Constructors

        public MBBillShardTableViewChecklistSectionHeader()
        {
            InitializeTheme();
        }

        /// <summary>
        /// Used when wrapping an existing Java instance. It skips InitializeTheme, so the button
        /// fields stay null, which is why OnDisposed checks each one for null.
        /// </summary>
        public MBBillShardTableViewChecklistSectionHeader(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }


        #endregion // Constructors

        #region Events

        public event EventHandler AddPaydayClicked;
        public event EventHandler CloseClicked;
        public event EventHandler ConfigureNotificationsClicked;
        public event EventHandler PickBillersClicked;
        public event EventHandler SyncBillerClicked;

        #endregion // Events

        #region Properties

        public bool IsPickBillersCompleted
        {
            get { return isPickBillersCompleted; }
            set
            {
                if (isPickBillersCompleted != value)
                {
                    isPickBillersCompleted = value;
                    // The button is restyled before UpdateContent(true) runs.
                    UpdateButtonCompleted(buttonPickBillers, value);
                    UpdateContent(true);
                }
            }
        }

        public bool IsAddPaydayCompleted
        {
            get { return isAddPaydayCompleted; }
            set
            {
                if (isAddPaydayCompleted != value)
                {
                    isAddPaydayCompleted = value;
                    UpdateButtonCompleted(buttonAddPayday, value);
                    UpdateContent(true);
                }
            }
        }

        public bool IsConfigureNotificationsCompleted
        {
            get { return isConfigureNotificationsCompleted; }
            set
            {
                if (isConfigureNotificationsCompleted != value)
                {
                    isConfigureNotificationsCompleted = value;
                    UpdateButtonCompleted(buttonConfigureNotifications, value);
                    UpdateContent(true);
                }
            }
        }

        public bool IsSyncBillerCompleted
        {
            get { return isSyncBillerCompleted; }
            set
            {
                if (isSyncBillerCompleted != value)
                {
                    isSyncBillerCompleted = value;
                    UpdateButtonCompleted(buttonSyncBiller, value);
                    UpdateContent(true);
                }
            }
        }

        #endregion // Properties

        /// <summary>
        /// Content starts at HeaderHeight, directly below the header band, and is ContentHeight
        /// tall. For example, with a HeaderHeight of 44 and no scaling, the content spans 44 to
        /// 192.
        /// </summary>
        protected override MBRectangleF GetContentFrame()
        {
            var rect = GetRelativeFrame();
            rect.Y = HeaderHeight;
            rect.Height = ContentHeight;

            return rect;
       }

        protected override void UpdateContentLayout()
        {
            var rect = GetHeaderFrame();
            // Measured against the header size so the Close button fits the band. Its X puts its
            // right edge 10 scaled units left of the header's right edge.
            var size = buttonClose.Measure(rect.Size);
            buttonClose.SetFrame(new MBRectangleF(rect.Right - size.Width - MBMetrics.Scale(10), rect.Height.Center(size.Height),
                size.Width, size.Height), false);

            rect = GetContentFrame();
            var posY = rect.Y + Spacing;
            // The array order sets the top-to-bottom order: SyncBiller first, PickBillers last.
            // Worked example with Scale leaving values unchanged: the first row starts at
            // HeaderHeight plus 10, and each row starts 32 below the previous one. So rows start
            // at +10, +42, +74 and +106, and the last ends at +138.
            var list = new MBButton[] { buttonSyncBiller, buttonConfigureNotifications, buttonAddPayday, buttonPickBillers };
            foreach (var button in list)
            {
                button.SetFrame(new MBRectangleF(0, posY, rect.Width, HeightButton), false);
                posY += HeightButton; posY += SpacingButton;
            }

            // Base layout runs after the buttons have their frames.
            base.UpdateContentLayout();
        }

        protected override void OnDisposed()
        {
            // For each button, the handler is detached first, then the button is removed and
            // disposed and its field cleared. Clearing the field makes a repeated call skip it.
            if (buttonAddPayday != null)
            {
                buttonAddPayday.Clicked -= OnAddPaydayClicked;
                buttonAddPayday.RemoveFromSuperviewAndDispose();
                buttonAddPayday = null;
            }

            if (buttonConfigureNotifications != null)
            {
                buttonConfigureNotifications.Clicked -= OnConfigureNotificationsClicked;
                buttonConfigureNotifications.RemoveFromSuperviewAndDispose();
                buttonConfigureNotifications = null;
            }

            if (buttonPickBillers != null)
            {
                buttonPickBillers.Clicked -= OnPickBillersClicked;
                buttonPickBillers.RemoveFromSuperviewAndDispose();
                buttonPickBillers = null;
            }

            if (buttonSyncBiller != null)
            {
                buttonSyncBiller.Clicked -= OnSyncBillerClicked;
                buttonSyncBiller.RemoveFromSuperviewAndDispose();
                buttonSyncBiller = null;
            }

            if (buttonClose != null)
            {
                buttonClose.Clicked -= OnCloseClicked;
                buttonClose.RemoveFromSuperviewAndDispose();
                buttonClose = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Painting order is background, border, then text, so borders and the title land on top of
        /// the white content fill.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = GetRelativeFrame();
            DrawBackground(rect, canvas);
            DrawBorder(rect, canvas);
            DrawText(rect, canvas);
        }

        protected override void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            // Fills only the content frame; the header band gets no fill from this method.
            var rectContent = GetContentFrame();

            canvas.SetFillColor(Colors.White);
            canvas.FillRect(rectContent);
        }

        protected override void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            var rectHeader = GetHeaderFrame();

            canvas.SetFillColor(Colors.TableViewHeaderBorder);
            // Draws two BorderThickness-tall lines: the top line of the header band, and a line
            // ending at the band's bottom. The second uses the header frame's height as its Y
            // coordinate.
            canvas.FillRect(new MBRectangleF(0, 0, rect.Width, BorderThickness));
            canvas.FillRect(new MBRectangleF(0, rectHeader.Height - BorderThickness, rect.Width, BorderThickness));

            // Only the last header in the table gets a line at the bottom of the content area, at
            // rectContent.Bottom minus BorderThickness.
            if (IsLastInTable)
            {
                var rectContent = GetContentFrame();

                canvas.SetFillColor(Colors.TableViewHeaderBorder);
                canvas.FillRect(new MBRectangleF(0, rectContent.Bottom - BorderThickness, rect.Width, BorderThickness));
            }
        }

        protected override void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            // Calls the base DrawText overload that takes the canvas first, not this override, so
            // there is no recursion. Nothing is drawn for null or empty Text.
            if (!String.IsNullOrEmpty(Text))
                DrawText(canvas, Text, TextFont, TextColor, RectText, MBTextAlignment.Left, MBTextFlow.Truncate);
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.AppBackground);

            SetDrawingEnabled(true);

            buttonPickBillers = CreateButton("Select your billers");
            buttonPickBillers.Clicked += OnPickBillersClicked;

            buttonAddPayday = CreateButton("Add a payday");
            buttonAddPayday.Clicked += OnAddPaydayClicked;

            buttonConfigureNotifications = CreateButton("Configure notifications");
            buttonConfigureNotifications.Clicked += OnConfigureNotificationsClicked;

            buttonSyncBiller = CreateButton("Finish setting up a bill");
            buttonSyncBiller.Clicked += OnSyncBillerClicked;

            // Subviews are added in the same order as the layout array in UpdateContentLayout.
            AddSubview(buttonSyncBiller);
            AddSubview(buttonConfigureNotifications);
            AddSubview(buttonAddPayday);
            AddSubview(buttonPickBillers);

            // The Close button sits in the header band rather than the content area and is placed
            // separately in UpdateContentLayout.
            buttonClose = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                Text = "Close"
            };

            buttonClose.Clicked += OnCloseClicked;
            AddSubview(buttonClose);
        }

        private MBButton CreateButton(string text)
        {
            // Applies one shared style, in the unfinished state, to all four rows.
            // IsGrayedOutWhenDisabled is false, and UpdateButtonCompleted disables finished rows,
            // so this setting governs how every completed row appears.
            return new MBButton(MBButtonStyle.None)
            {
                AdornerImage = new MBImage("Images/checklist_next"),
                AdornerImageColor = MBColor.FromRgb(0xD2D2D2),
                AdornerImagePressColor = Colors.Theme,
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.ThemeExtraExtraLight,
                BorderThickness = MBThickness.Empty,
                ContentAlignment = MBTextAlignment.Left,
                Corners = MBCorners.None,
                Image = new MBImage("Images/checklist_unfinished"),
                ImageColor = MBColor.FromRgb(0xD2D2D2),
                ImagePadding = new MBThickness(0, 0, 0, 10),
                ImagePressColor = Colors.Theme,
                IsAdornerImageVisible = true,
                IsGrayedOutWhenDisabled = false,
                Padding = new MBThickness(0, 17, 0, 17),
                Text = text,
                TextColor = Colors.BlackText,
                TextFont = Fonts.FontNormal,
                TextPadding = new MBThickness(0, 0, 1, 0),
                TextPressColor = Colors.BlackText,
            };
        }

        /// <summary>
        /// Both branches set image, image color, adorner visibility and enabled state. Toggling a
        /// flag back to false therefore fully restores what CreateButton set: the unfinished image
        /// in the same gray with the adorner shown. A completed row is disabled and shows the
        /// finished image in the theme color.
        /// </summary>
        private void UpdateButtonCompleted(MBButton button, bool completed)
        {
            if (completed)
            {
                button.Image = new MBImage("Images/checklist_finished");
                button.ImageColor = Colors.Theme;

                button.IsAdornerImageVisible = false;
                button.IsEnabled = false;
            }
            else
            {
                button.Image = new MBImage("Images/checklist_unfinished");
                button.ImageColor = MBColor.FromRgb(0xD2D2D2);

                button.IsAdornerImageVisible = true;
                button.IsEnabled = true;
            }
        }

        #region Events

        /// <summary>
        /// Re-raised with this view as sender and EventArgs.Empty, so the originating button is not
        /// passed on. Nothing happens when no handler is subscribed.
        /// </summary>
        private void OnAddPaydayClicked(object sender, EventArgs e)
        {
            if (AddPaydayClicked != null)
                AddPaydayClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Follows the same pattern for the Close text button, whose click this view re-raises as
        /// CloseClicked.
        /// </summary>
        private void OnCloseClicked(object sender, EventArgs e)
        {
            if (CloseClicked != null)
                CloseClicked(this, EventArgs.Empty);
        }

        private void OnConfigureNotificationsClicked(object sender, EventArgs e)
        {
            if (ConfigureNotificationsClicked != null)
                ConfigureNotificationsClicked(this, EventArgs.Empty);
        }

        private void OnPickBillersClicked(object sender, EventArgs e)
        {
            if (PickBillersClicked != null)
                PickBillersClicked(this, EventArgs.Empty);
        }

        private void OnSyncBillerClicked(object sender, EventArgs e)
        {
            if (SyncBillerClicked != null)
                SyncBillerClicked(this, EventArgs.Empty);
        }

        #endregion // Events
    }
}
