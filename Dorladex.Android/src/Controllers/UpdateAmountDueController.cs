/*
 * Shows a popup for changing a reminder's amount due. It has an amount field bound two-way to
 * AmountDue and a submit button that is enabled by CanSubmit and shows progress while IsBusy is
 * true. The field is focused once the screen appears.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.reminders.UpdateAmountDueActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateAmountDueController : PopupController
    {
        /// <summary>
        /// Created in OnInitialized and focused in OnAppeared.
        /// </summary>
        private FormCurrencyInputField field;

        public UpdateAmountDueController() : base(new UpdateAmountDueViewModel())
        {}

        protected override void OnInitialized()
        {
            UpdateAmountDueViewModel viewModel = GetViewModel<UpdateAmountDueViewModel>();
            // Because IsReady is inverted, the busy indicator shows while the view model is not
            // yet ready.
            IsBusyIndicatorEnabledBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter());

            Title = Strings.AdjustAmountDueTitle;

            field = new FormCurrencyInputField
            {
                AmountBinding = new Binding(viewModel, "AmountDue", BindingMode.TwoWay),
                PlaceholderText = Strings.CurrencyAmount,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 1
            };

            RootGrid content = new RootGrid();
            content.Add(MBGridSizing.Auto, field);
            content.Add(MBGridSizing.Fixed, 20f);
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.SubmitCommand,
                IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                Text = Strings.CommandUpdateAmountDue
            });
            AddScrollableRootGrid(content, true);
        }

        protected override void OnAppeared()
        {
            // Focus is requested after the screen becomes visible, before the base handler runs.
            field.Focus();
            base.OnAppeared();
        }
    }
}
