/*
 * Shows a popup that offers paying by card. A FormGrid stacks four rows: a centered title, a
 * description, a "take me there" button bound to the view model's ChooseAccountCommand, and a
 * small gray fee note. Fixed-height rows of 20 and 30 separate them. The grid sits inside a
 * ThemedPopupOverlay that shows a header image and runs the view model's CloseCommand when closed.
 * The popup holds no logic of its own. The view model supplies the commands, and this class only
 * lays out views and binds them.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
    internal class PayBillCardPaymentsUpsellPopup : DorladexPopup
    {
        /// <summary>
        /// The view model is created here and handed to the base class, so OnInitialized can fetch
        /// it again with GetViewModel.
        /// </summary>
        public PayBillCardPaymentsUpsellPopup() : base(new PayBillCardPaymentsUpsellViewModel())
        {
        }

        protected override void OnInitialized()
        {
            PayBillCardPaymentsUpsellViewModel viewModel = GetViewModel<PayBillCardPaymentsUpsellViewModel>();

            FormGrid content = new FormGrid
            {
                Padding = new MBThickness(30, 20, 20, 20)
            };

            content.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontMediumLargeNarrowBold,
                    Text = Resources.Strings.CardUpsellTitle,
                    TextAlignment = MBTextAlignment.Center,
                }
            );

            // A fixed 20-unit row holds no control, so it only adds a gap between the title and
            // the description.
            content.Add(MBGridSizing.Fixed, 20);

            content.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontNormal,
                    Text = Resources.Strings.CardUpsellDescription,
                    TextAlignment = MBTextAlignment.Center,
                }
            );

            content.Add(MBGridSizing.Fixed, 30);

            // This overload also takes an MBGridAlignment, which centers the button in its row;
            // the text rows use the shorter overload.
            content.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new TextButton
                {
                    Command = viewModel.ChooseAccountCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Resources.Strings.CommandTakeMeThere
                }
            );

            content.Add(MBGridSizing.Fixed, 30);

            content.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontSmall,
                    Text = Resources.Strings.CardUpsellFee,
                    TextAlignment = MBTextAlignment.Center,
                    TextColor = Colors.GrayText
                }
            );

            // The content is first added to the overlay, then the overlay to the popup, so the
            // header image and close control frame the stacked rows.
            ThemedPopupOverlay overlay = new ThemedPopupOverlay
            {
                CloseCommand = viewModel.CloseCommand,
                Image = new MBImage("Images/header_card_upsell"),
                IsImageVisible = true
            };

            overlay.AddControlView(content);

            AddControlView(overlay);
        }
    }
}
