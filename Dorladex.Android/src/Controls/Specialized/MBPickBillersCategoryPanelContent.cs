/*
 * Shows the category table with a search upsell button directly beneath it, both inset by side
 * padding. The table height is capped so that the button row always fits, and it is rounded down
 * to whole rows of ItemHeight. Nothing is positioned until a table has been added. The button's
 * Clicked event is exposed as SearchUpsellButtonTapped, which the panel uses to open search.
 */
using System;
using Android.Views;
namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelContent : MBView
    {
        static readonly float PaddingWidth = ((float)(MBMetrics.Scale(15)));
        /// <summary>
        /// Used both as the button's height and as the row size that the table height is rounded
        /// down to.
        /// </summary>
        static readonly float ItemHeight = ((float)(MBMetrics.Scale(45)));
        private MBColor color;
        private MBTableView table;
        private MBButton button;
        public MBPickBillersCategoryPanelContent() : base()
        {
            InitializeTheme();
        }
        public MBPickBillersCategoryPanelContent(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        /// <summary>
        /// Handlers are attached directly to the button's Clicked event.
        /// </summary>
        public event EventHandler SearchUpsellButtonTapped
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
                if (((object)color != (object)value))
                {
                    color = value;
                    (button).BackgroundPressColor = ((color).Translucent(0.2f));
                    this.SetNeedsDisplay();
                }
            }
        }
        public MBImage SearchUpsellImage
        {
            get
            {
                return ((button).Image);
            }
            set
            {
                (button).Image = value;
            }
        }
        public string SearchUpsellText
        {
            get
            {
                return ((button).Text);
            }
            set
            {
                (button).Text = value;
            }
        }
        /// <summary>
        /// Keeps a reference to the table for OnLayout and asks the ancestors to lay out again so
        /// that it gets a frame.
        /// </summary>
        public void AddTable(MBTableView view)
        {
            table = view;
            AddSubview(view);
            this.SetNeedsLayoutOnSuperviews();
        }
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return (size);
        }
        protected override void OnLayout(bool changed)
        {
            // Without a table the button keeps whatever frame it had.
            if ((table == null))
            {
                return;
            }
            MBRectangleF rect = this.GetRelativeFrame();
            MBSizeF size = (rect).Size;
            size.Width -= (PaddingWidth * 2.0f);
            float heightReserved = ItemHeight;
            MBSizeF sizeTable = (table).Measure(size);
            // The table is capped so that one button row always fits below it. For example, with
            // 643 available and a table that measures 700, the cap gives 643 - 45 = 598.
            if (((sizeTable.Height + heightReserved) >= size.Height))
            {
                sizeTable.Height = (size.Height - heightReserved);
            }
            // The height is rounded down to whole rows. For example, 598 becomes 585, which is 13
            // rows, and a table measuring 200 becomes 180.
            sizeTable.Height -= (sizeTable.Height % ItemHeight);
            // The button sits right under the table and spans the padded width. The table keeps
            // its own measured width.
            MBRectangleF frameButton = new MBRectangleF(PaddingWidth, sizeTable.Height, size.Width, ItemHeight);
            (button).SetFrame(frameButton, false);
            MBRectangleF frameTable = new MBRectangleF(PaddingWidth, 0.0f, sizeTable.Width, sizeTable.Height);
            (table).SetFrame(frameTable, false);
            base.OnLayout(changed);
        }
        protected override void OnDisposed()
        {
            if ((button != null))
            {
                (button).RemoveFromSuperview();
                (button).Dispose();
                button = null;
            }
            base.OnDisposed();
        }
        /// <summary>
        /// The button is transparent and left-aligned, with a small image beside its text. Only its
        /// pressed background changes with Color.
        /// </summary>
        private void InitializeTheme()
        {
            button = new MBButton();
            (button).BackgroundColor = Colors.Transparent;
            (button).BorderThickness = MBThickness.Empty;
            (button).ContentAlignment = MBTextAlignment.Left;
            (button).Corners = MBCorners.None;
            (button).TextFont = Fonts.FontSmall;
            (button).Image = new MBImage("Images/logo_empty_small");
            (button).ImagePadding = new MBThickness(0.0f, 0.0f, 0.0f, 8.0f);
            (button).ImagePressColor = Colors.Transparent;
            (button).ImageSize = new MBSizeF(40.0f, 25.0f);
            (button).Padding = new MBThickness(8.0f, 8.0f, 8.0f, 8.0f);
            (button).TextColor = Colors.BlackText;
            (button).TextPressColor = Colors.BlackText;
            AddSubviews(new Android.Views.View[] {
                    ((Android.Views.View)(button))});
        }
    }
}
