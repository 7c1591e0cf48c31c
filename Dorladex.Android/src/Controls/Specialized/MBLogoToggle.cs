/*
 * Draws a tappable logo with an optional caption. The image sits at the top-left at its intrinsic
 * size, a selection overlay is drawn over it while selected, and a title with an optional details
 * line sits to its right, centred vertically. OnMeasure sizes the view from the padded image plus
 * the wider truncated text line, and OnDraw positions the text from the image width and
 * LogoSpacing. The Text, Details and TextFont setters also ask the parent views to re-lay out,
 * since they change the measured width. Clicks, enabled in InitializeTheme, are surfaced as the
 * Clicked event.
 */
using System;
namespace Dorladex.Controls.Specialized
{
    using static Dorladex.Controls.IntExtensions;

    internal sealed class MBLogoToggle : MBView
    {
        /// <summary>
        /// LogoWidth by LogoHeight is the size reported when there is neither an image nor text.
        /// </summary>
        private static readonly float LogoHeight = MBMetrics.Scale(46);
        private static readonly float LogoSpacing = MBMetrics.Scale(10);
        private static readonly float LogoWidth = MBMetrics.Scale(68);
        private static readonly float TextSpacing = MBMetrics.Scale(5);

        private MBImage image;
        /// <summary>
        /// Overlay drawn over the image while IsSelected is true.
        /// </summary>
        private MBImage imageSelected;
        private bool isSelected;
        private string details;
        private MBColor detailsColor;
        private MBFont detailsFont;
        private string text;
        private MBColor textColor;
        private MBFont textFont;

        public MBLogoToggle()
        {
            InitializeTheme();
        }

        #region Events

        public event EventHandler Clicked;

        #endregion

        #region Properties

        public MBImage Image
        {
            get => image;
            set
            {
                if (!MBImage.Equals(this.image, value))
                {
                    // The view owns its image: the one being replaced is disposed, so callers must
                    // not keep using it after assigning a new one.
                    this.image?.Dispose();
                    this.image = value;

                    SetNeedsDisplay();
                }
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    SetNeedsDisplay();
                }
            }
        }

        public string Details
        {
            get => this.details;
            set
            {
                if (details != value)
                {
                    this.details = value;
                    // Details changes the measured width, so the parents are asked to re-lay out
                    // as well as redraw.
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor DetailsColor
        {
            get => detailsColor;
            set
            {
                if (!MBColor.Equals(detailsColor, value))
                {
                    detailsColor = value;
                }
            }
        }

        public MBFont DetailsFont
        {
            get => detailsFont;
            set
            {
                if (detailsFont != value)
                {
                    detailsFont = value;
                }
            }
        }

        public string Text
        {
            get => this.text;
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor TextColor
        {
            get => textColor;
            set
            {
                if (!MBColor.Equals(textColor, value))
                {
                    textColor = value;

                    SetNeedsDisplay();
                }
            }
        }

        public MBFont TextFont
        {
            get => textFont;
            set
            {
                if (textFont != value)
                {
                    textFont = value;

                    this.SetNeedsLayoutOnSuperviews();
                    SetNeedsDisplay();
                }
            }
        }

        #endregion

        #region Overrides

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Nothing to show, so the fixed logo size is reported.
            if (image == null && string.IsNullOrEmpty(this.text))
                return new MBSizeF(LogoWidth, LogoHeight);

            var imageSize = image != null ? image.IntrinsicSize : MBSizeF.Empty;
            // The image size is padded by Scale(5) each way, matching the larger bounds used for
            // the selection overlay in OnDraw; without an image only this padding remains.
            imageSize.Height += MBMetrics.Scale(5);
            imageSize.Width += MBMetrics.Scale(5);

            if (!string.IsNullOrEmpty(this.text))
            {
                // Text gets whatever width remains after the padded image, LogoSpacing and
                // TextSpacing. Example: offered 300 with a padded image of 60 and spacings of 10
                // and 5 leaves 225 for the truncated text.
                var textWidth = size.Width;
                textWidth -= imageSize.Width;
                textWidth -= LogoSpacing;
                textWidth -= TextSpacing;

                MBTextSizeF detailsSize = MBTextSizeF.Empty;
                MBTextSizeF textSize = MeasureText(this.text, this.textFont, textWidth, MBTextFlow.Truncate);

                if (!string.IsNullOrEmpty(details))
                    detailsSize = MeasureText(details, this.detailsFont, textWidth, MBTextFlow.Truncate);

                // Width is the padded image, the spacing and the wider of the two text lines;
                // height is the padded image height.
                return new MBSizeF(imageSize.Width + LogoSpacing + Math.Max(detailsSize.Width, textSize.Width), imageSize.Height);
            }

            // Image only: the padded image size.
            return imageSize;
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var imageSize = MBSizeF.Empty;

            if (image != null)
            {
                imageSize = image.IntrinsicSize;
                image.SetBounds(new MBRectangleF(0, 0, imageSize.Width, imageSize.Height));
                image.Draw(canvas);

                // The overlay is drawn after the image so it sits on top, Scale(5) larger in each
                // dimension.
                if (this.isSelected)
                {
                    imageSelected.SetBounds(new MBRectangleF(0, 0, imageSize.Width + MBMetrics.Scale(5), imageSize.Height + MBMetrics.Scale(5)));
                    imageSelected.Draw(canvas);
                }
            }

            if (!string.IsNullOrEmpty(this.text))
            {
                // The text area starts LogoSpacing to the right of the unpadded image width and
                // spans the rest of the frame.
                var rect = GetRelativeFrame();
                rect.X += imageSize.Width;
                rect.X += LogoSpacing;
                rect.Width -= imageSize.Width;
                rect.Width -= LogoSpacing;

                MBTextSizeF detailsSize = MBTextSizeF.Empty;
                MBTextSizeF textSize = MeasureText(this.text, this.textFont, rect.Width, MBTextFlow.Truncate);

                if (!string.IsNullOrEmpty(details))
                    detailsSize = MeasureText(details, this.detailsFont, rect.Width, MBTextFlow.Truncate);

                // The height is reduced by Scale(5) before centring. The title and details are
                // centred as one block, with details placed directly below the title's measured
                // height.
                rect.Height -= MBMetrics.Scale(5);
                rect.Y += rect.Height.Center(detailsSize.Height + textSize.Height);
                DrawText(canvas, this.text, this.textFont, this.textColor, rect, MBTextFlow.Truncate);

                if (!string.IsNullOrEmpty(details))
                {
                    DrawText(canvas, details, detailsFont, detailsColor, new MBRectangleF(rect.X, rect.Y + textSize.Height, rect.Width, rect.Height), MBTextFlow.Truncate);
                }
            }

            base.OnDraw(canvas);
        }

        protected override void OnClicked(object sender, EventArgs e)
        {
            // Clicked is raised before the base click handling runs.
            this.Clicked?.Invoke(this, EventArgs.Empty);

            base.OnClicked(sender, e);
        }
        #endregion

        #region Theme

        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            AddInteractions(MBViewInteractions.Click);

            // Loaded once here and reused on every draw while selected.
            imageSelected = new MBImage("Images/logo_selected");

            detailsColor = Colors.BlackText;
            detailsFont = Fonts.FontSmall;
            textColor = Colors.BlackText;
            textFont = Fonts.FontNormal;
        }
        #endregion
    }
}
