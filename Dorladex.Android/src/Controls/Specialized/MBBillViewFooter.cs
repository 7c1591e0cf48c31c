/*
 * Draws the bottom of a bill card: a dashed separator, a row with a label and an amount, then
 * either centred instruction text with an optional arrow or a stamp image, and a tiled tear edge
 * along the bottom. Setters store a value and, only when it changes, flag the view for layout and
 * display. OnMeasure computes the height, OnLayout stores rectangles in fields, and the draw
 * helpers read those rectangles, so a layout pass must run before drawing. When IsButtonTest is
 * set and IsFooterVisible is not, the view shrinks to a compact strip that shows only the
 * background and the tear.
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
    internal class MBBillViewFooter : MBView
    {
        /// <summary>
        /// OnMeasure and OnLayout add these vertical constants in the same order: top padding, dash
        /// line, dash spacing, total row, instruction spacing. Changing one moves the measured
        /// height and the laid-out positions together.
        /// </summary>
        private static readonly float HeightDash = MBMetrics.Scale(1);
        private static readonly float FooterPaddingTop = Dorladex.DeviceInfo.IsTablet ? MBMetrics.Scale(15) : MBMetrics.Scale(10);
        private static readonly float PaddingWidth = Dorladex.DeviceInfo.IsTablet ? MBMetrics.Scale(15) : MBMetrics.Scale(10);
        private static readonly float SpacingDash = MBMetrics.Select(6, 8, 12);
        private static readonly float SpacingInstructions = MBMetrics.Scale(5);
        private static readonly float SpacingTear = MBMetrics.Scale(4);
        private static readonly float SpacingInstructionArrow = MBMetrics.Scale(5);

        private string billInstructions;
        private bool isBillInstructionArrowVisible;
        private bool isImageStampVisible;
        private bool isButtonTest;
        private bool isFooterVisible;
        private string totalAmount;
        private MBColor totalAmountColor;
        private string totalAmountText;

        private MBImage imageArrow;
        private MBImage imageStamp;
        private MBImage imageTear;
        /// <summary>
        /// OnLayout fills these rectangles and the draw helpers read them. They keep their last
        /// values when OnLayout returns early. rectPaid.Height also shortens the background and
        /// lifts the tear.
        /// </summary>
        private MBRectangleF rectText;
        private MBRectangleF rectAmount;
        private MBRectangleF rectInstructions;
        private MBRectangleF rectInstructionArrow;
        private MBRectangleF rectPaid;

        public MBBillViewFooter()
        {
            this.InitializeTheme();            
        }

        public MBBillViewFooter(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
            this.InitializeTheme();
            
        }

        public bool IsImageStampVisible
        {
            get
            {
                return this.isImageStampVisible;
            }
            set
            {
                // Assigning the current value causes no redraw or relayout. A change of stamp
                // visibility alters the measured height, so both layout and display are
                // invalidated.
                if (this.isImageStampVisible != value)
                {
                    this.isImageStampVisible = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public MBImage ImageStamp
        {
            get
            {
                return this.imageStamp;
            }
            set
            {
                // MBImage.Equals skips invalidation when the same image is assigned again. The
                // image stored here is disposed in OnDisposed together with the view.
                if (!MBImage.Equals(this.imageStamp, value))
                {
    
                    this.imageStamp = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsButtonTest
        {
            get
            {
                return this.isButtonTest;
            }
            set
            {
                // IsButtonTest together with IsFooterVisible selects the compact mode (test on,
                // footer off). OnMeasure, OnLayout and OnDraw each check for it.
                if (this.isButtonTest != value)
                {
                    this.isButtonTest = value;
    
                    this.SetNeedsLayout();
                    this.SetNeedsDisplay();
                }
            }
        }

        public bool IsFooterVisible
        {
            get
            {
                return this.isFooterVisible;
            }
            set
            {
                if (this.isFooterVisible != value)
                {
                    this.isFooterVisible = value;
    
                    this.SetNeedsLayout();
                    this.SetNeedsDisplay();
                }
            }
        }

        public string BillInstructions
        {
            get
            {
                return this.billInstructions;
            }
            set
            {
                if (this.billInstructions != value)
                {
                    this.billInstructions = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public bool IsBillInstructionArrowVisible
        {
            get
            {
                return this.isBillInstructionArrowVisible;
            }
            set
            {
                if (this.isBillInstructionArrowVisible != value)
                {
                    this.isBillInstructionArrowVisible = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public string TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                if (this.totalAmount != value)
                {
                    this.totalAmount = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor TotalAmountColor
        {
            get
            {
                return this.totalAmountColor;
            }
            set
            {
                // Only display is invalidated, because the colour does not change any measured
                // size.
                if (this.totalAmountColor != value)
                {
                    this.totalAmountColor = value;
    
                    this.SetNeedsDisplay();
                }
            }
        }

        public string TotalAmountText
        {
            get
            {
                return this.totalAmountText;
            }
            set
            {
                if (this.totalAmountText != value)
                {
                    this.totalAmountText = value;
    
                    this.SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // The tear height is the base of every branch, so imageTear must be loaded before the
            // first measure; both constructors load it.
            float height = imageTear.IntrinsicHeight;

            // Full footer, used whenever compact mode is off. With a total and a visible stamp,
            // height = tear + FooterPaddingTop + HeightDash + SpacingDash + max(label, amount) +
            // SpacingInstructions + a quarter of the stamp height. Without a total, the stamp adds
            // three quarters of its height instead. Space for the dash is reserved even when there
            // is no total and DrawDash draws nothing.
            if (!this.isButtonTest || this.isFooterVisible)
            {
                height += FooterPaddingTop;
                height += HeightDash;
                height += SpacingDash;
                if (!String.IsNullOrEmpty(this.totalAmount))
                {
                    var titleText = MeasureText(this.totalAmountText, Fonts.FontMediumLargeBold);
                    var amountText = MeasureText(this.totalAmount, Fonts.FontMediumLargeBold);
                    height += Math.Max(titleText.Height, amountText.Height);
    
                    height += SpacingInstructions;
                }
    
                if (this.isImageStampVisible && this.imageStamp != null)
                {
                    var intrinsicSize = imageStamp.IntrinsicSize;
                    if (String.IsNullOrEmpty(this.totalAmount))
                    {
                        height += intrinsicSize.Height * 0.75f;
                    }
                    else
                    {
                        height += intrinsicSize.Height * 0.25f;
                    }
                }
                else if (!String.IsNullOrEmpty(this.billInstructions))
                {
                    var instructionText = MeasureText(this.billInstructions, Fonts.FontSmallBold);
                    height += instructionText.Height;
    
                    height += SpacingTear;
                }
            }
            else
            {
                //we still need to show tear
                height += FooterPaddingTop/3f;
            }
            // In compact mode the height is the tear height plus a third of FooterPaddingTop. For
            // example, a tear of 8 and a padding of 10 give about 11.3.
            return new MBSizeF(size.Width, height);
        }

        protected override void OnLayout(bool changed)
        {
            // Compact mode skips layout, so every rectangle keeps whatever the previous pass set.
            // No draw helper reads them in this mode, because OnDraw, DrawBackground and DrawTear
            // all test the same condition first.
            if (this.isButtonTest && !this.isFooterVisible)
            {
                return;
            }
            var rect = GetRelativeFrame();
            // rectContent is a size, not a rectangle. Its width is narrowed by the padding on both
            // sides while its height stays the full view height, which puts the stamp against the
            // bottom edge.
            var rectContent = rect.Size;
            rectContent.Width -= PaddingWidth*2;
    
            var left = PaddingWidth;
            var top = FooterPaddingTop + HeightDash + SpacingDash;
    
            if (!String.IsNullOrEmpty(this.totalAmount))
            {
                var titleText = MeasureText(this.totalAmountText, Fonts.FontMediumLargeBold);
                var amountText = MeasureText(this.totalAmount, Fonts.FontMediumLargeBold);
                var totalHeight = Math.Max(titleText.Height, amountText.Height);
    
                // The label starts at the left padding. The amount is right-aligned by subtracting
                // its width from the content's right edge. Both are placed vertically within the
                // taller of the two. For example, left 10, content width 300 and an amount 80 wide
                // give the amount an x of 10 + 300 - 80 = 230.
                this.rectText = new MBRectangleF(left, top + totalHeight.Center(titleText.Height), titleText.Width, titleText.Height);
                this.rectAmount = new MBRectangleF(left + rectContent.Width - amountText.Width, top + totalHeight.Center(amountText.Height), amountText.Width, amountText.Height);
    
                top += totalHeight;
                top += SpacingInstructions;
            }
            if (this.isImageStampVisible)
            {
                MBSizeF size = new MBSizeF(0, 0);
                if (this.imageStamp != null)
                {
                    size = imageStamp.IntrinsicSize;
                }
                // The stamp is centred across the content width and its bottom sits on the view's
                // bottom edge, whatever the running top is. With no stamp image the rectangle has
                // zero size.
                this.rectPaid = new MBRectangleF(left + rectContent.Width.Center(size.Width), rectContent.Height - size.Height,
                    size.Width, size.Height);
            }
            else if (!String.IsNullOrEmpty(this.billInstructions))
            {
                var instructionText = MeasureText(this.billInstructions, Fonts.FontSmallBold);
                float tempWidth = instructionText.Width;
                // With the arrow, arrow + spacing + text are centred as one group. The arrow goes
                // first, centred on the text line, and the text follows after the arrow width plus
                // SpacingInstructionArrow. For example, text 200, arrow 20 and spacing 5 form a
                // 225-wide group, and the text starts 25 after the arrow.
                if (this.isBillInstructionArrowVisible)
                {
                    var intrinsicSize = imageArrow.IntrinsicSize;
                    tempWidth += intrinsicSize.Width;
                    tempWidth += SpacingInstructionArrow;
    
                    left += rectContent.Width.Center(tempWidth);
    
                    this.rectInstructionArrow = new MBRectangleF(left, top + instructionText.Height.Center(intrinsicSize.Height), intrinsicSize.Width, intrinsicSize.Height);
    
                    left += intrinsicSize.Width;
                    left += SpacingInstructionArrow;
                }
                else
                {
                    left += rectContent.Width.Center(tempWidth);    
                }
                this.rectInstructions = new MBRectangleF(left, top, instructionText.Width, instructionText.Height);
            }
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var rect = GetRelativeFrame();
            
            // Drawing order matters. The background goes first, then the content, then the tear.
            // The stamp is drawn last so that it overlaps the tear edge.
            this.DrawBackground(rect, canvas);   
            if (!isButtonTest || isFooterVisible)
            {
                this.DrawDash(rect, canvas);
         
                this.DrawText(rect, canvas);
                if (!this.isImageStampVisible)
                {                
                    this.DrawInstructions(rect, canvas);
                }               
            }
            this.DrawTear(rect, canvas);
            // This is the same condition DrawBackground and DrawTear use when they make room for
            // the lower quarter of the stamp.
            if (this.isImageStampVisible && (!isButtonTest || isFooterVisible))
            {
                this.DrawPaidStamp(rect, canvas);
            }            
            base.OnDraw(canvas);
        }

        protected override void OnDisposed()
        {
            // The arrow and stamp are disposed and set to null, so a second call does nothing for
            // them.
            if (this.imageArrow != null)
            {
                this.imageArrow.Dispose();
                this.imageArrow = null;
            }

            if (this.imageStamp != null)
            {
                this.imageStamp.Dispose();
                this.imageStamp = null;
            }

            base.OnDisposed();
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            if (this.isImageStampVisible && (!isButtonTest || isFooterVisible))
            {
                // The white fill stops a quarter of the stamp height above the bottom. That strip
                // stays unfilled beneath the part of the stamp that hangs past the tear.
                rect.Height -= this.rectPaid.Height * 0.25f;
            }
            canvas.SetFillColor(Colors.White);
            canvas.FillRect(rect);
        }

        private void DrawDash(MBRectangleF rect, MBCanvas canvas)
        {
            if (!String.IsNullOrEmpty(this.totalAmount))
            {
                rect.X = PaddingWidth;
                rect.Y = FooterPaddingTop;
                rect.Height = HeightDash;
                rect.Width -= PaddingWidth*2;
                
                //draw dash line
                var dashPath = new MBPath();
                var dashWidth = MBMetrics.Scale(6);
                var dashLength = dashWidth/2f;
                // Dashes repeat every dashWidth and each covers half of it. For example, with
                // dashWidth 6 and width 100, offsets 0, 6, …, 96 give 17 dashes, each 3 wide, and
                // the last one ends at 99. If the width is an exact multiple of dashWidth, the
                // final dash starts on the right edge and extends dashLength past it.
                for (var offset = 0f; offset <= rect.Width; offset += dashWidth)
                {
                    // Each dash is its own closed subpath, so the single FillPath call below fills
                    // all of them.
                    dashPath.OpenPath(rect.X + offset, rect.Y);
                    dashPath.AddRect(new MBRectangleF(rect.X + offset, rect.Y, dashLength, rect.Height));
                    dashPath.ClosePath();
                }
    
                canvas.SetFillColor(Colors.BillDash);
                canvas.AddPath(dashPath);
                canvas.FillPath();
            }
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            if (!String.IsNullOrEmpty(this.totalAmount))
            {
                this.DrawText(canvas, this.totalAmountText, Fonts.FontMediumLargeBold, Colors.BlackText, this.rectText);
                this.DrawText(canvas, this.totalAmount, Fonts.FontMediumLargeBold, this.totalAmountColor, this.rectAmount);    
            }
        }

        private void DrawPaidStamp(MBRectangleF rect, MBCanvas canvas)
        {            
            if (this.imageStamp != null)
            {
                imageStamp.SetBounds(rectPaid);
                imageStamp.Draw(canvas);
            }
        }

        private void DrawInstructions(MBRectangleF rect, MBCanvas canvas)
        {
            if (!String.IsNullOrEmpty(this.billInstructions))
            {
                this.DrawText(canvas, this.billInstructions, Fonts.FontSmallBold, Colors.GrayText, this.rectInstructions);

                if (this.isBillInstructionArrowVisible)
                {
                    this.imageArrow.SetBounds(this.rectInstructionArrow);
                    this.imageArrow.Draw(canvas);
                }
            }
        }

        private void DrawTear(MBRectangleF rect, MBCanvas canvas)
        {
            var img = this.imageTear;
            // The tear sits flush with the bottom. When the stamp is shown it is raised by a
            // quarter of the stamp height, matching the extra height OnMeasure added and the cut
            // in DrawBackground.
            var y = rect.Height - img.IntrinsicHeight;
            if (this.isImageStampVisible && (!isButtonTest || isFooterVisible))
            {
                y -= this.rectPaid.Height*0.25f;
            }
            // The bounds span the full view width, and the Pattern image with its tile modes from
            // InitializeTheme fills that width.
            img.SetBounds(new MBRectangleF(0, y, rect.Width, img.IntrinsicHeight));
            img.Draw(canvas);
        }

        private void InitializeTheme()
        {
            // Both constructors call this method. The default amount colour and label apply until
            // the matching properties are set.
            this.SetDrawingEnabled(true);

            this.totalAmountColor = Colors.BlackText;
            this.totalAmountText = Dorladex.Resources.Strings.ViewBillTotal;

            this.imageArrow = new MBImage("Images/pull_down");
            this.imageTear = new MBImage("Images/tear_top", MBImageType.Pattern, MBImageTileMode.Repeat, MBImageTileMode.Clamp);
        }
    }
}
