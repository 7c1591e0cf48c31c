/*
 * Renders one support-chat message card in a list. The card has a coloured side bar, a timestamp,
 * the sender's name with an avatar for incoming messages, and a word-wrapped body. A footer shows
 * either an action button or rating buttons, and an optional "automated" label follows. Most
 * property setters store their value and rerun PositionViews, which computes rectangles from the
 * current frame and caches them. OnDraw paints from those cached rectangles, while the two child
 * controls draw themselves. OnMeasure calls the same method without positioning and gets back a
 * height from a separate formula. The visibility of each child control decides which footer takes
 * part in layout, measuring and background.
 */
using System;
using Android.Content;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    internal class MBSupportMessage : MBListViewEntry
    {
        /// <summary>
        /// Width of the coloured strip drawn down the container's left edge for its full height.
        /// </summary>
        private static readonly float BarWidth = MBMetrics.Scale(2);
        /// <summary>
        /// Base unit for most vertical gaps, used in multiples of 2, 2.5 and 3.
        /// </summary>
        private static readonly float MarginHeight = MBMetrics.Scale(5);
        /// <summary>
        /// Left inset of the container and of the avatar.
        /// </summary>
        private static readonly float MarginWidth = MBMetrics.Scale(18);
        /// <summary>
        /// Inner horizontal padding: subtracted twice from the content width and added back to get
        /// the container width.
        /// </summary>
        private static readonly float Padding = MBMetrics.Scale(10);
        /// <summary>
        /// Height reserved for the footer row and for its tinted background strip.
        /// </summary>
        private static readonly float ActionHeight = MBMetrics.Scale(30);
        private static readonly float ActionSpacing = MBMetrics.Scale(10);
        private static readonly float TimestampSpacing = MBMetrics.Scale(2);
        /// <summary>
        /// AutomatedSpacingTop and AutomatedSpacingBottom enter only the measured height, not the
        /// positioned rectangles.
        /// </summary>
        private static readonly float AutomatedSpacingTop = MBMetrics.Scale(3);
        private static readonly float AutomatedSpacingBottom = MBMetrics.Scale(6);

        private MBTextButton actionButton;
        private MBSupportRating ratingButtons;
        private string messageText;
        private string actionText;
        private string timestamp;
        private string senderName;
        private MBImage senderImage;
        private bool isIncoming;
        private bool isRead;
        private bool isAutomated;
        private bool isRating;
        /// <summary>
        /// Cached by PositionViews when positioning and read by the Draw methods; rectSenderImage
        /// is updated only for incoming messages.
        /// </summary>
        private MBRectangleF rectContainer;
        private MBRectangleF rectMessage;
        private MBRectangleF rectTimestamp;
        private MBRectangleF rectSenderName;
        private MBRectangleF rectSenderImage;
        private MBRectangleF rectAutomated;
        private MBRectangleF rectRating;

        public MBSupportMessage()
        {
            InitializeTheme();
        }

        public MBSupportMessage(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Raised from OnRatingChanged whenever the rating control reports a change, with this
        /// entry as the sender.
        /// </summary>
        public event EventHandler RatingChanged;

        /// <summary>
        /// Subscriptions go straight to the action button's Clicked event, so the button created by
        /// the parameterless constructor must exist.
        /// </summary>
        public event EventHandler ActionButtonTapped
        {
            add { this.actionButton.Clicked += value; }
            remove { this.actionButton.Clicked -= value; }
        }

        public MBImage ActionIcon
        {
            get { return this.actionButton.Image; }
            set
            {
                if (!MBImage.Equals(this.actionButton.Image, value))
                {
                    this.actionButton.Image = value;
                    PositionViews();
                }
            }
        }

        public string ActionText
        {
            get { return this.actionText; }
            set
            {
                if (this.actionText != value)
                {
                    this.actionText = value;
                    this.actionButton.Text = value;
                    // Null or empty text hides the button, which drops the action footer from
                    // layout, measurement and the background tint.
                    this.actionButton.SetVisibility(!String.IsNullOrEmpty(value));
                    PositionViews();
                }
            }
        }

        public string MessageText
        {
            get { return this.messageText; }
            set
            {
                if (this.messageText != value)
                {
                    this.messageText = value;
                    PositionViews();
                }
            }
        }

        public string SenderName
        {
            get { return this.senderName; }
            set
            {
                if (this.senderName != value)
                {
                    this.senderName = value;
                    PositionViews();
                }
            }
        }

        public MBImage SenderImage
        {
            get { return this.senderImage; }
            set
            {
                // Compared by reference, so assigning the same instance again does nothing; a
                // repaint is requested because DrawSenderName paints the image.
                if (!object.ReferenceEquals(this.senderImage, value))
                {
                    this.senderImage = value;
                    PositionViews();
                    SetNeedsDisplay();
                }
            }
        }

        public bool IsAutomated
        {
            get { return this.isAutomated; }
            set
            {
                if (this.isAutomated != value)
                {
                    this.isAutomated = value;
                    PositionViews();
                }
            }
        }

        public bool IsRating
        {
            get { return this.isRating; }
            set
            {
                // Only shows or hides the rating control and requests layout; the rating footer is
                // laid out only while the action button is hidden.
                if (this.isRating != value)
                {
                    this.isRating = value;
                    this.ratingButtons.SetVisibility(value);
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsIncoming
        {
            get { return this.isIncoming; }
            set
            {
                if (this.isIncoming != value)
                {
                    this.isIncoming = value;
                    PositionViews();
                }
            }
        }

        public bool IsRead
        {
            get { return this.isRead; }
            set
            {
                // The read state only changes the bar colour, so a repaint is enough and no layout
                // is needed.
                if (this.isRead != value)
                {
                    this.isRead = value;
                    SetNeedsDisplay();
                }
            }
        }

        public string Timestamp
        {
            get { return this.timestamp; }
            set
            {
                if (this.timestamp != value)
                {
                    this.timestamp = value;
                    PositionViews();
                }
            }
        }

        /// <summary>
        /// The value lives in the rating control itself; this class keeps no copy.
        /// </summary>
        public int Rating
        {
            get
            {
                return this.ratingButtons.Rating;
            }
            set
            {
                if (this.ratingButtons.Rating != value)
                {
                    this.ratingButtons.Rating = value;
                }
            }
        }

        protected override void OnDisposed()
        {
            if (this.actionButton != null)
            {
                this.actionButton.RemoveFromSuperviewAndDispose();
                this.actionButton = null;
            }
            if (this.ratingButtons != null)
            {
                // Unsubscribes before disposing so the rating control no longer holds a reference
                // back to this entry.
                this.ratingButtons.RatingChanged -= OnRatingChanged;
                this.ratingButtons.RemoveFromSuperviewAndDispose();
                this.ratingButtons = null;
            }

            base.OnDisposed();
        }

        protected override void OnLayout(bool changed)
        {
            // Recomputes all rectangles from the current frame.
            PositionViews();
        }

        /// <summary>
        /// Calculates the size of the max that the control would fit given a particular set of width constraints.
        /// This can be used by parent views to prefectly fit a view. For instance a table view cell that needs specific
        /// constraints on the width of the view, but simply need to know the height of the control.
        /// </summary>
        /// <param name="size">Size.</param>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Passing false measures the text and returns a height without touching the cached
            // rectangles or the children's frames.
            return PositionViews(size, false);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            // The background is painted first so the bar and the text land on top of it.
            MBRectangleF rect = GetRelativeFrame();

            DrawBackground(rect, canvas);
            DrawBar(rect, canvas);
            DrawMessage(rect, canvas);
            DrawTimestamp(rect, canvas);
            DrawSenderName(rect, canvas);
            DrawAutomated(rect, canvas);
        }

        private void PositionViews()
        {
            MBRectangleF frame = GetRelativeFrame();
            PositionViews(frame.Size, true);
        }

        /// <summary>
        /// Shared by layout and measuring: text sizes are always computed, rectangles are assigned
        /// only when position is true, and the returned height always comes from its own formula.
        /// </summary>
        private MBSizeF PositionViews(MBSizeF size, bool position)
        {
            // calculate the maximum widths
            float max = (size.Width * 0.9f);
            max -= Padding * 2f;
            // Content width is 90% of the view, minus both paddings, capped at Scale(400); at a
            // scale factor of 1, a width of 360 gives 324 - 20 = 304, while 1000 gives 880, capped
            // to 400.
            max = Math.Min(max, MBMetrics.Scale(400));

            MBSizeF actionSize = MBSizeF.Empty;
            if (this.actionButton.GetVisibility())
            {
                // The action button is measured only when visible; otherwise its size stays empty.
                actionSize = this.actionButton.Measure(size);
            }

            MBTextSizeF messageSize = MeasureText(this.messageText, Fonts.FontSmall, max, flow: MBTextFlow.WordWrap);
            MBTextSizeF timestampSize = MeasureText(this.timestamp, Fonts.FontExtraExtraSmall, max);
            // A null sender name is measured as the "you" string.
            MBTextSizeF senderNameSize = MeasureText(this.senderName ?? Strings.SupportYou, Fonts.FontExtraSmallBold, max);
            // The automated label is measured without a width limit.
            MBTextSizeF automatedSize = MeasureText(Strings.SupportAutomated, Fonts.FontExtraExtraSmallBold);

            if (position)
            {
                // the whole container
                float width = max + (Padding * 2f);
                // The container starts at MarginWidth and 2.5 margins down; its height is filled
                // in after the rows are placed.
                float x = MarginWidth;
                float y = MarginHeight * 2.5f;
                this.rectContainer = new MBRectangleF(x, y, width, 0);

                // timestamp
                x += Padding;
                // The timestamp row's y is 3 margins plus twice TimestampSpacing, set absolutely
                // rather than from the container's y.
                y = MarginHeight * 3f;
                y = y + (TimestampSpacing * 2);
                this.rectTimestamp = new MBRectangleF(x, y, max, timestampSize.Height + MBMetrics.Scale(3));

                // sender name
                this.rectSenderName = new MBRectangleF(x, y, max, timestampSize.Height + MBMetrics.Scale(3));
                if (this.isIncoming)
                {
                    // For incoming messages, a square avatar with the name row's height sits at
                    // the container's left padding.
                    this.rectSenderImage = new MBRectangleF(
                        MarginWidth + Padding,
                        this.rectSenderName.Y,
                        this.rectSenderName.Height,
                        this.rectSenderName.Height);
                    // The name moves right past the avatar plus Scale(6) and is centred vertically
                    // on the avatar, plus Scale(1).
                    this.rectSenderName.X = MarginWidth + Padding + this.rectSenderImage.Width + MBMetrics.Scale(6);
                    this.rectSenderName.Y = this.rectSenderImage.Y + this.rectSenderImage.Height.Center(this.rectSenderName.Height) + MBMetrics.Scale(1);
                }

                // message
                y += rectSenderName.Height;
                // The message starts below the name row plus two margins.
                y = y + (MarginHeight * 2f);
                this.rectMessage = new MBRectangleF(x, y, max, messageSize.Height);

                // action button
                y = y + this.rectMessage.Height;
                y = y + (MarginHeight * 2f);
                // The action button takes precedence: if both are visible, only the action button
                // gets a frame.
                if (this.actionButton.GetVisibility())
                {
                    y += MarginHeight;
                    this.actionButton.SetFrame(new MBRectangleF(x, y, max, actionSize.Height), false);
                    // The button's frame uses its measured height, but the row advances by the
                    // fixed ActionHeight.
                    y = y + ActionHeight;
                    y = y + MarginHeight;
                }
                else if (this.ratingButtons.GetVisibility())
                {
                    this.rectRating = new MBRectangleF(x, y, max, ActionHeight);
                    this.ratingButtons.SetFrame(this.rectRating, false);
                    y = y + ActionHeight;
                    y = y + (MarginHeight * 2f);
                }

                // automated
                if (this.isAutomated)
                {
                    this.rectAutomated = new MBRectangleF(x, y, automatedSize.Width, automatedSize.Height);
                    y = y + this.rectAutomated.Height;
                }

                // y here is an absolute offset from the view's top, so the container height is
                // that total plus three paddings.
                this.rectContainer.Height = y + (Padding * 3f);
            }

            // finalize the height
            float height = messageSize.Height + timestampSize.Height + (TimestampSpacing * 2) + (MarginHeight * 3f) + (Padding * 2f);
            // Either footer adds 2 margins plus ActionHeight: 91 becomes 131.
            if (this.actionButton.GetVisibility() || this.ratingButtons.GetVisibility())
            {
                height += MarginHeight * 2f;
                height += ActionHeight;
            }

            if (this.isAutomated)
            {
                // The automated label adds 3 + its height + 6.
                height += AutomatedSpacingTop;
                height += automatedSize.Height;
                height += AutomatedSpacingBottom;
            }

            // Width passes through unchanged; only the height is computed.
            return new MBSizeF(size.Width, height);
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();
            canvas.SetFillColor(Colors.SupportMessageBackground);
            canvas.FillRect(this.rectContainer);

            // The footer tint is an ActionHeight strip along the container's bottom edge.
            if (this.actionButton.GetVisibility() || this.ratingButtons.GetVisibility())
            {
                canvas.SetFillColor(Colors.SupportMessageActionBackground);
                canvas.FillRect(new MBRectangleF(this.rectContainer.X, this.rectContainer.Bottom - ActionHeight, this.rectContainer.Width, ActionHeight));
            }

            canvas.RestoreState();
        }

        private void DrawMessage(MBRectangleF rect, MBCanvas canvas)
        {
            DrawText(canvas, this.messageText, Fonts.FontSmall, Colors.BlackText, this.rectMessage, flow: MBTextFlow.WordWrap);
        }

        private void DrawTimestamp(MBRectangleF rect, MBCanvas canvas)
        {
            // Right-aligned and truncated so it stays on the single shared row.
            DrawText(canvas, this.timestamp, Fonts.FontExtraExtraSmall, Colors.GrayText, this.rectTimestamp, MBTextAlignment.Right, MBTextFlow.Truncate);
        }

        private void DrawSenderName(MBRectangleF rect, MBCanvas canvas)
        {
            string name = this.senderName;

            MBImage circle = this.senderImage;
            // Automated messages replace the avatar and name with a fixed logo image and a fixed
            // string, creating a new image on each draw.
            if (this.isAutomated)
            {
                circle = new MBImage("Images/logo_circle_small_square");
                name = Strings.PrismMoney;
            }

            // draw the sender image
            if (circle != null && this.isIncoming)
            {
                circle.SetBounds(this.rectSenderImage);

                circle.DrawWithCorners(
                    canvas,
                    this.rectSenderImage,
                    this.rectSenderImage.Width / 2f,
                    MBCorners.All, true);
            }

            // draw the sender name
            DrawText(canvas, name, Fonts.FontExtraSmallBold, Colors.BlackText, this.rectSenderName, MBTextAlignment.Left, MBTextFlow.None);
        }

        private void DrawBar(MBRectangleF rect, MBCanvas canvas)
        {
            MBRectangleF bar = new MBRectangleF(this.rectContainer.X, this.rectContainer.Y, BarWidth, this.rectContainer.Height);

            canvas.SaveState();
            // Bar colour depends on IsIncoming and IsRead.
            if (this.isIncoming && !this.isRead)
            {
                canvas.SetFillColor(Colors.SupportMessageUnread);
            }
            else
            {
                canvas.SetFillColor(Colors.SupportMessageRead);
            }
            canvas.FillRect(bar);
            canvas.RestoreState();
        }

        private void DrawAutomated(MBRectangleF rect, MBCanvas canvas)
        {
            // rectAutomated is assigned only while isAutomated is set, so it is drawn under the
            // same condition.
            if (this.isAutomated)
            {
                DrawText(canvas, Strings.SupportAutomated, Fonts.FontExtraExtraSmallBold, Colors.GrayText, this.rectAutomated);
            }
        }

        private void InitializeTheme()
        {
            SetDrawingEnabled(true);

            this.actionButton = new MBTextButton();
            this.actionButton.Font = Fonts.FontSmallBold;
            this.actionButton.ImageColor = Colors.Theme;
            this.actionButton.ImagePressColor = Colors.ThemeDark;
            this.actionButton.ImagePadding = new MBThickness(0, 0, 0, 5);
            // Hidden until ActionText is set to a non-empty value.
            this.actionButton.SetVisibility(false);

            this.ratingButtons = new MBSupportRating();
            this.ratingButtons.SetVisibility(false);
            this.ratingButtons.Rating = this.Rating;
            this.ratingButtons.RatingChanged += new EventHandler(OnRatingChanged);

            // Added as subviews; PositionViews sets their frames.
            AddSubview(actionButton);
            AddSubview(ratingButtons);
        }

        private void OnRatingChanged(object sender, EventArgs e)
        {
            // Re-raised with this entry as the sender and empty args, so listeners see the message
            // rather than the rating control.
            if (this.RatingChanged != null)
            {
                this.RatingChanged(this, EventArgs.Empty);
            }
        }
    }
}
