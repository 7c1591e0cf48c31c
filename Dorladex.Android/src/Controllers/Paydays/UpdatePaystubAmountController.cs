/*
 * Popup form for changing a paystub amount. OnInitialized builds one scrolling root grid from top
 * to bottom: a header image, a description, the amount field and the submit button, with spacer
 * rows between them. Every control binds to the single UpdatePaystubAmountViewModel, and that view
 * model's IsReady flag drives the loading state. While IsReady is false, the busy indicator shows,
 * the content grid is hidden and the cancel button is disabled.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
    [Activity(Name = "com.dorladex.android.paydays.UpdatePaystubAmountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class UpdatePaystubAmountController : PopupController
    {
        public UpdatePaystubAmountController() : base(new UpdatePaystubAmountViewModel())
		{
        }

        protected override void OnInitialized()
		{
			var viewModel = GetViewModel<UpdatePaystubAmountViewModel>();
            // InvertBooleanConverter flips IsReady, so the busy indicator is enabled exactly while
            // the view model is not ready, the opposite of the root grid's visibility below.
            IsBusyIndicatorEnabledBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter());
            var button = new NavigationBarTextButton
            {
                Command = viewModel.CancelCommand,
                IsEnabledBinding = new Binding(viewModel, "IsReady"), 
                Text = Strings.CommandCancel
            };
            AddLeftBarButton(button);
		    Title = Strings.UpdatePaystubAmountTitle;
		    var rootGrid = new RootGrid
		    {
		        IsVisibleBinding = new Binding(viewModel, "IsReady")
		    };
		    AddHeader(rootGrid);
		    rootGrid.Add(MBGridSizing.Auto, new Label
		    {
		        Font = Fonts.FontNormal,
		        Text = Strings.UpdatePaystubAmountDescription,
                TextAlignment = MBTextAlignment.Center
		    });
		    // Fixed rows of 20 and 30 units are spacers between the description, the amount field
		    // and the submit button.
		    rootGrid.Add(MBGridSizing.Fixed, 20);
		    AddAmount(rootGrid);
		    rootGrid.Add(MBGridSizing.Fixed, 30);
		    AddSubmit(rootGrid);
		    AddScrollableRootGrid(rootGrid);
		}

        private void AddHeader(VerticalGrid content)
        {
            // The header sits in its own clipped grid bound to this controller's IsKeyboardVisible
            // through an inverter, so the image and its 20-unit spacer disappear while the
            // keyboard is shown.
            var grid = new VerticalGrid
            {
                ClipsToBounds = true,
                IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter())
            };
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_paydays"));
            grid.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddSubmit(VerticalGrid content)
        {
            var viewModel = GetViewModel<UpdatePaystubAmountViewModel>();
            // The button is stretched to full width, enabled only while CanSubmit is true, and
            // shows progress while IsBusy is true. The work itself is done by the view model's
            // SubmitCommand.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.SubmitCommand, 
                IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"), 
                Text = Strings.CommandUpdatePaystubAmount
            });
        }

        private void AddAmount(VerticalGrid content)
        {
            var viewModel = GetViewModel<UpdatePaystubAmountViewModel>();
            // The TwoWay binding writes the typed value back into the view model's Amount, and the
            // Done return key marks this as the last input on the form.
            content.Add(MBGridSizing.Auto, new FormCurrencyInputField
            {
                AmountBinding = new Binding(viewModel, "Amount", BindingMode.TwoWay), 
                PlaceholderText = Strings.PaydayAmount,
                ReturnKeyType = MBReturnKeyType.Done, 
                TabIndex = 1
            });
        }
    }

}
