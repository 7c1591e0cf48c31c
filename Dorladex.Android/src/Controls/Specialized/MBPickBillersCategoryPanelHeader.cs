/*
 * Lays out and paints an optional image followed by a title line and a details line, all at a
 * fixed height. PositionViews computes the image, title and details rectangles. It runs on layout
 * and whenever one of the three inputs changes, and OnDraw paints into the stored rectangles. Both
 * text lines are truncated to the width that remains after the padding and image.
 */
using System;
namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelHeader : MBView
    {
        static readonly float Padding = ((float)(MBMetrics.Scale(10)));
        /// <summary>
        /// OnMeasure always returns this height and accepts whatever width it is offered.
        /// </summary>
        static readonly float HeaderHeight = ((float)(MBMetrics.Scale(60)));
        private MBColor color;
        private MBImage image;
        private string title;
        private string details;
        /// <summary>
        /// These rectangles are written by PositionViews and read by OnDraw, so drawing uses the
        /// last computed layout.
        /// </summary>
        private MBRectangleF rectImage;
        private MBRectangleF rectDetails;
        private MBRectangleF rectTitle;
        public MBPickBillersCategoryPanelHeader() : base()
        {
            SetDrawingEnabled(true);
        }
        public MBPickBillersCategoryPanelHeader(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        public MBColor Color
        {
            get
            {
                return (color);
            }
            set
            {
                // Compared by reference, and only a redraw is requested. The color is used as the
                // image mask.
                if (((object)color != (object)value))
                {
                    color = value;
                    this.SetNeedsDisplay();
                }
            }
        }
        public MBImage Image
        {
            get
            {
                return (image);
            }
            set
            {
                // Any change recomputes the rectangles immediately, because the image width
                // changes where the text starts.
                if ((!MBImage.Equals(image, value)))
                {
                    image = value;
                    PositionViews();
                }
            }
        }
        public string Title
        {
            get
            {
                return (title);
            }
            set
            {
                if ((title != value))
                {
                    title = value;
                    PositionViews();
                }
            }
        }
        public string Details
        {
            get
            {
                return (details);
            }
            set
            {
                if ((details != value))
                {
                    details = value;
                    PositionViews();
                }
            }
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            // The image is drawn only when one is set, and the text is always drawn, even if it is
            // null.
            if ((image != null))
            {
                DrawImage(rect, canvas);
            }
            DrawTitleDetails(rect, canvas);
            base.OnDraw(canvas);
        }
        protected override void OnLayout(bool changed)
        {
            PositionViews();
            base.OnLayout(changed);
        }
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return (new MBSizeF(size.Width, HeaderHeight));
        }
        private void PositionViews()
        {
            MBRectangleF rect = this.GetRelativeFrame();
            // Offsets start at one padding from the left, and the usable width loses a padding on
            // each side.
            float paddingSmall = Padding;
            float offsetX = paddingSmall;
            float remainingWidth = ((rect.Width - (paddingSmall * 2.0f)));
            MBTextSizeF sizeTitle;
            MBTextSizeF sizeDetails;
            float textBlockHeight;
            if ((image != null))
            {
                MBSizeF sizeImage = (image).IntrinsicSize;
                // The image keeps its intrinsic size. Its vertical position comes from Center
                // applied to the header height and the image height.
                rectImage = new MBRectangleF(offsetX, (rect.Height).Center((sizeImage.Height)), sizeImage.Width, sizeImage.Height);
                offsetX += sizeImage.Width;
                // For example, with a padding of 10, a 30-wide image and a 390-wide header, the
                // text starts at 10 + 30 + 5 = 45 and has 370 - 30 - 5 = 335 of width.
                offsetX += (paddingSmall / 2.0f);
                remainingWidth -= sizeImage.Width;
                remainingWidth -= (paddingSmall / 2.0f);
            }
            else
            {
                rectImage = MBRectangleF.Empty;
            }
            sizeTitle = MeasureText(title, Fonts.FontMediumLarge, remainingWidth, MBTextFlow.Truncate);
            sizeDetails = MeasureText(details, Fonts.FontSmall, remainingWidth, MBTextFlow.Truncate);
            // The title and details are positioned as one block, using their combined height.
            textBlockHeight = ((sizeTitle.Height + sizeDetails.Height));
            rectTitle = new MBRectangleF(offsetX, (rect.Height).Center(textBlockHeight), sizeTitle.Width, sizeTitle.Height);
            // The details line starts one scaled unit above the title's bottom, so the two lines
            // slightly overlap.
            rectDetails = new MBRectangleF(offsetX, (rectTitle.Bottom - MBMetrics.Scale(1)), sizeDetails.Width, sizeDetails.Height);
        }
        private void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
            // The header's image instance is masked with the color and given rectImage as its
            // bounds before it is drawn.
            MBImage imageMasked = image;
            (imageMasked).AddMask(color);
            (imageMasked).SetBounds(rectImage);
            (imageMasked).Draw(canvas);
        }
        private void DrawTitleDetails(MBRectangleF rect, MBCanvas canvas)
        {
            // The title is drawn in black with the larger font and the details in gray with the
            // small font, using the same fonts that PositionViews measured.
            DrawText(canvas, title, Fonts.FontMediumLarge, Colors.BlackText, rectTitle, MBTextFlow.Truncate);
            DrawText(canvas, details, Fonts.FontSmall, Colors.GrayText, rectDetails, MBTextFlow.Truncate);
        }
    }
}
