/*
 * Android activity, locked to portrait, where the user sets a planned amount and a planned date
 * for a bill and then submits them through UpdateCommand. OnInitialized builds one grid from top
 * to bottom: description label, spacer, a form with the amount field and the date button, spacer,
 * submit button. Each helper fetches the same view model with GetViewModel, and all values move
 * through bindings rather than direct reads. A busy indicator covers the screen until the view
 * model reports it is ready.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;
using Dorladex.ViewModels.Settings;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.Bills
{
    [Activity(Name = "com.dorladex.android.services.PayBillUpdateBankAutomaticActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class PayBillUpdateBankAutomaticController : DorladexController, IInputController
    {
        #region Constructors

        public PayBillUpdateBankAutomaticController() : base(new PayBillUpdateBankAutomaticViewModel())
        {
        }

        #endregion

        #region DorladexController

        protected override void OnInitialized()
        {
            PayBillUpdateBankAutomaticViewModel model = GetViewModel<PayBillUpdateBankAutomaticViewModel>();
            // The converter inverts IsReady, so the indicator is on while IsReady is false and
            // turns off once it becomes true.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());

            Title = Strings.CommandUpdateBill;

            RootGrid content = new RootGrid();
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Dorladex.Controls.Fonts.FontNormal,
                Text = Strings.BillUpdateBankAutomaticDescription,
                TextAlignment = MBTextAlignment.Center
            });
            content.Add(MBGridSizing.Fixed, 20);

            // Rows appear in the order they are added, so the pickers must be added before the
            // second spacer and the submit button.
            AddPickers(content);

            content.Add(MBGridSizing.Fixed, 20);

            AddSubmit(content);

            AddControlView(content);
        }

        #endregion

        #region Methods

        private void AddPickers(RootGrid grid)
        {
            PayBillUpdateBankAutomaticViewModel model = GetViewModel<PayBillUpdateBankAutomaticViewModel>();

            FormGrid form = new FormGrid();

            // This is the only binding here with TwoWay mode, so the amount the user types is
            // written back into PlannedAmount.
            form.Add(MBGridSizing.Auto, new FormCurrencyInputField()
            {
                PlaceholderText = Strings.ReminderAmount,
                TabIndex = 4,
                AmountBinding = new Binding(model, "PlannedAmount", BindingMode.TwoWay)
            });

            // The button does not edit the date itself. It runs ChooseDateCommand, and its text
            // changes only when the view model updates PlannedDateString.
            form.Add(MBGridSizing.Auto, new FormButton()
            {
                Command = model.ChooseDateCommand,
                PlaceholderText = Strings.ChooseDateTitle,
                TextBinding = new Binding(model, "PlannedDateString")
            });

            grid.Add(MBGridSizing.Auto, form);
        }

        /// <summary>
        /// The caller passes a RootGrid, so this parameter accepts it as a VerticalGrid.
        /// </summary>
        private void AddSubmit(VerticalGrid content)
        {
            PayBillUpdateBankAutomaticViewModel model = GetViewModel<PayBillUpdateBankAutomaticViewModel>();

            // The button fills the row's width. It is enabled only while CanSubmit is true and
            // shows progress while IsBusy is true.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = model.UpdateCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdateBill
            });
        }

        #endregion
    }
}
