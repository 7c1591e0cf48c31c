/*
 * Picks one of two start layouts depending on whether the view model reports arriving from
 * sign-out, then gives the chosen view the same bindings and commands. Both views receive a zip
 * code bound two-way, the CanSubmit and IsOperationPending state, the sign-in and sign-up
 * commands, and the controller's own IsKeyboardVisible value. The constructor turns off the entry
 * animation, sets a fade on exit and hides the navigation bar before the screen is built.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.StartActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class StartController : DorladexController, IEntryPointController
    {
        // Constructors
        public StartController()
                : base(new StartViewModel())
        {
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.None;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            StartViewModel viewModel = GetViewModel<StartViewModel>();
            // IsFromSignOut selects StartPlainView and any other case gets StartUpsellView. The
            // two initializers are identical, so a change to one usually needs the same change in
            // the other.
            if (viewModel.IsFromSignOut)
            {
                // IsKeyboardVisible is bound to this controller rather than to the view model, so
                // the view follows the controller's own keyboard state.
                StartPlainView startPlainView = new StartPlainView
                {
                    CanSubmitBinding = new Binding(viewModel, "CanSubmit"),
                    IsKeyboardVisibleBinding = new Binding(this, "IsKeyboardVisible"),
                    IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                    MaxLength = viewModel.ZipCodeMaxLength,
                    SignInCommand = viewModel.SignInCommand,
                    SignUpCommand = viewModel.SignUpCommand,
                    ZipCodeBinding = new Binding(viewModel, "ZipCode", BindingMode.TwoWay)
                };
                AddControlView(startPlainView);
            }
            else
            {
                StartUpsellView startUpsellView = new StartUpsellView
                {
                    CanSubmitBinding = new Binding(viewModel, "CanSubmit"),
                    IsKeyboardVisibleBinding = new Binding(this, "IsKeyboardVisible"),
                    IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                    MaxLength = viewModel.ZipCodeMaxLength,
                    SignInCommand = viewModel.SignInCommand,
                    SignUpCommand = viewModel.SignUpCommand,
                    ZipCodeBinding = new Binding(viewModel, "ZipCode", BindingMode.TwoWay)
                };

                AddControlView(startUpsellView);
            }
        }
    }
}
