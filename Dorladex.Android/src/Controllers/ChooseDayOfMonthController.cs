/*
 * Shows a popup for picking a day of the month from a DayOfMonthPicker bound to a
 * ChooseDayOfMonthViewModel, with Cancel in the navigation bar. Days listed in DisabledDays are
 * passed to the picker. A pick updates SelectedDay two-way and fires SelectCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;

namespace Dorladex.Controllers
{
    [Activity(Name = "com.dorladex.android.core.ChooseDayOfMonthActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChooseDayOfMonthController : PopupController
    {
        private DayOfMonthPicker picker;

        public ChooseDayOfMonthController() : base(new ChooseDayOfMonthViewModel())
        {}

        protected override void OnInitialized()
        {
            ChooseDayOfMonthViewModel viewModel = GetViewModel<ChooseDayOfMonthViewModel>();

            // The title is bound rather than set once, so changes to HeaderText in the view model
            // update the title.
            TitleBinding = new Binding(viewModel, "HeaderText");

            AddLeftBarButton(new NavigationBarTextButton
            {
                Command = viewModel.CancelCommand,
                Text = Strings.CommandCancel
            });
            picker = new DayOfMonthPicker
            {
                Command = viewModel.SelectCommand,
                DisabledDaysBinding = new Binding(viewModel, "DisabledDays"),
                SelectedDayBinding = new Binding(viewModel, "SelectedDay", BindingMode.TwoWay)
            };
            AddControlView(picker);
        }
    }
}
