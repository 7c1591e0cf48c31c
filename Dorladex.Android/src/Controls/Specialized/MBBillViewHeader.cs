/*
 * Draws the top of a bill card on a white background: the biller name in a large font above the
 * bill name in a smaller grey font on the left, and an optional logo at the right edge. OnMeasure
 * and OnLayout derive the same text width: the view width less the side padding, and, with a logo,
 * less the logo width and SpacingLogo. Because of that, the truncated text measured for the height
 * matches what is laid out and drawn. Setters invalidate layout and display only when the value
 * changes.
 */
using System;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace Dorladex.Controls.Specialized
{
    internal class MBBillViewHeader : MBView
    {
        private static readonly float HeaderPaddingTop = MBMetrics.Select(5, 8, 10, 15);
        private static readonly float HeaderPaddingBottom = Dorladex.DeviceInfo.IsTablet ? MBMetrics.Scale(15) : MBMetrics.Scale(10);
        private static readonly float PaddingWidth = Dorladex.DeviceInfo.IsTablet ? MBMetrics.Scale(20) : MBMetrics.Scale(15);
        private static readonly float SpacingLogo = MBMetrics.Scale(10);
        /// <summary>
        /// This spacing is negative, so the bill-name line is pulled up and overlaps the
        /// biller-name line by this amount.
        /// </summary>
        private static readonly float SpacingText = MBMetrics.Scale(-2);

        private string billDisplayName;
        private string billerDisplayName;
        /// <summary>
        /// The logo is disposed in OnDisposed, so an image assigned through BillerLogo is disposed
        /// with the view.
        /// </summary>
        private MBImage billerLogo;

        private MBRectangleF rectBillerLogo;
        private MBRectangleF rectBillerName;
        private MBRectangleF rectBillName;

        public MBBillViewHeader()
        {
            this.SetDrawingEnabled(true);
        }

        public MBBillViewHeader(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
            
        }

        public string BillDisplayName
        {
            get
            {
                return this.billDisplayName;
            }
            set
            {
                if (this.billDisplayName != value)
                {
    
                    this.billDisplayName = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public string BillerDisplayName
        {
            get
            {
                return this.billerDisplayName;
            }
            set
            {
                if (this.billerDisplayName != value)
                {
    
                    this.billerDisplayName = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public MBImage BillerLogo
        {
            get
            {
                return this.billerLogo;
            }
            set
            {
                // MBImage.Equals skips invalidation when the same logo is assigned again.
                if (!MBImage.Equals(this.billerLogo, value))
                {
    
                    this.billerLogo = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        protected override void OnDisposed()
        {
            if (this.billerLogo != null)
            {
                this.billerLogo.Dispose();
                this.billerLogo = null;
            }

            base.OnDisposed();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            float width = size.Width;
            width -= PaddingWidth*2;
    
            MBSizeF iconSize = MBSizeF.Empty;
            if (this.billerLogo != null)
            {
                iconSize = this.billerLogo.IntrinsicSize;
                width -= iconSize.Width;
                width -= SpacingLogo;
            }
            var billerSize = MeasureText(this.billerDisplayName, Fonts.FontMediumLargeNarrowBold, width, MBTextFlow.Truncate);
            var billSize = MeasureText(this.billDisplayName, Fonts.FontNormalNarrowBold, width, MBTextFlow.Truncate);
            // The height is the taller of the two-line text block and the logo, plus the top and
            // bottom padding. For example, lines of 22 and 16 with SpacingText -2 give 36. A logo
            // 40 high raises that to 40, and then both paddings are added. Without a logo,
            // iconSize stays empty and adds nothing.
            float height = Math.Max(billerSize.Height + billSize.Height + SpacingText, iconSize.Height);
            height += HeaderPaddingTop;
            height += HeaderPaddingBottom;
            return new MBSizeF(size.Width, height);
        }

        protected override void OnLayout(bool changed)
        {
            var rect = GetRelativeFrame();
            var rectContent = rect.Size;
            // The content height excludes both paddings, so the logo and the text block are
            // centred inside the padded band.
            rectContent.Height -= HeaderPaddingBottom;
            rectContent.Height -= HeaderPaddingTop;
            rectContent.Width -= PaddingWidth * 2;

            float left = PaddingWidth;
            float top = HeaderPaddingTop;
    
            if (this.billerLogo != null)
            {
                var size = this.billerLogo.IntrinsicSize;
                // The logo is pinned to the right edge and centred vertically. The text width then
                // loses the logo width and SpacingLogo, mirroring OnMeasure.
                this.rectBillerLogo = new MBRectangleF(left + rectContent.Width - size.Width, top + rectContent.Height.Center(size.Height), size.Width, size.Height);
                rectContent.Width -= size.Width;
                rectContent.Width -= SpacingLogo;
            }
            var billerSize = MeasureText(this.billerDisplayName, Fonts.FontMediumLargeNarrowBold, rectContent.Width, MBTextFlow.Truncate);
            var billSize = MeasureText(this.billDisplayName, Fonts.FontNormalNarrowBold, rectContent.Width, MBTextFlow.Truncate);
    
            var textHeight = billerSize.Height + billSize.Height + SpacingText;
            // The two lines are centred as one block. The bill name starts at the biller name's
            // bottom plus the negative SpacingText.
            this.rectBillerName = new MBRectangleF(left, top + rectContent.Height.Center(textHeight), billerSize.Width, billerSize.Height);
            this.rectBillName = new MBRectangleF(left, this.rectBillerName.Bottom + SpacingText, billSize.Width, billSize.Height);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = GetRelativeFrame();
            
            this.DrawBackground(rect, canvas);
            this.DrawLogo(rect, canvas);
            this.DrawText(rect, canvas);
            
            base.OnDraw(canvas);
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(Colors.White);
            canvas.FillRect(rect);
        }

        private void DrawLogo(MBRectangleF rect, MBCanvas canvas)
        {
            if (this.billerLogo != null)
            {
                this.billerLogo.SetBounds(this.rectBillerLogo);
                this.billerLogo.Draw(canvas);
            }
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            // Both strings are drawn truncated into the rectangles computed in OnLayout.
            this.DrawText(canvas, this.billerDisplayName, Fonts.FontMediumLargeNarrowBold, Colors.BlackText, rectBillerName, MBTextFlow.Truncate);
            this.DrawText(canvas, this.billDisplayName, Fonts.FontNormalNarrowBold, Colors.GrayText, rectBillName, MBTextFlow.Truncate);
        }
    }
}
