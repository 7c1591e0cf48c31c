/*
 * Draws one tappable row: an optional icon, a truncated title with details beneath it, an optional
 * word-wrapped notice under the row, and an arrow adorner at the right edge. OnMeasure and
 * OnLayout share one geometry: a row PickerHeight tall with the notice below it. The rectangles
 * computed in OnLayout are read later by the draw helpers, so layout must run before drawing.
 * Every colour comes from SelectColor, which chooses by Level and by whether a touch is pressing
 * the row. IsFirst, IsLast, CanPull, HasCallout and IsButtonTest decide which border lines are
 * drawn and, with Level, how the bottom gap is sized and filled.
 */
using System;
using Android.Graphics;
using Dorladex.Controls.Specialized;

namespace Dorladex.Controls.Specialized
{
    // Class
    internal class MBBillViewPicker : MBView
    {
        // Constants
        private static readonly float BorderHeight = MBMetrics.Scale(0.5f);
        /// <summary>
        /// Height of the tappable row. The image, the title and details block, and the adorner are
        /// placed within this band, and the notice starts below it.
        /// </summary>
        private static readonly float PickerHeight = MBMetrics.Select(45f, 50f, 53f);
        /// <summary>
        /// Inset kept on both sides, larger on tablets; it is subtracted twice from the width given
        /// to the notice and text.
        /// </summary>
        private static readonly float PaddingWidth = DeviceInfo.IsTablet ? MBMetrics.Scale(20) : MBMetrics.Scale(15);
        private static readonly float SpacingImage = MBMetrics.Scale(10);
        /// <summary>
        /// Gap above the notice; it is added to the measured height and used as the notice's top
        /// offset in layout.
        /// </summary>
        private static readonly float SpacingNoticeTop = MBMetrics.Select(1f, 2f, 3f);
        /// <summary>
        /// Gap below the notice. A last Warning or Error picker gets it twice, and the drawing code
        /// trims this amount off the bottom to leave that gap.
        /// </summary>
        private static readonly float SpacingNoticeBottom = MBMetrics.Scale(7);

        // Variables
        private MBImage imageAdorner;
        /// <summary>
        /// Owned by the picker once assigned: OnDisposed disposes whatever image was set last.
        /// </summary>
        private MBImage image;
        private string title;
        private string details;
        private string notice;
        private bool isEnabled;
        /// <summary>
        /// Computed in OnLayout and read by DrawText, DrawNotice and DrawImage; they keep their
        /// last values until the next layout.
        /// </summary>
        private MBRectangleF rectTitle;
        private MBRectangleF rectDetails;
        private MBRectangleF rectNotice;
        private MBRectangleF rectImage;
        private MBBillViewPickerLevel level;
        private bool isFirst;
        private bool isLast;
        /// <summary>
        /// Set only by OnTouchEvent, and it switches every colour to its pressed variant.
        /// </summary>
        private bool isPressed;
        private bool hasCallout;
        private bool canPull;
        private bool isButtonTest;
        private MBColor borderColor;

        public MBBillViewPicker() : base()
        {
            InitializeTheme();
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing native object. InitializeTheme
        /// runs here too, so the adorner, background and border colour are set.
        /// </summary>
        public MBBillViewPicker(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
            InitializeTheme();
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Changing this neither redraws nor relays out; it is read only when a click arrives in
        /// OnClicked.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Every colour goes through SelectColor by level, so a change only needs a redraw.
        /// </summary>
        public MBBillViewPickerLevel Level
        {
            get { return level; }
            set
            {
                if (level != value)
                {
                    level = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBImage Image
        {
            get { return image; }
            set
            {
                if (!MBImage.Equals(image, value))
                {
                    image = value;
                    SetNeedsDisplay();
                    // Image, Title, Details and Notice change the measured height or the text
                    // rectangles, so they also ask the superviews to lay out again, not just to
                    // redraw.
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public string Details
        {
            get { return details; }
            set
            {
                if (details != value)
                {
                    details = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public string Notice
        {
            get { return notice; }
            set
            {
                if (notice != value)
                {
                    notice = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public bool IsFirst
        {
            get { return isFirst; }
            set
            {
                if (isFirst != value)
                {
                    isFirst = value;
                    SetNeedsDisplay();
                }
            }
        }

        public bool IsLast
        {
            get { return isLast; }
            set
            {
                if (isLast != value)
                {
                    isLast = value;
                    SetNeedsDisplay();
                }
            }
        }

        public bool CanPull
        {
            get { return canPull; }
            set
            {
                if (canPull != value)
                {
                    canPull = value;
                    SetNeedsDisplay();
                }
            }
        }

        public bool HasCallout
        {
            get { return hasCallout; }
            set
            {
                if (hasCallout != value)
                {
                    hasCallout = value;
                    SetNeedsDisplay();
                }
            }
        }

        public bool IsButtonTest
        {
            get { return isButtonTest; }
            set
            {
                if (isButtonTest != value)
                {
                    isButtonTest = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor BorderColor
        {
            get { return borderColor; }
            set
            {
                if (!MBColor.Equals(borderColor, value))
                {
                    borderColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        // Methods
        protected override Boolean OnTouchEvent(MBTouchEvent e)
        {
            // Called on every touch event, so parent views are asked not to take over the gesture
            // while it is inside this row.
            RequestDisallowInterceptTouchEvent(true);

            // Pressed state is recomputed on each event, and the redraw applies the pressed
            // colours or removes them.
            isPressed = e.IsPressed(this);
            SetNeedsDisplay();

            return base.OnTouchEvent(e);
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Example: with PickerHeight 50, a notice measuring 28, SpacingNoticeTop 2 and
            // SpacingNoticeBottom 7, the height is 50 + 28 + 2 + 7 = 87, or 94 for a last Warning
            // or Error picker. Without a notice the height is just 50.
            float height = PickerHeight;

            if (!String.IsNullOrEmpty(notice))
            {
                // This is the same width OnLayout gives the notice, so the measured height matches
                // the laid-out text.
                float maxWidth = size.Width - PaddingWidth * 2;
                MBTextSizeF noticeSize = MeasureText(notice, Fonts.FontExtraExtraSmall, maxWidth, MBTextFlow.WordWrap);

                height += noticeSize.Height;
                height += SpacingNoticeTop;
                height += SpacingNoticeBottom;

                // This extra gap is added under the same condition DrawBorder uses to lift the
                // bottom line, so that line sits above the gap.
                if (isLast && (level == MBBillViewPickerLevel.Warning || level == MBBillViewPickerLevel.Error))
                {
                    height += SpacingNoticeBottom;
                }
            }

            return new MBSizeF(size.Width, height);
        }

        protected override void OnLayout(Boolean changed)
        {
            MBRectangleF rectFrame = GetRelativeFrame();
            MBSizeF frameSize = rectFrame.Size;
            // The frame width less both insets is the width available to all content.
            frameSize.Width -= PaddingWidth * 2;

            float top = PickerHeight;
            float left = PaddingWidth;

            // Notice
            if (!String.IsNullOrEmpty(notice))
            {
                // Measured again here, with the same font and wrap mode as OnMeasure, to get the
                // rectangle DrawNotice uses.
                MBTextSizeF noticeSize = MeasureText(notice, Fonts.FontExtraExtraSmall, frameSize.Width, MBTextFlow.WordWrap);
                rectNotice = new MBRectangleF(left, top + SpacingNoticeTop, noticeSize.Width, noticeSize.Height);
            }

            // Image
            if (image != null)
            {
                MBSizeF imageSize = image.IntrinsicSize;
                // The image is centred within the row band at the left inset; left then moves past
                // it plus SpacingImage for the texts.
                rectImage = new MBRectangleF(left, top.Center(imageSize.Height), imageSize.Width, imageSize.Height);
                left += imageSize.Width;
                left += SpacingImage;
            }

            // Texts
            float textWidth = frameSize.Width - (left - PaddingWidth);
            MBTextSizeF titleSize = MeasureText(title, Fonts.FontNormal, textWidth, MBTextFlow.Truncate);
            MBTextSizeF detailsSize = MeasureText(details, Fonts.FontExtraExtraSmall, textWidth, MBTextFlow.Truncate);
            // Title and details are stacked, and their combined height is centred in the row band;
            // details start at the title's bottom edge.
            rectTitle = new MBRectangleF(left, top.Center(titleSize.Height + detailsSize.Height), titleSize.Width, titleSize.Height);
            rectDetails = new MBRectangleF(left, rectTitle.Bottom, detailsSize.Width, detailsSize.Height);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rectFrame = GetRelativeFrame();

            // Background first, then border lines over it; image, texts and notice next, and the
            // adorner last, so it is drawn over the others.
            DrawBackground(rectFrame, canvas);
            DrawBorder(rectFrame, canvas);
            DrawImage(rectFrame, canvas);
            DrawText(rectFrame, canvas);
            DrawNotice(rectFrame, canvas);
            DrawAdorner(rectFrame, canvas);

            base.OnDraw(canvas);
        }

        protected override void OnDisposed()
        {
            // Both images are released here; the adorner was created in InitializeTheme, the other
            // was assigned through Image.
            if (image != null)
            {
                image.Dispose();
                image = null;
            }

            if (imageAdorner != null)
            {
                imageAdorner.Dispose();
                imageAdorner = null;
            }

            base.OnDisposed();
        }

        protected override void OnClicked(Object sender, EventArgs e)
        {
            // The delegate is copied first, so a handler removed between the check and the call
            // cannot leave it null. The sender passed on is always this picker, and a disabled
            // picker raises nothing.
            EventHandler clicked = Clicked;

            if (isEnabled && clicked != null)
            {
                clicked(this, EventArgs.Empty);
            }
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            // The whole frame is filled with BackgroundColor first. A narrower highlight drawn
            // later leaves this colour showing in the rest of the frame.
            canvas.SetFillColor(BackgroundColor);
            canvas.FillRect(rect);

            if (level == MBBillViewPickerLevel.None || level == MBBillViewPickerLevel.Success)
            {
                if (isPressed)
                {
                    // For None and Success, only the row band is highlighted while pressed; the
                    // notice area keeps the base colour.
                    rect.Height = PickerHeight;
                    canvas.SetFillColor(SelectBackgroundColor());
                    canvas.FillRect(rect);
                }
            }
            else
            {
                // Warning and other levels are tinted over the whole frame, except that a last
                // picker (when not a button test) leaves a bottom strip of SpacingNoticeBottom in
                // the base colour.
                if (isLast && !isButtonTest)
                {
                    rect.Height -= SpacingNoticeBottom;
                }

                canvas.SetFillColor(SelectBackgroundColor());
                canvas.FillRect(rect);
            }
        }

        private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            // A top line is drawn for every picker but the first, or for any picker while
            // IsButtonTest is set; in that case a first picker gets a line twice as thick.
            if (!isFirst | isButtonTest)
            {
                float height = BorderHeight;

                if (isFirst)
                {
                    height *= 2;
                }

                canvas.SetFillColor(SelectBorderColor(true));
                canvas.FillRect(new MBRectangleF(0, 0, rect.Width, height));
            }

            Boolean isHighPriority = level == MBBillViewPickerLevel.Warning || level == MBBillViewPickerLevel.Error;

            // The bottom line is skipped for a last picker that can pull or is a button test, and
            // for one with a callout, unless Level is Warning or Error. For example, a last,
            // pullable None picker has no bottom line.
            if ((!isLast || ((!canPull & !isButtonTest) | isHighPriority)) & (!hasCallout | isHighPriority))
            {
                if (isHighPriority && isLast && !String.IsNullOrEmpty(notice))
                {
                    // Lifts the line above the extra gap OnMeasure added under the same condition.
                    rect.Height -= SpacingNoticeBottom;
                }

                float height = BorderHeight;

                // A last picker that cannot pull gets a double-thickness bottom line, unless it is
                // a button test at a low level.
                if (isLast && !canPull && (!isButtonTest | isHighPriority))
                {
                    height *= 2;
                }

                canvas.SetFillColor(SelectBorderColor(false));
                canvas.FillRect(new MBRectangleF(0, rect.Height - height, rect.Width, height));
            }
        }

        private void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
            if (image != null)
            {
                // The mask colour is applied at every draw, so pressing and level changes recolour
                // the icon.
                image.AddMask(SelectImageColor());
                image.SetBounds(rectImage);
                image.Draw(canvas);
            }
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            DrawText(canvas, title, Fonts.FontNormal, SelectTitleColor(), rectTitle, MBTextFlow.Truncate);
            DrawText(canvas, details, Fonts.FontExtraExtraSmall, SelectDetailsColor(), rectDetails, MBTextFlow.Truncate);
        }

        private void DrawNotice(MBRectangleF rect, MBCanvas canvas)
        {
            DrawText(canvas, notice, Fonts.FontExtraExtraSmall, SelectNoticeColor(), rectNotice, MBTextFlow.WordWrap);
        }

        private void DrawAdorner(MBRectangleF rect, MBCanvas canvas)
        {
            // The adorner is placed flush with the right edge, with no PaddingWidth, and centred
            // in the row band. It relies on InitializeTheme having created it.
            MBSizeF size = imageAdorner.IntrinsicSize;
            imageAdorner.AddMask(SelectImageColor());
            imageAdorner.SetBounds(new MBRectangleF(rect.Width - size.Width, PickerHeight.Center(size.Height), size.Width, size.Height));
            imageAdorner.Draw(canvas);
        }

        private MBColor SelectBackgroundColor()
        {
            // Example: a pressed None or Success picker fills with Colors.Theme; unpressed, those
            // levels fill with white.
            return SelectColor(Colors.White, Colors.White, Colors.BillPickerWarningBackground, Colors.BillPickerErrorBackground, Colors.Theme, Colors.Theme, Colors.BillPickerWarningBackgroundDark, Colors.BillPickerErrorBackgroundDark);
        }

        private MBColor SelectBorderColor(Boolean top)
        {
            // When pressed, the top line of a None or Success picker uses the theme colour, while
            // the bottom line keeps BorderColor; Warning and Error borders do not change when
            // pressed.
            MBColor borderColorTop = Colors.Theme;

            if (!top && (level == MBBillViewPickerLevel.None || level == MBBillViewPickerLevel.Success))
            {
                borderColorTop = BorderColor;
            }

            return SelectColor(BorderColor, BorderColor, Colors.BillPickerWarningBorder, Colors.BillPickerErrorBorder, borderColorTop, borderColorTop, Colors.BillPickerWarningBorder, Colors.BillPickerErrorBorder);
        }

        private MBColor SelectImageColor()
        {
            return SelectColor(Colors.BillPickerImage, Colors.BillPickerImage, Colors.WarningText, Colors.ErrorText, Colors.White, Colors.White, Colors.White, Colors.White);
        }

        private MBColor SelectTitleColor()
        {
            return SelectColor(Colors.BlackText, Colors.BlackText, Colors.WarningText, Colors.ErrorText, Colors.WhiteText, Colors.WhiteText, Colors.WhiteText, Colors.WhiteText);
        }

        private MBColor SelectDetailsColor()
        {
            return SelectColor(Colors.GrayText, Colors.GrayText, Colors.WarningText, Colors.ErrorText, Colors.WhiteText, Colors.WhiteText, Colors.WhiteText, Colors.WhiteText);
        }

        private MBColor SelectNoticeColor()
        {
            // ErrorTextOnly is handled first, because SelectColor has no case for it and would
            // fall back to levelNone.
            if (level == MBBillViewPickerLevel.ErrorTextOnly)
            {
                return Colors.ErrorText;
            }
            return SelectColor(Colors.BlackText, Colors.BillNoticeSuccess, Colors.WarningText, Colors.ErrorText, Colors.BlackText, Colors.BillNoticeSuccess, Colors.WhiteText, Colors.WhiteText);
        }

        private MBColor SelectColor(MBColor levelNone, MBColor levelSuccess, MBColor levelWarning, MBColor levelError, MBColor pressLevelNone, MBColor pressLevelSuccess, MBColor pressLevelWarning, MBColor pressLevelError)
        {
            // Eight choices: four levels times pressed or not.
            if (isPressed)
            {
                switch (level)
                {
                    case MBBillViewPickerLevel.None: return pressLevelNone;
                    case MBBillViewPickerLevel.Success: return pressLevelSuccess;
                    case MBBillViewPickerLevel.Warning: return pressLevelWarning;
                    case MBBillViewPickerLevel.Error: return pressLevelError;
                }
            }
            else
            {
                switch (level)
                {
                    case MBBillViewPickerLevel.None: return levelNone;
                    case MBBillViewPickerLevel.Success: return levelSuccess;
                    case MBBillViewPickerLevel.Warning: return levelWarning;
                    case MBBillViewPickerLevel.Error: return levelError;
                }
            }

            // Any level neither switch matches, pressed or not, returns the unpressed None colour.
            return levelNone;
        }

        private void InitializeTheme()
        {
            // Turns on custom drawing and click handling, creates the adorner and sets default
            // colours. borderColor is written to the field directly, so no redraw is requested.
            SetDrawingEnabled(true);

            AddInteractions(MBViewInteractions.Click);
            imageAdorner = new MBImage("Images/arrow_picker_pb");
            BackgroundColor = Colors.White;
            borderColor = Colors.BillPickerBorder;
        }
    }
}
