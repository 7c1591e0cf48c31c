/*
 * Builds the form an authenticated user fills in to reset their password: a numeric code, a new
 * password, a submit button, and links to resend the code or to get it by voice call. Every field,
 * button and visibility flag binds to one PasswordResetAuthenticatedViewModel. The controller
 * itself adds only the layout and the cancel button, handles the physical back button, and hides
 * the header image while its IsKeyboardVisible property is true.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controllers;
using Dorladex.Controllers.Passwords;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Passwords;
using ViewModel = Dorladex.ViewModels.ViewModel;


namespace Dorladex.Controllers.Passwords
{
    /// <summary>Controller that shows the user how to reset their password when authenticated.</summary>
    [Activity (Name = "com.dorladex.android.passwords.PasswordResetAuthenticatedActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class PasswordResetAuthenticatedController : DorladexController, IInputController
    {
        public PasswordResetAuthenticatedController() : base (new PasswordResetAuthenticatedViewModel())
        {
        }

        protected override void OnInitialized()
        {
            PasswordResetAuthenticatedViewModel model = GetViewModel<PasswordResetAuthenticatedViewModel>();

            Title = Strings.PasswordResetAuthenticatedTitle;

            // Cancel is enabled only while CanCancel is true; the physical back button follows the
            // same flag.
            AddLeftBarButton(new NavigationBarTextButton() { Command = model.CancelCommand, IsEnabledBinding = new Binding(model, "CanCancel"), Text = Strings.CommandCancel });

            // The whole form stays hidden until IsReady is true.
            var content_ = new RootGrid() { IsVisibleBinding = new Binding(model, "IsReady") };

            AddHeader(content_);

                content_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.PasswordResetAuthenticatedDescription, TextAlignment = MBTextAlignment.Center });
                content_.Add(MBGridSizing.Fixed, 20);

                // The code field uses a number pad and is capped at the view model's
                // MaxCodeLength, with IsDismissedOnMaxLength set; TabIndex 1 and 2 put it before
                // the password field.
                content_.Add(MBGridSizing.Auto, new FormInputField()
                {
                    KeyboardType = MBKeyboardType.NumberPad,
                    MaxLength = model.MaxCodeLength,
                    IsDismissedOnMaxLength = true,
                    PlaceholderText = Strings.PasswordResetCodeName,
                    TabIndex = 1,
                    TextBinding = new Binding(model, "Code", BindingMode.TwoWay)
                });

                // The password length cap also comes from the view model, so both limits are set
                // in one place.
                content_.Add(MBGridSizing.Auto, new FormInputField()
                {
                    IsPassword = true,
                    IsSensitive = true,
                    MaxLength = model.MaxPasswordLength,
                    PlaceholderText = Strings.PasswordResetNewPassword,
                    ReturnKeyType = MBReturnKeyType.Done,
                    TabIndex = 2,
                    TextBinding = new Binding(model, "Password", BindingMode.TwoWay)
                });

                content_.Add(MBGridSizing.Fixed, 20);

                // Enabled state and the progress indicator are separate bindings, so whether the
                // button is disabled while IsBusy is true depends on CanSubmit.
                content_.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
                {
                    Command = model.SubmitCommand,
                    IsEnabledBinding = new Binding(model, "CanSubmit"),
                    IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                    Text = Strings.CommandSaveNewPassword
                });

                content_.Add(MBGridSizing.Fixed, 20);
                // The Star row takes the leftover height, so the two resend links sit below it at
                // the bottom of the grid.
                content_.Add(MBGridSizing.Star, 1);

                AddResendCode(content_);
                content_.Add(MBGridSizing.Fixed, 5);
                AddResendCodeViaVoice(content_);

            AddScrollableRootGrid(content_, true);
        }

        /// <summary>
        /// Back cancels only when CanCancel is true; otherwise the press is ignored, and the base
        /// handler is not called in either case.
        /// </summary>
        protected override void OnPhysicalBackButtonPressed()
        {
            PasswordResetAuthenticatedViewModel model = GetViewModel<PasswordResetAuthenticatedViewModel>();
            if (model.CanCancel)
                model.CancelCommand.Execute(null);
        }

        private void AddHeader(VerticalGrid content)
        {
            // The header binds to this controller's IsKeyboardVisible through an inverting
            // converter, so it is hidden while the keyboard is shown.
            var view_ = new VerticalGrid() { ClipsToBounds = true, IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()) };

            view_.Add(MBGridSizing.Fixed, 10);
            view_.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_code"));
            view_.Add(MBGridSizing.Fixed, 20);

            content.Add(MBGridSizing.Auto, view_);
        }

        /// <summary>
        /// A centered row with a label, a 5-unit gap and an inline button that runs
        /// ResendCodeCommand.
        /// </summary>
        private void AddResendCode(VerticalGrid content)
        {
            PasswordResetAuthenticatedViewModel model = GetViewModel<PasswordResetAuthenticatedViewModel>();

            var view_ = new HorizontalGrid();
            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.PasswordResetResend });
            view_.Add(MBGridSizing.Fixed, 5);
            view_.Add(MBGridSizing.Auto, new TextButton() { Command = model.ResendCodeCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandResend, TextInline = true });

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, view_);
        }

        /// <summary>
        /// Same layout as the resend row, but the button runs ResendCodeViaVoiceCommand.
        /// </summary>
        private void AddResendCodeViaVoice(VerticalGrid content)
        {
            PasswordResetAuthenticatedViewModel model = GetViewModel<PasswordResetAuthenticatedViewModel>();

            var view_ = new HorizontalGrid();
            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.PasswordResetResendViaVoice });
            view_.Add(MBGridSizing.Fixed, 5);
            view_.Add(MBGridSizing.Auto, new TextButton() { Command = model.ResendCodeViaVoiceCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandCallInstead, TextInline = true });

            content.Add(MBGridSizing.Auto, MBGridAlignment.Center, view_);
        }
    }
}
