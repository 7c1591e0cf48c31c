/*
 * Shows a popup where the user types a currency amount, with a centred description, the amount
 * field, a Done button and an optional help link. All of these are bound to the
 * ChooseAmountViewModel created in the constructor. OnInitialized builds the layout and wires
 * Cancel, Done and Help to the view model's commands. OnAppeared then focuses the amount field, so
 * OnInitialized must have created that field first.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.core.ChooseAmountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChooseAmountController : PopupController
    {
        /// <summary>
        /// Created in OnInitialized and kept so OnAppeared can focus it; it is null until
        /// OnInitialized runs.
        /// </summary>
        private FormCurrencyInputField field;

        public ChooseAmountController() : base(new ChooseAmountViewModel())
        {}

        protected override void OnInitialized()
        {
            Title = Strings.EnterAmountTitle;
            ChooseAmountViewModel viewModel = GetViewModel<ChooseAmountViewModel>();
            AddLeftBarButton(new NavigationBarTextButton
            {
                Command = viewModel.CancelCommand,
                Text = Strings.CommandCancel
            });

            RootGrid content = new RootGrid();
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, "Description"),
                TextAlignment = MBTextAlignment.Center
            });
            // Fixed 20-unit gaps separate the description, the field and the Done button.
            content.Add(MBGridSizing.Fixed, 20f);
            // The binding is two-way so the typed amount flows back into the view model's Amount
            // property.
            field = new FormCurrencyInputField
            {
                AmountBinding = new Binding(viewModel, "Amount", BindingMode.TwoWay),
                PlaceholderText = Strings.CurrencyAmount,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 1
            };
            content.Add(MBGridSizing.Auto, field);
            content.Add(MBGridSizing.Fixed, 20f);
            // Done stays disabled while the view model's CanSubmit is false.
            content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.DoneCommand,
                Text = Strings.CommandDone,
                IsEnabledBinding = new Binding(viewModel, "CanSubmit")
            });
            // The help link sits in its own grid so that one visibility binding hides both the
            // link and its 25-unit top gap.
            VerticalGrid vgrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsHelpCommandVisible")
            };

            vgrid.Add(MBGridSizing.Fixed, 25f);
            vgrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.HelpCommand,
                Font = Fonts.FontSmallBold,
                TextBinding = new Binding(viewModel, "HelpCommandText")
            });
            content.Add(MBGridSizing.Auto, vgrid);

            AddScrollableRootGrid(content, true);
        }

        protected override void OnAppeared()
        {
            // Focus is requested once the screen is visible, before the base handler runs.
            field.Focus();
            base.OnAppeared();
        }
    }
}
