/*
 * Draws a block of text inside padding and reports its size to the layout system. Text, font, line
 * limit and padding change the size, so their setters request both a redraw and a superview
 * layout; alignment, flow, colour and format only request a redraw. Measuring asks MBText for the
 * text size at the padded width and applies the measure modes. Drawing hands the same settings to
 * MBText inside the padded frame.
 */
using System;
using Android.Runtime;

namespace Dorladex.Controls
{
    internal class MBLabel : MBView
    {
        private string text;
        private int maxLines;
        private MBFont font;
        private MBThickness padding;
        private MBColor textColor;
        private MBTextAlignment textAlignment;
        private MBTextFlow textFlow;
        private MBTextFormat textFormat;

        public MBLabel()
        {
            this.InitializeTheme();
        }

        /// <summary>
        /// Constructor for the Android runtime to wrap an existing native object. It skips the
        /// theme, so the fields keep their default values.
        /// </summary>
        public MBLabel(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public string Text
        {
            get => this.text;
            set
            {
                // Compared with != on strings, so null and empty count as different values.
                if (this.text != value)
                {
                    this.text = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public int MaxLines
        {
            get => this.maxLines;
            set
            {
                if (this.maxLines != value)
                {
                    this.maxLines = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public MBFont Font
        {
            get => this.font;
            set {
                if (this.font != value)
                {
                    this.font = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public MBThickness Padding
        {
            get => this.padding;
            set
            {
                if (!this.padding.Equals(value))
                {
                    this.padding = value;
                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public MBTextAlignment TextAlignment
        {
            get => this.textAlignment;
            set
            {
                if (this.textAlignment != value)
                {
                    this.textAlignment = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBTextFlow TextFlow
        {
            get => this.textFlow;
            set
            {
                if (this.textFlow != value)
                {
                    this.textFlow = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor TextColor
        {
            get => this.textColor;
            set {
                if (this.textColor != value)
                {
                    this.textColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBTextFormat TextFormat
        {
            get => this.textFormat;
            set
            {
                if (this.textFormat != value)
                {
                    this.textFormat = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        /// <summary>
        /// Exactly keeps the offered size. AtMost takes the text size plus padding, but no more
        /// than is offered. Any other mode takes the text size plus padding unchanged. Example: an
        /// offered width of 200 with AtMost, text 120 wide and 10 of horizontal padding gives 130;
        /// text 250 wide gives 200.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight)
        {
            var width = size.Width;
            var desiredWidth = width;
            var height = size.Height;
            var desiredHeight = height;

            // Text is measured at the offered width minus padding, so wrapping matches the frame
            // that OnDraw uses.
            var result = MBText.MeasureText(this.text, this.font, width - this.padding.ScaledWidth, this.textFlow, this.maxLines, this.textFormat);

            if (modeWidth != MBMeasureMode.Exactly)
            {
                desiredWidth = result.Width + this.padding.ScaledWidth;

                if (modeWidth == MBMeasureMode.AtMost)
                {
                    desiredWidth = Math.Min(width, desiredWidth);
                }
            }

            if (modeHeight != MBMeasureMode.Exactly)
            {
                desiredHeight = result.Height + this.padding.ScaledHeight;

                if (modeHeight == MBMeasureMode.AtMost)
                {
                    desiredHeight = Math.Min(height, desiredHeight);
                }
            }

            return new MBSizeF(desiredWidth, desiredHeight);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            // Null or empty text draws nothing.
            if (string.IsNullOrEmpty(this.text))
                return;

            // Output text
            var frame = this.GetRelativeFrame();
            // Shifts the origin by the left and top padding and shrinks the size by the total
            // padding, the same insets used in measuring.
            frame.X += this.padding.ScaledLeft;
            frame.Y += this.padding.ScaledTop;
            frame.Height -= this.padding.ScaledHeight;
            frame.Width -= this.padding.ScaledWidth;
            MBText.DrawText(canvas, this.text, this.font, this.textColor, frame, this.textAlignment, this.textFlow, this.maxLines, this.textFormat);
        }

        private void InitializeTheme()
        {
            this.SetDrawingEnabled(true);
            // int.MaxValue as the line limit lets the text take as many lines as it needs. The
            // default flow is word wrap.
            this.maxLines = int.MaxValue;
            this.padding = MBThickness.Empty;
            this.textColor = Colors.BlackText;
            this.textFlow = MBTextFlow.WordWrap;
        }
    }
}
