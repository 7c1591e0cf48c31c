/*
 * A search-result area that hosts a table supplied from outside, plus a centred description label
 * and a suggest button that starts hidden. The label and button are built in InitializeTheme; the
 * table arrives later through AddTable, which inserts it at child index 0 and asks the views above
 * to lay out again. On each layout PositionViews places the label in the middle of the view, the
 * button right under it, and the table in the padded area. Color, IsSuggestButtonVisible and
 * SearchDescription update the subviews and request a redraw or relayout.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Dorladex.Resources;
using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controls.Specialized
{
    internal class MBPickBillersCategoryPanelSearchContent : MBView
    {

        // Constructor
        // ---------------------------------------------
        public MBPickBillersCategoryPanelSearchContent()
            : base()
        {
            // The handle constructor skips this call, so description and buttonSuggest exist only
            // after the parameterless path.
            InitializeTheme();
        }
        public MBPickBillersCategoryPanelSearchContent(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }


        // Static Properties
        // ---------------------------------------------
        private static readonly float PaddingHeight = MBMetrics.Scale(5);
        private static readonly float PaddingWidth = MBMetrics.Scale(15);


        // Private Properties
        // ---------------------------------------------
        MBColor color;
        MBLabel description;
        MBTextButton buttonSuggest;
        MBTableView table;
        /// <summary>
        /// Mirrors the button's visibility; it starts false, matching the SetVisibility(false) call
        /// in InitializeTheme, so the first assignment of true takes effect.
        /// </summary>
        bool isSuggestButtonVisible;


        // Events
        // ---------------------------------------------
        public event EventHandler SuggestButtonTapped
        {
            add { buttonSuggest.Clicked += value; }
            remove { buttonSuggest.Clicked -= value; }
        }


        // Properties
        // ---------------------------------------------
        public MBColor Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;

                    // Only the button text takes the colour; the description keeps the BlackText
                    // colour set in InitializeTheme.
                    buttonSuggest.TextColor = value;
                    buttonSuggest.TextPressColor = value.Transparent(0.5f);

                    SetNeedsDisplay();
                }
            }
        }
        public bool IsSuggestButtonVisible
        {
            get { return isSuggestButtonVisible; }
            set
            {
                if (isSuggestButtonVisible != value)
                {
                    isSuggestButtonVisible = value;

                    buttonSuggest.SetVisibility(value);

                    this.SetNeedsLayout();
                }
            }
        }
        public string SearchDescription
        {
            get { return description.Text; }
            set
            {
                if (description.Text != value)
                {
                    // Visibility follows the content: null or empty text hides the label, any
                    // other text shows it.
                    description.SetVisibility(!string.IsNullOrEmpty(value));
                    description.Text = value;

                    this.SetNeedsLayout();
                }
            }
        }
        public void AddTable(MBTableView table)
        {
            this.table = table;
            // Index 0 puts the table first among the children, ahead of the label and button added
            // in InitializeTheme.
            InsertSubview(this.table, 0);

            // Relayout is requested up the view hierarchy, not only on this view.
            this.SetNeedsLayoutOnSuperviews();
        }

        // Dispose
        // ---------------------------------------------
        protected override void OnDisposed()
        {
            // Each subview created by InitializeTheme is detached, disposed and nulled before the
            // base cleanup.
            if (description != null)
            {
                description.RemoveFromSuperview();
                description.Dispose();
                description = null;
            }
            if (buttonSuggest != null)
			{
				buttonSuggest.RemoveFromSuperview();
				buttonSuggest.Dispose();
				buttonSuggest = null;
			}
			base.OnDisposed();
		}


        // Events - Override
        // ---------------------------------------------
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Takes all the space offered; PositionViews fits the content inside it rather than
            // the content sizing the view.
            return size;
        }
        protected override void OnLayout(bool changed)
        {
            PositionViews();

            base.OnLayout(changed);
        }

        private void PositionViews()
        {
            var frame = GetRelativeFrame();
            var size = frame.Size;
            // Inner size for measuring the children: the frame less PaddingHeight at top and
            // bottom and PaddingWidth at left and right.
            size.Height -= PaddingHeight * 2f;
            size.Width -= PaddingWidth * 2f;

            var labelDescriptionSize = description.Measure(size);
            // The label is measured against the inner size but positioned with Center over the
            // full frame, so it sits in the middle of the whole view, independent of the table.
            var labelDescriptionFrame = new MBRectangleF(
                                                        frame.Width.Center(labelDescriptionSize.Width),
                                                        frame.Height.Center(labelDescriptionSize.Height),
                                                        labelDescriptionSize.Width,
                                                        labelDescriptionSize.Height);
            description.SetFrame(labelDescriptionFrame);

            var buttonSuggestSize = buttonSuggest.Measure(size);
            // The button's top edge is the label's bottom, so the button always follows directly
            // under the label.
            buttonSuggest.SetFrame(new MBRectangleF(
                frame.Width.Center(buttonSuggestSize.Width),
                (labelDescriptionFrame.Bottom),
                buttonSuggestSize.Width,
                buttonSuggestSize.Height));

            // The table is dereferenced without a check, so AddTable must run before the first
            // layout; it is placed at the padded origin with its own measured size.
            var tableSize = table.Measure(size);
            table.SetFrame(new MBRectangleF(PaddingWidth, PaddingHeight, tableSize.Width, tableSize.Height));
        }
        // Private - Theme
        // ---------------------------------------------
        private void InitializeTheme()
        {
            description = new MBLabel()
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.BlackText,
                TextFlow = MBTextFlow.WordWrap,
            };
			// Hidden until SearchDescription receives non-empty text.
			description.SetVisibility(false);

            buttonSuggest = new MBTextButton()
            {
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandLetUsKnow
            };
			// Hidden until IsSuggestButtonVisible is set to true.
			buttonSuggest.SetVisibility(false);

            AddSubviews(description, buttonSuggest);
        }
    }
}
