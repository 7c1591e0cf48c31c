/*
 * Draws a bordered strip with an icon, a line of text and a text button on its right, all in one
 * row. Setters store a value and act only when it changes. Changes that alter size call
 * SetNeedsLayout, and changes that only alter paint call SetNeedsDisplay. OnMeasure and OnLayout
 * take the same widths off the available space before measuring the text, so the measured height
 * fits the placed text. OnLayout stores the icon and text rectangles that OnDraw paints into, and
 * nothing is measured or laid out until both an icon and text are set.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Dorladex;

namespace Dorladex.Controls.Specialized
{
    internal class MBBillViewCallout : MBView
    {
        /// <summary>
        /// Only this constructor runs InitializeTheme, which creates the action button the Action
        /// members forward to.
        /// </summary>
        public MBBillViewCallout()
        {
            InitializeTheme();
        }

        /// <summary>
        /// Does not run InitializeTheme, so the action button and the default text flow are not
        /// created on this path.
        /// </summary>
        public MBBillViewCallout(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base (ptr, ownership)
        {
        }

        private MBImage icon;
        private MBColor iconColor;

        private string text;
        private MBColor textColor;
        private MBTextFlow textFlow;

        private MBTextButton action;
        private MBColor actionTextColor;
        private MBFont actionTextFont;
        private MBColor actionTextPressColor;

        private MBColor backgroundColor;
        private MBColor borderColor;

        private MBRectangleF rectIcon;
        private MBRectangleF rectText;

        /// <summary>
        /// Subscriptions go straight to the button's Clicked event, so handlers are held by the
        /// button, not by this view.
        /// </summary>
        public event EventHandler ActionTapped
        {
            add
            {
                action.Clicked += value;
            }

            remove
            {
                action.Clicked -= value;
            }
        }

        /// <summary>
        /// The button's text changes its measured width and so the text width left over, hence only
        /// a layout is requested.
        /// </summary>
        public string ActionText
        {
            get
            {
                return action.Text;
            }

            set
            {
                if (action.Text != value)
                {
                    action.Text = value;
                    this.SetNeedsLayout();
                }
            }
        }

        public MBColor ActionTextColor
        {
            get
            {
                return actionTextColor;
            }

            set
            {
                if (!MBColor.Equals(actionTextColor, value))
                {
                    actionTextColor = value;
                    action.TextColor = value;
                }
            }
        }

        public MBFont ActionTextFont
        {
            get
            {
                return actionTextFont;
            }

            set
            {
                // Fonts are compared by reference, so an equal but distinct font instance is still
                // reassigned to the button.
                if (!Object.ReferenceEquals(actionTextFont, value))
                {
                    actionTextFont = value;
                    action.Font = actionTextFont;
                }
            }
        }

        public MBColor ActionTextPressColor
        {
            get
            {
                return actionTextPressColor;
            }

            set
            {
                if (!MBColor.Equals(actionTextPressColor, value))
                {
                    actionTextPressColor = value;
                    action.TextPressColor = value;
                }
            }
        }

        public MBColor BackgroundColor
        {
            get
            {
                return backgroundColor;
            }

            set
            {
                if (!MBColor.Equals(backgroundColor, value))
                {
                    backgroundColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor BorderColor
        {
            get
            {
                return borderColor;
            }

            set
            {
                if (!MBColor.Equals(borderColor, value))
                {
                    borderColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBImage Image
        {
            get
            {
                return icon;
            }

            // The previous icon is disposed before the new one is stored, so the callout takes
            // ownership of any image assigned and the old one must not be used afterwards.
            set
            {
                if (!MBImage.Equals(icon, value))
                {
                    icon?.Dispose();
                    icon = value;
                    this.SetNeedsLayout();
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor ImageColor
        {
            get
            {
                return iconColor;
            }

            set
            {
                if (!MBColor.Equals(iconColor, value))
                {
                    iconColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                if (text != value)
                {
                    text = value;
                    this.SetNeedsLayout();
                    SetNeedsDisplay();
                }
            }
        }

        public MBColor TextColor
        {
            get
            {
                return textColor;
            }

            set
            {
                if (!MBColor.Equals(textColor, value))
                {
                    textColor = value;
                    SetNeedsDisplay();
                }
            }
        }

        public MBTextFlow TextFlow
        {
            get
            {
                return textFlow;
            }

            // Switching text flow can change the text's measured size, so both a redraw and a new
            // layout are requested.
            set
            {
                if (textFlow != value)
                {
                    textFlow = value;
                    SetNeedsDisplay();
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// Releases the owned icon and nulls it so a later call does not dispose it twice.
        /// </summary>
        protected override void OnDisposed()
        {
            if (icon != null)
            {
                icon.Dispose();
                icon = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Background first, then icon and text over it, with the base draw last; the icon and text
        /// use the rectangles stored by the latest OnLayout.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();

            DrawBackground(rect, canvas);
            DrawImage(rect, canvas);
            DrawText(rect, canvas);

            base.OnDraw(canvas);
        }

        /// <summary>
        /// Before scaling, horizontal padding is 20 on tablets and 15 on phones; vertical padding
        /// and spacing are the same on both.
        /// </summary>
        private static readonly float PaddingHorizontal = MBMetrics.Scale(DeviceInfo.IsTablet ? 20.0f : 15.0f);
        private static readonly float PaddingVertical = MBMetrics.Scale(11.0f);

        private static readonly float Spacing = MBMetrics.Scale(8.0f);

        /// <summary>
        /// Only height is computed. With unscaled values on a phone, a 320 offer, a 24 by 24 icon
        /// and a 60 wide button, the text gets 320 - 30 - 24 - 8 - 60 - 8 = 190. The result is 320
        /// by max(24, text height) + 22.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            if (icon != null && text != null)
            {
                MBSizeF outSize = size;

                var paddingWidth = PaddingHorizontal + PaddingHorizontal; size.Width -= paddingWidth;
                var paddingHeight = PaddingVertical + PaddingVertical;
                var space = Spacing;

                // measure icon
                MBSizeF sizeIcon = icon.IntrinsicSize;
                size.Width -= sizeIcon.Width;
                size.Width -= space;

                MBSizeF sizeAction = action.Measure(size);
                size.Width -= sizeAction.Width;
                size.Width -= space;

                // Text width here takes off the action button and one spacing, as layout does, so
                // measured height matches the height the laid-out text needs once it wraps.
                var textSize = MeasureText(text, Fonts.FontSmall, size.Width, textFlow);

                return (new MBSizeF(outSize.Width, Math.Max(sizeIcon.Height, textSize.Height) + paddingHeight));
            }

            // Without both an icon and text the callout asks for no space at all.
            return MBSizeF.Empty;
        }

        /// <summary>
        /// Uses the same width reductions as OnMeasure. Vertical centring uses the full frame
        /// height, since only the width is reduced and vertical padding is not subtracted here.
        /// </summary>
        protected override void OnLayout(Boolean changed)
        {
            if (icon != null && text != null)
            {
                var pad = PaddingHorizontal;
                var space = Spacing;

                MBRectangleF rect = this.GetRelativeFrame();
                MBSizeF bounds = rect.Size;
                MBSizeF rsize = bounds;

                var paddingWidth = pad + pad;
                var gap = space;

                // get the image size
                MBSizeF isize = icon.IntrinsicSize;
                bounds.Width -= paddingWidth;
                bounds.Width -= isize.Width;
                bounds.Width -= gap;

                MBSizeF asize = action.Measure(bounds);

                // position the action
                action.SetFrame(new MBRectangleF(rsize.Width - pad - asize.Width, bounds.Height.Center(asize.Height), asize.Width, asize.Height), false);
                bounds.Width -= asize.Width;
                bounds.Width -= gap;

                // The text width now excludes both paddings, the icon, the button and two gaps,
                // which matches the width OnMeasure used.
                MBTextSizeF tsize = MeasureText(text, Fonts.FontSmall, bounds.Width, textFlow);

                // The icon sits one padding from the left edge, and the text starts one gap to the
                // right of the icon.
                rectIcon = new MBRectangleF(pad, bounds.Height.Center(isize.Height), isize.Width, isize.Height);
                rectText = new MBRectangleF(rectIcon.Right + gap, bounds.Height.Center(tsize.Height), tsize.Width, tsize.Height);
            }
        }

        /// <summary>
        /// Fills the whole frame, then draws 1-unit lines in the border colour along the top and
        /// bottom edges over the background; the sides get no border.
        /// </summary>
        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(backgroundColor);
            canvas.FillRect(rect);

            // draw borders
            MBRectangleF ib = new MBRectangleF(0.0f, 0.0f, rect.Width, 1.0f);

            canvas.SetFillColor(borderColor);
            canvas.FillRect(ib);
            ib.Y = rect.Height - 1.0f;
            canvas.FillRect(ib);
        }

        private void DrawImage(MBRectangleF rect, MBCanvas canvas)
        {
            if (icon != null)
            {
                // The icon is tinted with the icon colour and given the stored bounds before each
                // draw.
                icon.AddMask(iconColor);
                icon.SetBounds(rectIcon);
                icon.Draw(canvas);
            }
        }

        private void DrawText(MBRectangleF rect, MBCanvas canvas)
        {
            // Null or empty text draws nothing here.
            if (!String.IsNullOrEmpty(text))
            {
                DrawText(canvas, text, Fonts.FontSmall, textColor, rectText, textFlow);
            }
        }

        /// <summary>
        /// Enables custom drawing, creates the action button in a small bold font and adds it as a
        /// subview, then sets text to truncate by default.
        /// </summary>
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);

            action = new MBTextButton()
            {
                Font = Fonts.FontSmallBold
            };

            AddSubview(action);

            textFlow = MBTextFlow.Truncate;

            SetVisibility(true);
        }
    }
}
