/*
 * A swipeable notice card with an optional image, a title, Markdown details, a dismiss button, an
 * optional view button and a progress bar created only when needed. One private PositionViews
 * routine both measures and lays out. OnMeasure calls it without placing views to get the height,
 * and OnLayout calls it again to set frames. Content flows top to bottom in a column to the right
 * of the image, and the dismiss button is pinned top right with its width taken from that column.
 * PanelColor and PrimaryColor are only stored here; MBHomeScreenNoticePanel reads them for its
 * background and indicator colours.
 */
using System;
using Android.Views;
using Java.Util.Concurrent;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    internal class MBHomeScreenNotice : MBSwipePanelItem
    {
        #region Constructors

        public MBHomeScreenNotice()
        {
            InitializeTheme();
        }

        public MBHomeScreenNotice(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Subscriptions go straight to the button's Clicked event, so the buttons created in
        /// InitializeTheme must exist before anyone subscribes.
        /// </summary>
        public event EventHandler DismissButtonTapped
        {
            add
            {
                buttonDismiss.Clicked += value;
            }
            remove
            {
                buttonDismiss.Clicked -= value;
            }
        }

        public event EventHandler ViewButtonTapped
        {
            add
            {
                buttonView.Clicked += value;
            }
            remove
            {
                buttonView.Clicked -= value;
            }
        }

        public MBColor PanelColor
        {
            get
            {
                return panelColor;
            }
            set
            {
                panelColor = value;
            }
        }

        public MBColor PrimaryColor
        {
            get
            {
                return primaryColor;
            }
            set
            {
                primaryColor = value;
            }
        }

        public MBImage Image
        {
            get
            {
                return image.Image;
            }
            set
            {
                // Assigning an equal image does not realign or relayout the card.
                if (!object.Equals(value, image.Image))
                {
                    image.Image = value;
                    // With an image the text is left-aligned beside it, and without one it is
                    // centred.
                    UpdateTextAlignment();
                    this.SetNeedsLayout();
                }
            }
        }

        public string Title
        {
            get
            {
                return titleLabel.Text;
            }
            set
            {
                if (value != titleLabel.Text)
                {
                    titleLabel.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public string Details
        {
            get
            {
                return descriptionLabel.Text;
            }
            set
            {
                if (value != descriptionLabel.Text)
                {
                    descriptionLabel.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsViewCommandVisible
        {
            get
            {
                return buttonView.GetVisibility();
            }
            set
            {
                if (value != buttonView.GetVisibility())
                {
                    buttonView.SetVisibility(value);
                    // With the view button shown, details get two lines; without it they get
                    // three, using the freed space.
                    if (value)
                    {
                        descriptionLabel.MaxLines = 2;
                    }
                    else
                    {
                        descriptionLabel.MaxLines = 3;
                    }

                    this.SetNeedsLayout();
                }
            }
        }

        public string ViewCommandText
        {
            get
            {
                return buttonView.Text;
            }
            set
            {
                if (value != buttonView.Text)
                {
                    buttonView.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor ViewCommandTextColor
        {
            get
            {
                return buttonView.TextColor;
            }
            set
            {
                buttonView.TextColor = value;
            }
        }

        public MBColor ViewCommandTextPressColor
        {
            get
            {
                return buttonView.TextPressColor;
            }
            set
            {
                buttonView.TextPressColor = value;
            }
        }

        public MBColor TitleTextColor
        {
            get
            {
                return titleLabel.TextColor;
            }
            set
            {
                titleLabel.TextColor = value;
            }
        }

        public MBColor DetailsTextColor
        {
            get
            {
                return descriptionLabel.TextColor;
            }
            set
            {
                descriptionLabel.TextColor = value;
            }
        }

        public MBColor ImageColor
        {
            get
            {
                return image.ImageColor;
            }
            set
            {
                image.ImageColor = value;
            }
        }

        public MBColor DismissColor
        {
            get
            {
                return buttonDismiss.ImageColor;
            }
            set
            {
                buttonDismiss.ImageColor = value;
            }
        }

        public bool IsProgressVisible
        {
            get
            {
                return progress != null && progress.GetVisibility();
            }
            set
            {
                // Showing creates the progress bar on demand, but hiding never creates one.
                if (value)
                {
                    InitializeProgress();
                }

                // Only a real change of visibility toggles the bar and relayouts; hiding when no
                // bar exists does nothing.
                if (progress != null && progress.GetVisibility() != value)
                {
                    InitializeProgress();

                    progress.SetVisibility(value);
                    this.SetNeedsLayout();
                }
            }
        }

        public int Progress
        {
            get
            {
                // Reports 0 until a progress bar has been created.
                if (progress == null)
                {
                    return 0;
                }

                return progress.Percentage;
            }
            set
            {
                // Positive values create the bar. Zero or negative values only update a bar that
                // already exists.
                if (value > 0)
                {
                    InitializeProgress();
                }

                if (progress != null && progress.Percentage != value)
                {
                    progress.Percentage = value;
                }
            }
        }

        #endregion Constructors

        public void PositionViews()
        {
            var r = GetRelativeFrame();
            // The public call and OnLayout both place every subview within the current frame.
            PositionViews(r.Size, true);
        }

        protected override void OnLayout(bool changed)
        {
            var r = GetRelativeFrame();
            PositionViews(r.Size, true);
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            var s = PositionViews(size, false);

            // Height is kept at least MinimumNoticeHeight, even for a card with little text.
            s.Height = Math.Max(MinimumNoticeHeight, s.Height);

            return s;
        }

        private void UpdateTextAlignment()
        {
            var alignment = (image.Image != null) ? MBTextAlignment.Left : MBTextAlignment.Center;

            titleLabel.TextAlignment = alignment;
            descriptionLabel.TextAlignment = alignment;
        }

        /// <summary>
        /// When position is false, sizes are only computed and no frame changes. The result keeps
        /// the given width, and its height is the y reached after the last element placed.
        /// </summary>
        private MBSizeF PositionViews(MBSizeF size, bool position)
        {
            var cx = PaddingWidth;
            var cy = PaddingHeight;

            var available = size;
            // Only the left padding is taken off here; the right side is reserved by the dismiss
            // button width and its spacing below.
            available.Width -= PaddingWidth;

            bool imageIsEmpty = (image.Image == null);
            if (!imageIsEmpty)
            {
                var imageSize = image.Measure(available);

                if (position)
                {
                    image.SetFrame(new MBRectangleF(cx, cy, imageSize.Width, imageSize.Height));
                }

                // With a 40-wide image, padding 20 and spacing 8 in scaled units, the text column
                // starts at x 68 and is 48 narrower.
                cx += imageSize.Width;
                cx += SpacingImage;
                available.Width -= imageSize.Width;
                available.Width -= SpacingImage;
            }

            var dismissSize = buttonDismiss.Measure(available);

            if (position)
            {
                // Pinned top right, inset by SpacingDismissButton from the top and right edges,
                // whatever the column position is.
                buttonDismiss.SetFrame(new MBRectangleF(size.Width - dismissSize.Width - SpacingDismissButton, SpacingDismissButton, dismissSize.Width, dismissSize.Height));
            }

            available.Width -= dismissSize.Width;
            available.Width -= SpacingDismissButton;

            // An empty or null title takes up no vertical space.
            if (!string.IsNullOrEmpty(titleLabel.Text))
            {
                var titleSize = titleLabel.Measure(available);

                if (position)
                {
                    // The frame is raised 3 scaled units, and cy is lowered by the same amount
                    // below, so cy stays at this frame's bottom.
                    titleLabel.SetFrame(new MBRectangleF(cx, cy - MBMetrics.Scale(3), available.Width, titleSize.Height));
                }

                cy += titleSize.Height;

                // To make a pretty line
                cy -= MBMetrics.Scale(3);

                cy += SpacingTitleBottom;
            }

            // Details are always measured and placed, even when empty.
            var descriptionSize = descriptionLabel.Measure(available);

            if (position)
            {
                descriptionLabel.SetFrame(new MBRectangleF(cx, cy - MBMetrics.Scale(3), available.Width, descriptionSize.Height));
            }

            cy += descriptionSize.Height;

            // To make a pretty line
            cy -= MBMetrics.Scale(3);

            // Space for the progress bar is reserved whenever it exists, whether or not it is
            // visible.
            if (progress != null)
            {
                cy += SpacingProgressTop;

                var progressSize = progress.Measure(available);

                if (position)
                {
                    // Without an image the bar is centred in the column; with one it is
                    // left-aligned at the column's start.
                    progress.SetFrame(new MBRectangleF(cx + (imageIsEmpty ? available.Width.Center(progressSize.Width) : 0), cy, progressSize.Width, progressSize.Height));
                }

                cy += progressSize.Height;

                cy += SpacingProgressBottom;
            }

            // The view button adds height only when it is visible, and it is centred the same way
            // as the progress bar.
            if (buttonView.GetVisibility())
            {
                cy += SpacingViewButton;

                var actionSize = buttonView.Measure(available);

                if (position)
                {
                    buttonView.SetFrame(new MBRectangleF(cx + (imageIsEmpty ? available.Width.Center(actionSize.Width) : 0), cy, actionSize.Width, actionSize.Height));
                }

                cy += actionSize.Height;
            }

            return new MBSizeF(size.Width, cy);
        }

        private void InitializeProgress()
        {
            if (progress == null)
            {
                // Created at most once and added as a subview; later calls reuse it.
                progress = new MBDeterminateProgressBar();
                AddSubview(progress);
            }
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);

            image = new MBImageView();

            titleLabel = new MBLabel
            {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.BlackText,
                TextFlow = MBTextFlow.Truncate
            };

            // Details are formatted as Markdown, wrapped, and truncated on the last allowed line.
            descriptionLabel = new MBLabel
            {
                Font = Fonts.FontSmall,
                MaxLines = 2,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.BlackText,
                TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
                TextFormat = MBTextFormat.Markdown
            };

            // A borderless, transparent image button, so only the close icon shows and only its
            // colour changes on press.
            buttonDismiss = new MBButton
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                BorderPressColor = Colors.Transparent,
                ContentAlignment = MBTextAlignment.Left,
                TextFont = Fonts.FontSmallBold,
                Image = new MBImage("Images/command_close"),
                ImagePadding = new MBThickness(5.0f, 5.0f, 5.0f, 5.0f),
                ImagePressColor = Colors.ShardNoticeDismissPressColor,
                Style = MBButtonStyle.None,
            };

            buttonView = new MBTextButton
            {
                Font = Fonts.FontSmallBold,
                TextColor = Colors.TextButtonThemeText,
                TextPressColor = Colors.TextButtonThemePressText,
            };

            // The progress bar is not added here; InitializeProgress adds it when it is first
            // needed.
            AddSubviews(image, titleLabel, descriptionLabel, buttonDismiss, buttonView);
        }

        /// <summary>
        /// Sizes are scaled once, when the type is first used.
        /// </summary>
        private static readonly float PaddingWidth = MBMetrics.Scale(20);

        private static readonly float PaddingHeight = MBMetrics.Scale(20);

        private static readonly float SpacingDismissButton = MBMetrics.Scale(5);

        private static readonly float SpacingViewButton = MBMetrics.Scale(5);

        private static readonly float SpacingImage = MBMetrics.Scale(8);

        private static readonly float SpacingTitleBottom = MBMetrics.Scale(5);

        private static readonly float SpacingProgressTop = MBMetrics.Scale(10);

        private static readonly float SpacingProgressBottom = MBMetrics.Scale(4);

        private static readonly float MinimumNoticeHeight = MBMetrics.Scale(75);

        private MBButton buttonDismiss;
        private MBTextButton buttonView;
        private MBLabel titleLabel;
        private MBLabel descriptionLabel;
        private MBImageView image;
        private MBDeterminateProgressBar progress;

        private MBColor panelColor;
        private MBColor primaryColor;
    }
}
