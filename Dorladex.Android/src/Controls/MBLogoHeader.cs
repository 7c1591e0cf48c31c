/*
 * Draws a header made of an optional logo followed by a name label on one row, with a details
 * label below it. The row and the details are centred horizontally. Measuring and layout share
 * PositionViews: OnMeasure runs it only to compute a size, and OnLayout runs it again with the
 * current frame size and places the subviews, so both use the same arithmetic. Each property
 * setter changes only its own subview and asks the superviews to lay out again when the value
 * actually differs.
 */
using Android.Views;

namespace Dorladex.Controls
{
    internal class MBLogoHeader : MBView
    {
        private MBLabel labelName;

        private MBLabel labelDetails;

        private MBImageView logo;

        /// <summary>
        /// Only its scaled width and height are used: the width narrows the measuring constraints
        /// and the height is added to the measured height. No frame is offset by it.
        /// </summary>
        private MBThickness margin;

        public MBLogoHeader()
        {
            InitializeTheme();
        }

        public MBLogoHeader(System.IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public MBThickness Margin
        {
            get
            {
                return margin;
            }
            set
            {
                if (!object.Equals((object)margin, (object)value))
                {
                    margin = value;
                    SetNeedsDisplay();
                    // The margin changes the measured size, so ancestors must lay out again as
                    // well as redraw.
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }

        public string Name
        {
            get
            {
                return labelName.Text;
            }
            set
            {
                if (value != labelName.Text)
                {
                    labelName.Text = value;
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }

        public MBFont NameFont
        {
            get
            {
                return labelName.Font;
            }
            set
            {
                if ((object)labelName.Font != (object)value)
                {
                    labelName.Font = value;
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }

        public int NameMaxLines
        {
            get
            {
                return labelName.MaxLines;
            }
            set
            {
                if (labelName.MaxLines != value)
                {
                    labelName.MaxLines = value;
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }
        public MBImage Logo
        {
            get
            {
                return logo.Image;
            }
            set
            {
                if (!MBImage.Equals(logo.Image, value))
                {
                    logo.Image = value;
                    // A null image hides the logo view, so PositionViews then leaves its width,
                    // height and gap out of the row.
                    logo.SetVisibility(value != null);
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }

        public string Details
        {
            get
            {
                return labelDetails.Text;
            }
            set
            {
                if (value != labelDetails.Text)
                {
                    labelDetails.Text = value;
                    ViewExtensions.SetNeedsLayoutOnSuperviews(this);
                }
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return PositionViews(size, false);
        }

        protected override void OnLayout(bool changed)
        {
            MBRectangleF relativeFrame = GetRelativeFrame();
            PositionViews(relativeFrame.Size, true);
        }

        protected override void OnDisposed()
        {
            // Each subview is detached from this view, disposed and set to null; the null checks
            // skip any subview already released.
            if (labelName != null)
            {
                labelName.RemoveFromSuperview();
                labelName.Dispose();
                labelName = null;
            }

            if (labelDetails != null)
            {
                labelDetails.RemoveFromSuperview();
                labelDetails.Dispose();
                labelDetails = null;
            }

            if (logo != null)
            {
                logo.RemoveFromSuperview();
                logo.Dispose();
                logo = null;
            }

            base.OnDisposed();
        }

        private MBSizeF PositionViews(MBSizeF size, bool position)
        {
            // Example: if margin.ScaledWidth is 40, a 320-wide header measures its labels against
            // 280.
            var constraintWidth = size.Width - margin.ScaledWidth;
            var detailsWidth = 0f;
            var nameWidth = 0f;
            var nameHeight = 0f;
            var detailsHeight = 0f;
            var logoSize = MBSizeF.Empty;
            var logoGap = 0f;

            // A visible logo adds its intrinsic width plus a scaled gap of 10 to the row width,
            // and its height sets the starting row height.
            if (logo.GetVisibility())
            {
                var image = logo.Image;
                if (image != null)
                {
                    logoSize = image.IntrinsicSize;
                    nameWidth += logoSize.Width;
                    logoGap = MBMetrics.Scale(10);
                    nameWidth += logoGap;
                    nameHeight = logoSize.Height;
                }
            }

            // The name is measured against whatever width the logo leaves. Example: a constraint
            // of 280 with a 48-wide logo and a 10-wide gap leaves 222.
            var nSize = labelName.Measure(new MBSizeF(constraintWidth - nameWidth, size.Height));

            // The row is as tall as the taller of the logo and the name, and both are centred
            // vertically within it.
            nameHeight = System.Math.Max(nSize.Height, nameHeight);
            nameWidth += nSize.Width;

            // When the details text is null or empty, the details label is not measured and gets a
            // zero-size frame, adding no height.
            if (!string.IsNullOrEmpty(labelDetails.Text))
            {
                var dSize = labelDetails.Measure(new MBSizeF(constraintWidth, size.Height));
                detailsHeight = dSize.Height;
                detailsWidth = dSize.Width;
            }

            if (position)
            {
                // The row is centred across the full width passed in, not the margin-reduced
                // width, and the details start directly under the row at nameHeight.
                var nameX = IntExtensions.Center(size.Width, nameWidth);
                logo.SetFrame(new MBRectangleF(nameX, IntExtensions.Center(nameHeight, logoSize.Height), logoSize.Width, logoSize.Height));
                labelName.SetFrame(new MBRectangleF(nameX + logoSize.Width + logoGap, IntExtensions.Center(nameHeight, nSize.Height), nSize.Width, nSize.Height));
                labelDetails.SetFrame(new MBRectangleF(IntExtensions.Center(size.Width, detailsWidth), nameHeight, detailsWidth, detailsHeight));
            }

            // The width is the wider of the row and the details. The height stacks the row, the
            // details and the margin's scaled height; the margin width is not added back.
            return new MBSizeF(System.Math.Max(nameWidth, detailsWidth), nameHeight + detailsHeight + margin.ScaledHeight);
        }

        private void InitializeTheme()
        {
            margin = new MBThickness(0, 20, 20, 20);

            // MaxLines of 3 together with WordWrapAndTruncateLastLine caps the name at three lines
            // and truncates the third.
            labelName = new MBLabel
            {
                Font = Fonts.FontMediumLargeNarrowBold,
                MaxLines = 3,
                TextColor = Colors.BlackText,
                TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
            };

            labelDetails = new MBLabel
            {
                Font = Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText,
                TextFlow = MBTextFlow.WordWrapAndTruncateLastLine,
            };

            logo = new MBImageView();

            AddSubviews(labelName, labelDetails, logo);
        }
    }
}
