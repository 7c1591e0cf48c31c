/*
 * Shows a header with a bold title and an optional text action button at the right, above one
 * content view. In boxed mode, the content is inset by Padding on a bordered background. Child 0
 * is always the action button added in InitializeTheme, and child 1 is the content; later children
 * are not measured or laid out. OnLayout computes rectTitle, rectHeader and rectContent, and
 * OnDraw paints with them, so drawing reflects the last layout.
 */
namespace Dorladex.Controls
{
    #region Using Directives

    using System;
    using System.Runtime.CompilerServices;

    #endregion

    #region MBSection

    internal class MBSection : MBView
    {
        #region Constants

        /// <summary>
        /// Spacing values scaled through MBMetrics.Scale once, when the class is first used.
        /// </summary>
        private static readonly float PaddingTitleHeight = MBMetrics.Scale(8);
        private static readonly float PaddingTitleWidth = MBMetrics.Scale(13);
        private static readonly float BorderHeight = MBMetrics.Scale(0.5f);
        private static readonly float HeaderHeight = MBMetrics.Scale(40);

        #endregion

        #region Variables

        private bool isContentBoxed;
        private string title;
        private MBColor headerBackgroundColor;
        private MBColor titleColor;
        private MBThickness padding;

        /// <summary>
        /// Child 0; created in InitializeTheme.
        /// </summary>
        private MBTextButton action;
        /// <summary>
        /// Computed in OnLayout and read only by DrawHeader and DrawContentBox.
        /// </summary>
        private MBRectangleF rectTitle;

        private MBRectangleF rectHeader;
        private MBRectangleF rectContent;

        #endregion

        #region Constructors

        public MBSection()
        {
            #region Initialization

            this.InitializeTheme();

            #endregion
        }

        public MBSection(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {

        }

        #endregion

        #region MBSection Members

        /// <summary>
        /// Subscribes directly to the button's Clicked event.
        /// </summary>
        public event EventHandler ActionClicked
        {
            add { this.action.Clicked += value; }
            remove { this.action.Clicked -= value; }
        }

        public string ActionText
        {
            get { return this.action.Text; }
            set { this.action.Text = value; }
        }

        /// <summary>
        /// Layout is requested because OnLayout narrows the title by the button's width.
        /// </summary>
        public bool IsActionVisible
        {
            get { return this.action.GetVisibility(); }
            set
            {
                if (this.IsActionVisible != value)
                {
                    this.action.SetVisibility(value);
                    this.SetNeedsLayout();
                }
            }
        }

        /// <summary>
        /// No equality check is made, so every assignment redraws and re-lays out the superviews.
        /// </summary>
        public MBThickness Padding
        {
            get { return this.padding; }
            set
            {
                this.padding = value;

                this.SetNeedsDisplay();
                this.SetNeedsLayoutOnSuperviews();
            }
        }

        public bool IsContentBoxed
        {
            get { return this.isContentBoxed; }
            set
            {
                if (this.isContentBoxed != value)
                {
                    this.isContentBoxed = value;

                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        /// <summary>
        /// The title changes this view's measured height, so the superviews are laid out again;
        /// TitleColor only redraws.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;

                    this.SetNeedsDisplay();
                    this.SetNeedsLayoutOnSuperviews();
                }
            }
        }

        public MBColor TitleColor
        {
            get { return this.titleColor; }
            set
            {
                if (!MBColor.Equals(this.titleColor, value))
                {
                    this.titleColor = value;

                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor HeaderBackgroundColor
        {
            get { return this.headerBackgroundColor; }
            set
            {
                if (!MBColor.Equals(this.headerBackgroundColor, value))
                {
                    this.headerBackgroundColor = value;

                    this.SetNeedsDisplay();
                }
            }
        }

        #endregion

        #region MBView Overrides

        /// <summary>
        /// The result is the title height plus 2 × PaddingTitleHeight, plus the content height.
        /// Example: a 20-high title gives 36, and boxed content adds padding.ScaledHeight. The
        /// title width here does not subtract the action button.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            MBTextSizeF titleSize = MBTextSizeF.Empty;

            if (!String.IsNullOrEmpty(this.title))
            {
                titleSize = this.MeasureText(this.title, Fonts.FontNormalBold,
                    size.Width - MBSection.PaddingTitleWidth * 2);
                titleSize.Height += MBSection.PaddingTitleHeight * 2;
            }

            MBSizeF contentSize = MBSizeF.Empty;

            // More than one child means a content view exists beside the action button.
            if (this.ChildCount > 1)
            {
                MBSizeF contentAvailable = size;

                if (this.isContentBoxed)
                    contentAvailable = new MBSizeF(size.Width - this.padding.ScaledWidth, size.Height);

				contentSize = this.GetBaseChildAt(1).Measure(contentAvailable);

                if (this.isContentBoxed)
                    contentSize.Height += this.padding.ScaledHeight;
            }

            return new MBSizeF(size.Width, titleSize.Height + contentSize.Height);
        }

        /// <summary>
        /// The button is right-aligned at the top padding, and the title gets the remaining width.
        /// The header strip is always HeaderHeight high, whatever the title's height. The content
        /// starts below the title block only when the title is non-empty.
        /// </summary>
        protected override void OnLayout(bool changed)
        {
            MBRectangleF rect = this.GetRelativeFrame();
            MBSizeF size = rect.Size;

            float height = size.Height;
            float width = size.Width - MBSection.PaddingTitleWidth * 2;

            MBSizeF actionSize = MBSizeF.Empty;

            if (this.action.GetVisibility())
            {
                actionSize = this.action.Measure(new MBSizeF(width, height));
                this.action.SetFrame(new MBRectangleF(size.Width - MBSection.PaddingTitleWidth - actionSize.Width,
                    MBSection.PaddingTitleHeight, actionSize.Width, actionSize.Height), false);
            }

            // actionSize stays Empty when the button is hidden, so the title keeps the full width.
            width -= actionSize.Width;

            MBTextSizeF titleSize = this.MeasureText(this.title, Fonts.FontNormalBold, width);

            this.rectTitle = new MBRectangleF(MBSection.PaddingTitleWidth, MBSection.PaddingTitleHeight,
                titleSize.Width, titleSize.Height);

            this.rectHeader = new MBRectangleF(0, 0, rect.Width, MBSection.HeaderHeight);

            if (this.ChildCount > 1)
            {
                float x = 0;
                float y = 0;

                if (!String.IsNullOrEmpty(this.title))
                    y = titleSize.Height + MBSection.PaddingTitleHeight * 2;

                // rectContent spans the full width from y to the bottom. The child is shifted by
                // the left and top padding and narrowed by ScaledWidth, and its height is
                // rect.Height minus the already shifted y.
                if (this.isContentBoxed)
                {
                    this.rectContent = new MBRectangleF(0, y, rect.Width, rect.Height - y);

                    x += this.padding.ScaledLeft;
                    y += this.padding.ScaledTop;

                    rect.Width -= this.padding.ScaledWidth;
                }

                this.GetChildAt(1).SetFrame(new MBRectangleF(x, y, rect.Width, rect.Height - y), false);
            }

            base.OnLayout(changed);
        }

        /// <summary>
        /// The header and box are painted before base.OnDraw.
        /// </summary>
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = this.GetRelativeFrame();

            this.DrawHeader(rect, canvas);

            if (this.isContentBoxed)
                this.DrawContentBox(rect, canvas);

            base.OnDraw(canvas);
        }

        protected override void OnDisposed()
        {
            if (this.action != null)
            {
                this.action.RemoveFromSuperviewAndDispose();
                this.action = null;
            }

            base.OnDisposed();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The header colour defaults to Transparent; the title is truncated to rectTitle.
        /// </summary>
        private void DrawHeader(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(this.headerBackgroundColor);
            canvas.FillRect(this.rectHeader);

            this.DrawText(canvas, this.title, Fonts.FontNormalBold, this.titleColor,
                this.rectTitle, MBTextFlow.Truncate);
        }

        /// <summary>
        /// Fills rectContent and then draws BorderHeight lines along its top and bottom edges.
        /// </summary>
        private void DrawContentBox(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(Colors.SectionContentBackground);
            canvas.FillRect(this.rectContent);

            canvas.SetFillColor(Colors.SectionContentBorder);
            canvas.FillRect(new MBRectangleF(this.rectContent.X, this.rectContent.Y, this.rectContent.Width,
                MBSection.BorderHeight));
            canvas.FillRect(new MBRectangleF(this.rectContent.X, this.rectContent.Bottom - MBSection.BorderHeight,
                this.rectContent.Width, MBSection.BorderHeight));
        }

        private void InitializeTheme()
        {
            this.SetDrawingEnabled(true);

            // Added before any content, which makes it child 0.
            this.action = new MBTextButton { Font = Fonts.FontNormalBold };
            this.AddSubview(this.action);

            this.padding = new MBThickness(20, 15, 20, 15);
            this.headerBackgroundColor = Colors.Transparent;
            this.titleColor = Colors.SectionHeaderTitle;
        }

        #endregion
    }

    #endregion
}
