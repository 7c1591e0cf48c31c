/*
 * Shows the sign-in form: a phone-number username field and a password field bound two-way to
 * SignInViewModel, a submit button, and a line offering a new password. Typed text flows into the
 * view model through the bindings. The view model's CanSubmit and IsBusy values flow back to
 * enable the submit button and show its progress. The help button in the navigation bar and every
 * other action run view model commands, so the controller itself holds only layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.SignInActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class SignInController : DorladexController, IPopupController
    {
        // Constructors
        public SignInController()
                : base(new SignInViewModel())
        {
            CanShowDeepLinkOrNotificationPopup = false;
            // The screen-wide busy indicator is off, and progress appears only on the submit
            // button through its IsBusy binding.
            IsBusyIndicatorEnabled = false;
            Title = Strings.SignInTitle;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            SignInViewModel viewModel = GetViewModel<SignInViewModel>();
            AddRightBarButton(new NavigationBarTextButton
            {
                Command = viewModel.HelpCommand,
                Id = "navbutton-help",
                Text = Strings.CommandHelp
            });

            RootGrid inputGrid = new RootGrid();
            // TabIndex 1 and 2 move focus from username to password. Both fields share
            // AutoFillCommand and the IsAutoFillEnabled binding, so autofill is switched on or off
            // for them together.
            inputGrid.Add(MBGridSizing.Auto, new FormPhoneNumberInputField
            {
                AutoFillCommand = viewModel.AutoFillCommand,
                Id = "input-username",
                IsAutoFillEnabledBinding = new Binding(viewModel, "IsAutoFillEnabled"),
                MaxLength = viewModel.MaxUsernameLength,
                PlaceholderText = Strings.SignInUsername,
                TabIndex = 1,
                TextBinding = new Binding(viewModel, "Username", BindingMode.TwoWay),
                TextAutoFillType = MBTextAutoFillType.PhoneNumber
            });
            // As the last input, the password field uses Done as its return key. Its length limit
            // comes from the view model's MaxPasswordLength, just as the username uses
            // MaxUsernameLength.
            inputGrid.Add(MBGridSizing.Auto, new FormInputField
            {
                AutoFillCommand = viewModel.AutoFillCommand,
                Id = "input-password",
                IsAutoFillEnabledBinding = new Binding(viewModel, "IsAutoFillEnabled"),
                IsPassword = true,
                IsSensitive = true,
                MaxLength = viewModel.MaxPasswordLength,
                PlaceholderText = Strings.SignInPassword,
                ReturnKeyType = MBReturnKeyType.Done,
                TabIndex = 2,
                TextBinding = new Binding(viewModel, "Password", BindingMode.TwoWay),
                TextAutoFillType = MBTextAutoFillType.Password
            });
            inputGrid.Add(MBGridSizing.Fixed, 20);
            inputGrid.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Dorladex.Controls.Button(MBButtonStyle.Theme)
            {
                Command = viewModel.SignInCommand,
                Id = "button-submit",
                IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                Text = Strings.CommandSignIn
            });

            HorizontalGrid resetGrid = new HorizontalGrid();
            resetGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Id = "label-reset",
                Text = Strings.SignInResetPassword
            });
            resetGrid.Add(MBGridSizing.Fixed, 5);
            resetGrid.Add(MBGridSizing.Auto, new Dorladex.Controls.TextButton
            {
                Command = viewModel.ResetPasswordCommand,
                Font = Dorladex.Controls.Fonts.FontNormalBold,
                Id = "button-reset",
                Text = Strings.CommandGetNew,
                TextInline = true
            });

            inputGrid.Add(MBGridSizing.Fixed, 20);
            // After the 20-unit gap, this star row takes all spare height, which pushes the
            // reset-password line to the bottom when the form is shorter than the screen.
            inputGrid.Add(MBGridSizing.Star, 1);
            inputGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, resetGrid);
            AddScrollableRootGrid(inputGrid, true, null);
        }
    }
}
