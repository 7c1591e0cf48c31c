/*
 * Builds a review popup that lists the account, date and amount to be paid, then the terms text
 * and a submit button, in a single vertical grid. Each section has a caption row with a Change
 * text button wired to its own command, followed by a value label bound to the view model. The
 * values, terms and submit text are all bindings, so the popup shows whatever the model currently
 * holds. Submitting runs SubmitCommand and shows progress while IsBusy is true. Closing the
 * overlay runs CancelCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.Bills
{
    /// <summary>
    /// Review popup listing account, date and amount, each with a Change button, followed by terms
    /// and submit.
    /// </summary>
    class PayBillReviewPopup : DorladexPopup
    {
        #region Constructors

        /// <summary>
        /// The view model created here is the one GetViewModel&lt;PayBillReviewViewModel&gt;()
        /// returns in OnInitialized, so that type argument must match it.
        /// </summary>
        public PayBillReviewPopup() : base(new PayBillReviewViewModel())
        {
        }

        #endregion

        #region DorladexPopup

        protected override void OnInitialized()
        {
            PayBillReviewViewModel model = GetViewModel<PayBillReviewViewModel>();

            // Content
            VerticalGrid content = new VerticalGrid();
            content.Padding = new MBThickness(20, 20, 20, 20);

            content.Add(MBGridSizing.Fixed, 5);

            // Account
            HorizontalGrid accountHorizontalGrid = new HorizontalGrid();
            // The caption and its Change button are both sized to their content with a 10-unit
            // gap, so the button sits just after the caption text rather than at the far end of
            // the row.
            accountHorizontalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontExtraSmall,
                Text = Strings.PayBillReviewAccount
            });
            accountHorizontalGrid.Add(MBGridSizing.Fixed, 10);
            accountHorizontalGrid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = model.ChangeAccountCommand,
                Font = Dorladex.Controls.Fonts.FontExtraSmallBold,
                Text = Strings.CommandChange
            });
            content.Add(MBGridSizing.Auto, accountHorizontalGrid);
            // A 2-unit gap separates each caption row from its value; the date and amount sections
            // repeat this same spacing.
            content.Add(MBGridSizing.Fixed, 2);
            // Account text is rendered as Markdown and word-wrapped, so the bound string may carry
            // formatting and span lines.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontMedium,
                TextBinding = new Binding(model, "Account"),
                TextFlow = MBTextFlow.WordWrap,
                TextFormat = MBTextFormat.Markdown
            });

            // Date
            HorizontalGrid dateHorizontalGrid = new HorizontalGrid();
            // The date caption row has the same caption, gap and Change button layout as the
            // account row, but its button runs ChangeDateCommand.
            dateHorizontalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontExtraSmall,
                Text = Strings.PayBillReviewDate
            });
            dateHorizontalGrid.Add(MBGridSizing.Fixed, 10);
            dateHorizontalGrid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = model.ChangeDateCommand,
                Font = Dorladex.Controls.Fonts.FontExtraSmallBold,
                Text = Strings.CommandChange
            });
            // A 15-unit gap is placed before each section after the first; the first only has the
            // 5-unit top gap.
            content.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, dateHorizontalGrid);
            content.Add(MBGridSizing.Fixed, 2);
            // Unlike the account value, the date value is plain text in bold with no word wrap or
            // Markdown.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontMediumBold,
                TextBinding = new Binding(model, "Date")
            });

            // Amount
            HorizontalGrid amountHorizontalGrid = new HorizontalGrid();
            // The amount caption row follows the same layout, with its button running
            // ChangeAmountCommand.
            amountHorizontalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontExtraSmall,
                Text = Strings.PayBillReviewAmount
            });
            amountHorizontalGrid.Add(MBGridSizing.Fixed, 10);
            amountHorizontalGrid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = model.ChangeAmountCommand,
                Font = Dorladex.Controls.Fonts.FontExtraSmallBold,
                Text = Strings.CommandChange
            });
            content.Add(MBGridSizing.Fixed, 15);
            content.Add(MBGridSizing.Auto, amountHorizontalGrid);
            content.Add(MBGridSizing.Fixed, 2);
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontMediumBold,
                TextBinding = new Binding(model, "Amount")
            });

            // Terms
            content.Add(MBGridSizing.Fixed, 25);
            // The terms text is bound to the view model's Terms property, centred, and drawn in
            // the smallest font and gray.
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontExtraExtraSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "Terms"),
                TextColor = Dorladex.Controls.Colors.GrayText
            });

            // Submit
            content.Add(MBGridSizing.Fixed, 20);
            // Button text is bound through SubmitCommandText instead of being fixed, so the label
            // follows the view model.
            content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
            {
                Command = model.SubmitCommand,
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                TextBinding = new Binding(model, "SubmitCommandText"),
                TextFont = Dorladex.Controls.Fonts.FontNormalBold
            });

            // Popup
            ThemedPopupOverlay popup = new ThemedPopupOverlay
            {
                CloseCommand = model.CancelCommand,
                IsCloseVisible = true,
                IsThinHeader = true,
                IsWide = DeviceInfo.IsNarrow,
                Title = Strings.PayBillReviewTitle
            };

            // The overlay is set to wide when DeviceInfo.IsNarrow is true, so narrow devices get
            // the wider popup, and it uses a thin header with a visible close button.
            popup.AddControlView(content);

            // Present
            AddControlView(popup);
        }

        #endregion
    }
}
