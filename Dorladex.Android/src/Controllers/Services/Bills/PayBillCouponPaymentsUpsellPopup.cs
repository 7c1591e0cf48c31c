/*
 * Shows a themed popup with a header image and a title. Inside it, a centred description label is
 * bound to the view model's Description, and a button runs ChooseAccountCommand; closing the popup
 * runs CloseCommand. The whole layout is built in OnInitialized: a padded content grid is placed
 * inside the overlay, and the overlay is then added to the popup.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.Bills
{
    class PayBillCouponPaymentsUpsellPopup : DorladexPopup
    {
        #region Constructors

        /// <summary>
        /// A new view model is handed to the base, and OnInitialized reads it back through
        /// GetViewModel, so the type requested there must match this one.
        /// </summary>
        public PayBillCouponPaymentsUpsellPopup() : base(new PayBillCouponPaymentsUpsellViewModel())
        {
        }

        #endregion

        #region DorladexPopup

        protected override void OnInitialized()
        {
            PayBillCouponPaymentsUpsellViewModel model = GetViewModel<PayBillCouponPaymentsUpsellViewModel>();

            // Content
            FormGrid content = new FormGrid();
            content.Padding = new MBThickness(30, 20, 20, 20);

            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(model, "Description")
            });

            // This fixed row holds no control and only leaves a 30-unit gap between the
            // description and the button.
            content.Add(MBGridSizing.Fixed, 30);

            // Centre alignment keeps the button at its own width instead of stretching it across
            // the padded grid.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = model.ChooseAccountCommand,
                Font = Dorladex.Controls.Fonts.FontNormalBold,
                Text = Strings.CommandTakeMeThere
            });

            // Popup
            ThemedPopupOverlay popup = new ThemedPopupOverlay
            {
                CloseCommand = model.CloseCommand,
                Image = new MBImage("Images/header_coupon_upsell"),
                IsImageVisible = true,
                Title = Strings.CouponUpsellTitle
            };

            // The content goes into the overlay, under its image and title, before the overlay
            // itself is presented.
            popup.AddControlView(content);

            // Present
            AddControlView(popup);
        }

        #endregion
    }
}
