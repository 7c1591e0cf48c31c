/*
 * Builds the payday update form on UpdatePaydayViewModel: a header image, a description, a
 * nickname field, a notifications switch and a submit button, stacked top to bottom in one root
 * grid that is then made scrollable. Each control reads and writes the model only through bindings
 * and the model's command, so the controller holds no state of its own. The Add helpers each
 * append rows to the same grid, so the order of the calls in OnInitialized is the order on screen.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
    /// <summary>
    /// Controller for payday updating.
    /// </summary>
    [Activity(Name = "com.dorladex.android.paydays.UpdatePaydayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class UpdatePaydayController : DorladexController, IInputController
    {
        /// <summary>
        /// A new UpdatePaydayController instance.
        /// </summary>
        public UpdatePaydayController() : base(new UpdatePaydayViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            // IsReady is inverted before it reaches the indicator, so the busy indicator shows
            // exactly while the model is not ready.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());
            Title = Strings.UpdatePaydayTitle;
            var page = new RootGrid();
            AddHeader(page);
            page.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormal,
                Text = Strings.UpdatePaydayDescription,
                TextAlignment = MBTextAlignment.Center,
            });
            // A fixed row with no control is a blank gap of that height between two sections.
            page.Add(MBGridSizing.Fixed, 20);
            AddNickname(page);
            page.Add(MBGridSizing.Fixed, 20);
            AddNotifications(page);
            page.Add(MBGridSizing.Fixed, 30);
            AddSubmit(page);
            AddScrollableRootGrid(page, true, null);
        }

        private void AddHeader(VerticalGrid content)
        {
            var host = new VerticalGrid();
            host.ClipsToBounds = true;
            // The header hides while the keyboard is up, leaving room for the nickname field;
            // IsKeyboardVisible is read from this controller, not from the model.
            host.IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter());
            host.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_paydays"));
            host.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, host);
        }

        private void AddSubmit(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            // The button stays disabled until CanSubmit is true and shows its progress indicator
            // while IsBusy is true; a tap runs SubmitCommand.
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = model.SubmitCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdatePayday,
            });
        }

        private void AddNickname(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            // MaxLength is taken from the model, so the field and the model agree on the
            // nickname's limit; the two-way binding writes each edit back to Nickname.
            content.Add(MBGridSizing.Auto, new FormInputField()
            {
                TabIndex = 1,
                MaxLength = model.MaxNicknameLength,
                PlaceholderText = Strings.PaydayNickname,
                TextBinding = new Binding(model, "Nickname", BindingMode.TwoWay),
            });
        }

        private void AddNotifications(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            var options = new HorizontalGrid();
            // The whole row, label and switch together, is hidden when AreNotificationsAvailable
            // is false.
            options.IsVisibleBinding = new Binding(model, "AreNotificationsAvailable");
            options.Add(MBGridSizing.Fixed, 10);
            // Star sizing gives the label whatever width the switch and the two side gaps leave.
            options.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label()
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.PaydayNotificationsOptionName,
            });
            // The model keeps the opposite flag, so the switch is on while NotificationsDisabled
            // is false, and turning it off sets NotificationsDisabled to true.
            options.Add(MBGridSizing.Auto, new ToggleSwitch()
            {
                IsCheckedBinding = new Binding(model, "NotificationsDisabled", BindingMode.TwoWay, new InvertBooleanConverter()),
            });
            options.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, options);
        }
    }
}
