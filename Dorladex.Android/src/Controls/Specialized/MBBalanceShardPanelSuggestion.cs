/*
 * Lays out a table-cell panel with a word-wrapped description above a button row. The row holds a
 * connect button, a delete text button and a progress spinner, all tinted from the cell's palette
 * color. All three row views start hidden: callers reveal the buttons through the visibility
 * properties, and IsDeleting swaps both buttons for the spinner. Both MeasureViews and
 * PositionViews work from the top down: the label, then the row, then the base panel's own
 * content. The two events hold no handlers of their own and pass subscriptions straight to the
 * buttons.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// Represents a layout panel used to render a MBBalanceShardSuggestion.
    /// </summary>
    internal class MBBalanceShardPanelSuggestion : MBDynamicTableViewPanel
    {
        private MBLabel label;
        private MBButton buttonConnect;
        private MBTextButton buttonDelete;
        private MBProgressCircle progress;
        /// <summary>
        /// This field is kept separately because one value drives the visibility of three views at
        /// once.
        /// </summary>
        private bool isDeleting;

        /// <summary>
        /// Only this constructor builds the subviews. InitializeTheme reads Cell.PaletteColor, so
        /// the palette must already be available from the cell given to the base.
        /// </summary>
        public MBBalanceShardPanelSuggestion(MBDynamicTableViewCell cell)
            : base(cell)
        {
            InitializeTheme();
        }

        /// <summary>
        /// This constructor creates no subviews, so every field stays null and the null checks in
        /// OnDisposed skip them.
        /// </summary>
        public MBBalanceShardPanelSuggestion(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #region Public Events

        /// <summary>
        /// Occurs when the connect command is tapped.
        /// </summary>
        public event EventHandler ConnectCommandTapped
        {
            // Add and remove go directly to the button's Clicked event, so the button must already
            // exist when a handler is attached.
            add { buttonConnect.Clicked += value; }
            remove { buttonConnect.Clicked -= value;}
        }

        /// <summary>
        /// Occurs when the delete command is tapped.
        /// </summary>
        public event EventHandler DeleteCommandTapped
        {
            add { buttonDelete.Clicked += value;}
            remove { buttonDelete.Clicked -= value;}
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets a value that represents the description.
        /// </summary>
        public string Details
        {
            get { return label.Text; }
            set
            {
                // The change checks skip redundant writes to the label and buttons. These setters
                // do not request a relayout themselves.
                if (label.Text != value)
                {
                    label.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that represents the connect command's display text.
        /// </summary>
        public string ConnectCommandText
        {
            get { return buttonConnect.Text; }
            set
            {
                if (buttonConnect.Text != value)
                {
                    buttonConnect.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that determines whether the connect command button is visible.
        /// </summary>
        public bool IsConnectCommandVisible
        {
            get { return buttonConnect.GetVisibility(); }
            set
            {
                if (buttonConnect.GetVisibility() != value)
                {
                    buttonConnect.SetVisibility(value);
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that determines whether the delete command button is visible.
        /// </summary>
        public bool IsDeleteCommandVisible
        {
            get { return buttonDelete.GetVisibility(); }
            set
            {
                if (buttonDelete.GetVisibility() != value)
                {
                    buttonDelete.SetVisibility(value);
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that determines whether the connect/delete command buttons etc. are active.
        /// </summary>
        public bool IsDeleting
        {
            get { return isDeleting; }
            set
            {
                // Entering the deleting state shows the spinner and hides both buttons. Leaving it
                // shows both buttons again, whatever visibility they had before.
                if (isDeleting != value)
                {
                    isDeleting = value;
                    progress.SetVisibility(value);
                    buttonConnect.SetVisibility(!value);
                    buttonDelete.SetVisibility(!value);
                }
            }
        }

        #endregion

        #region Protected Methods

        protected override MBSizeF MeasureViews(MBSizeF size)
        {
            // The label is measured against the width left after content padding, while the base
            // measurement receives the full size.
            var panelSize = size;
            panelSize.Width -= ContentPaddingWidth;
            
            var labelSize = label.Measure(panelSize);
            var measuredSize = base.MeasureViews(size);
            measuredSize.Height += labelSize.Height;

            // The full ButtonsHeight is reserved when any of the row's three views is visible; for
            // example, while deleting, only the spinner is. Otherwise only ButtonsHiddenSpacing
            // (20 scaled units instead of 120) is added below the label.
            if (buttonConnect.GetVisibility() || buttonDelete.GetVisibility() || progress.GetVisibility())
            {
                measuredSize.Height += ButtonsHeight;
            }
            else
            {
                measuredSize.Height += ButtonsHiddenSpacing;
            }

            return measuredSize;
        }

        protected override void PositionViews(MBSizeF size, float x, float y)
        {
            // Every view starts at the left content padding. y moves down past the label and then
            // by ButtonsHeight before the base views are placed.
            var left = x + ContentPaddingLeft;
            var panelSize = size;
            panelSize.Width -= ContentPaddingWidth;

            var labelSize = label.Measure(panelSize);
            label.SetFrame(new MBRectangleF(left, y, labelSize.Width, labelSize.Height));
            y += labelSize.Height;

            // A hidden button keeps an empty size, so its frame gets zero height.
            var buttonSizeConnect = MBSizeF.Empty;
            var buttonSizeDelete = MBSizeF.Empty;

            var progressSize = progress.Measure(panelSize);

            if (buttonConnect.GetVisibility())
            {
                buttonSizeConnect = buttonConnect.Measure(panelSize);
            }

            if (buttonDelete.GetVisibility())
            {
                buttonSizeDelete = buttonDelete.Measure(panelSize);
            }

            // Connect sits ButtonsPadding below the row's top and delete sits ButtonsPadding above
            // the row's bottom, both spanning the padded width. For example, with a 120-unit row,
            // 20 padding and a 30-high delete button, delete's top is at y + 70.
            buttonConnect.SetFrame(new MBRectangleF(left, y + ButtonsPadding, panelSize.Width, buttonSizeConnect.Height));
            buttonDelete.SetFrame(new MBRectangleF(left, y + ButtonsHeight - buttonSizeDelete.Height - ButtonsPadding, panelSize.Width, buttonSizeDelete.Height));
            // Center is called on the available length with the item length. This centers the
            // spinner across the padded width and vertically within the row.
            progress.SetFrame(new MBRectangleF(left + (panelSize.Width).Center(progressSize.Width), y + ButtonsHeight.Center(progressSize.Height), progressSize.Width, progressSize.Height));
            y += ButtonsHeight;

            base.PositionViews(size, x, y);
        }

        protected override void OnDisposed()
        {
            // Each subview is detached and disposed, and its field is nulled, before base disposal
            // runs.
            if (label != null)
            {
                label.RemoveFromSuperviewAndDispose();
                label = null;
            }

            if (buttonConnect != null)
            {
                buttonConnect.RemoveFromSuperviewAndDispose();
                buttonConnect = null;
            }

            if (buttonDelete != null)
            {
                buttonDelete.RemoveFromSuperviewAndDispose();
                buttonDelete = null;
            }

            if (progress != null)
            {
                progress.RemoveFromSuperviewAndDispose();
                progress = null;
            }

            base.OnDisposed();
        }

        #endregion

        #region Private Methods

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);

            label = new MBLabel
                {
                    Font = Fonts.FontSmall,
                    TextColor = Colors.TableViewPanelText,
                    TextFlow = MBTextFlow.WordWrap,
                };
            AddSubview(label);

            // Colors derive from the cell's palette color: Transparent(0.1f) for the fill and
            // Transparent(0.35f) for the pressed fill. The full color is used for borders and
            // text.
            var textColor = Cell.PaletteColor;
            var backgroundColor = textColor.Transparent(0.1f);
            var backgroundColorPress = textColor.Transparent(0.35f);

            buttonConnect = new MBButton
                {
                    BackgroundColor = backgroundColor,
                    BackgroundPressColor = backgroundColorPress,
                    BorderColor = textColor,
                    BorderPressColor = textColor,
                    BorderThickness = new MBThickness(2, 2, 2, 2),
                    TextFont = Fonts.FontMediumBold,
                    Padding = new MBThickness(10, 0, 10, 0),
                    TextColor = textColor,
                    TextPressColor = textColor,
                };
            // Because both buttons start hidden, a fresh panel measures with ButtonsHiddenSpacing
            // until a caller shows one of them.
            buttonConnect.SetVisibility(false);
            AddSubview(buttonConnect);

            buttonDelete = new MBTextButton
                {
                    Font = Fonts.FontSmallBold,
                    Text = Strings.CommandDontNeedThisAnymore,
                    TextColor = textColor,
                    TextPressColor = backgroundColorPress,
                };
            buttonDelete.SetVisibility(false);
            AddSubview(buttonDelete);

            // The spinner starts hidden, so only IsDeleting makes it count when MeasureViews
            // checks the button row.
            progress = new MBProgressCircle
                {
                    ColorStart = textColor,
                    ColorEnd = textColor.Transparent(0.25f),
                    SquareSize = (40).Scale(),
                };
            progress.SetVisibility(false);
            AddSubview(progress);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Connect is anchored to the top of this height and delete to its bottom, so this value
        /// bounds the space the two buttons and their paddings share.
        /// </summary>
        private static readonly float ButtonsHeight = 120.Scale();
        private static readonly float ButtonsPadding = 20.Scale();
        private static readonly float ButtonsHiddenSpacing = 20.Scale();

        #endregion
    }
}
