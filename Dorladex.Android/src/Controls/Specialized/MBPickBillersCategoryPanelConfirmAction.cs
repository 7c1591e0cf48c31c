/*
 * Wraps one button in a full-width row whose height is the button's measured height plus vertical
 * padding, and draws a thin separator under it. InitializeTheme builds and styles the button; the
 * Text, Image and tapped event all pass straight through to it. Setting Color supplies both the
 * button's press background (0.2 translucent) and the separator tint (Transparent 0.5), so both
 * follow one theme colour. The IntPtr constructor skips InitializeTheme and leaves the button
 * null.
 */
using System;
using Android.Views;
namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Confirm row: a padded left-aligned button with a half-transparent separator line at its
    /// bottom.
    /// </summary>
    internal class MBPickBillersCategoryPanelConfirmAction : MBView
    {
        /// <summary>
        /// Measured height is the button height plus this padding above and below.
        /// </summary>
        static readonly float PaddingHeight = ((float)(MBMetrics.Scale(8)));
        /// <summary>
        /// Horizontal inset on both sides, shared by the button frame in OnLayout and the separator
        /// in OnDraw so the two line up.
        /// </summary>
        static readonly float PaddingWidth = ((float)(MBMetrics.Scale(15)));
        /// <summary>
        /// Drawn on the frame's last row and not added in OnMeasure, so it overlaps the bottom
        /// padding rather than growing the row.
        /// </summary>
        static readonly float SeparatorHeight = 1.0f;
        /// <summary>
        /// Set only through Color, and read again by OnDraw for the separator.
        /// </summary>
        private MBColor color;
        private MBButton button;
        public MBPickBillersCategoryPanelConfirmAction() : base()
        {
            InitializeTheme();
        }
        public MBPickBillersCategoryPanelConfirmAction(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        /// <summary>
        /// Handlers are attached to the button's Clicked event, not stored in this class.
        /// </summary>
        public event EventHandler ButtonTapped
        {
            add
            {
                (button).Clicked += value;
            }
            remove
            {
                (button).Clicked -= value;
            }
        }
        public MBColor Color
        {
            get
            {
                return (color);
            }
            set
            {
                // Reference comparison, so the press colour is recomputed only for a different
                // instance.
                if (((object)color != (object)value))
                {
                    color = value;
                    (button).BackgroundPressColor = ((color).Translucent(0.2f));
                    this.SetNeedsDisplay();
                }
            }
        }
        public MBImage Image
        {
            get
            {
                return ((button).Image);
            }
            set
            {
                if ((!MBImage.Equals((button).Image, value)))
                {
                    (button).Image = value;
                    // Only this row is marked here; the panel's ConfirmButtonImage setter requests
                    // layout of the panel itself.
                    this.SetNeedsLayout();
                }
            }
        }
        public string Text
        {
            get
            {
                return ((button).Text);
            }
            set
            {
                if (((button).Text != value))
                {
                    (button).Text = value;
                    this.SetNeedsLayout();
                }
            }
        }
        protected override void OnDisposed()
        {
            if ((button != null))
            {
                (button).RemoveFromSuperview();
                (button).Dispose();
                // Nulled so a repeat OnDisposed skips this block.
                button = null;
            }
            base.OnDisposed();
        }
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // The button is measured against the full offered size, so the horizontal padding does
            // not narrow it here. Example: button height 30 and padding 8 give 30+16 = 46.
            MBSizeF sizeButton = (button).Measure(size);
            // Always takes the full offered width; only the height depends on the button.
            return (new MBSizeF(size.Width, (sizeButton.Height + (PaddingHeight * 2.0f))));
        }
        protected override void OnLayout(bool changed)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            MBSizeF size = (rect).Size;
            // Button fills the row minus padding; a row narrower than 2×PaddingWidth gives a
            // negative width.
            MBRectangleF frameButton = new MBRectangleF(PaddingWidth, PaddingHeight, (size.Width - (PaddingWidth * 2.0f)), (size.Height - (PaddingHeight * 2.0f)));
            (button).SetFrame(frameButton, false);
            // Runs after the button frame is set, so the base layout sees the final frame.
            base.OnLayout(changed);
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            canvas.SaveState();
            canvas.SetFillColor(((color).Transparent(0.5f)));
            // Separator spans the padded width along the last pixel row.
            canvas.FillRect(new MBRectangleF(PaddingWidth, (rect.Height - SeparatorHeight), (rect.Width - (PaddingWidth * 2.0f)), SeparatorHeight));
            canvas.RestoreState();
            base.OnDraw(canvas);
        }
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);
            // The button's inner and image paddings below are fixed numbers, not passed through
            // MBMetrics.Scale.
            button = new MBButton();
            (button).BackgroundColor = Colors.Transparent;
            (button).BorderThickness = MBThickness.Empty;
            (button).ContentAlignment = MBTextAlignment.Left;
            (button).Corners = MBCorners.None;
            (button).TextFont = Fonts.FontSmall;
            (button).Image = new MBImage("Images/logo_empty_small");
            (button).ImagePadding = new MBThickness(0.0f, 0.0f, 0.0f, 8.0f);
            (button).ImagePressColor = Colors.Transparent;
            (button).Padding = new MBThickness(8.0f, 8.0f, 8.0f, 8.0f);
            (button).TextColor = Colors.BlackText;
            (button).TextPressColor = Colors.BlackText;
            // The button is the only subview, so measure and layout depend on it alone.
            AddSubviews(new Android.Views.View[] {
                    ((Android.Views.View)(button))});
        }
    }
}
