/*
 * Shows a popup with a promise image above a long explanation in extra-extra-small centered text.
 * Both sit in a vertical grid inside a SimplePopupOverlay, whose cancel action runs the view
 * model's CancelCommand. That command is the only behavior wired. The view model is created in the
 * constructor and read back in OnInitialized.
 */
using Dorladex.Controls;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
    using Controls.Popups;

    internal class PayBillPromisePopup : DorladexPopup
    {
        public PayBillPromisePopup() : base(new PayBillPromiseViewModel())
        {
        }

        protected override void OnInitialized()
        {
            PayBillPromiseViewModel viewModel = GetViewModel<PayBillPromiseViewModel>();

            VerticalGrid content = new VerticalGrid
            {
                Padding = new MBThickness(0, 20, 20, 20)
            };

            content.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new ImageView
                {
                    Image = new MBImage("Images/promise")
                }
            );

            // A fixed 25-unit row separates the image from the text.
            content.Add(MBGridSizing.Fixed, 25);

            content.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontExtraExtraSmall,
                    Text = Resources.Strings.PayBillPromiseLong,
                    TextAlignment = MBTextAlignment.Center,
                }
            );

            SimplePopupOverlay overlay = new SimplePopupOverlay
            {
                CancelCommand = viewModel.CancelCommand
            };

            // The grid is added through AddContent typed as MBGrid, and the overlay is then added
            // to the popup itself.
            overlay.AddContent<MBGrid>(content);

            AddControlView(overlay);
        }
    }
}
