/*
 * Builds the first password-reset step, where the user enters a phone-number username to ask for a
 * code. The constructor passes a new PasswordResetViewModel to the base. OnInitialized fetches it
 * to bind the field and buttons, and AddHeader adds an image that hides while the keyboard is
 * visible. A sign-up link is pushed to the bottom by a star row, and what happens on submit is
 * left to the view model's SubmitCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Passwords;

namespace Dorladex.Controllers.Passwords
{
	using Strings = Dorladex.Resources.Strings;
	[Activity(Name = "com.dorladex.android.passwords.PasswordResetActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	sealed class PasswordResetController : DorladexController, IInputController
	{
		public PasswordResetController() : base(new PasswordResetViewModel()) {}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<PasswordResetViewModel>();
			// Progress shows on the send-code button through IsBusy, so the controller's own busy
			// indicator is off.
			IsBusyIndicatorEnabled = false;
			Title = Strings.PasswordResetTitle;
			// Step 1 of 2; PasswordResetCodeController shows step 2.
			TitleStep = 1;
			TitleSteps = 2;

			var content = new RootGrid();
			AddHeader(content);

			content.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.PasswordResetDescription, TextAlignment = MBTextAlignment.Center });
			content.Add(MBGridSizing.Fixed, 20);

			// The username is typed on the phone pad into a FormPhoneNumberInputField and capped
			// at MaxUsernameLength. No TabIndex or return key is set, since this is the only
			// input.
			content.Add(MBGridSizing.Auto, new FormPhoneNumberInputField
			                               {
				                               KeyboardType = MBKeyboardType.PhonePad,
				                               MaxLength = viewModel.MaxUsernameLength,
				                               PlaceholderText = Strings.PasswordResetUsername,
				                               TextBinding = new Binding(viewModel, nameof(viewModel.Username), BindingMode.TwoWay),
			                               });

			content.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
			                                                        {
				                                                        Command = viewModel.SubmitCommand,
				                                                        IsEnabledBinding = new Binding(viewModel, nameof(viewModel.CanSubmit)),
				                                                        IsProgressVisibleBinding = new Binding(viewModel, nameof(viewModel.IsBusy)),
				                                                        Text = Strings.CommandSendCode,
			                                                        });

			// The sign-up row is built here but added only after the star row, so it ends up at
			// the bottom of the screen.
			var layout = new HorizontalGrid();
			layout.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.PasswordResetSignUp });
			layout.Add(MBGridSizing.Fixed, 5);
			layout.Add(MBGridSizing.Auto, new TextButton { Command = viewModel.SignUpCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandGetStarted, TextInline = true });

			content.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, layout);

			AddScrollableRootGrid(content);
		}

		/// <summary>
		/// Same hide-on-keyboard header as the code step, but with the phone image; the inverted
		/// IsKeyboardVisible binding hides it while typing.
		/// </summary>
		private void AddHeader(VerticalGrid content)
		{
			var layout = new VerticalGrid
			                   {
				                   ClipsToBounds = true,
				                   IsVisibleBinding = new Binding(this, nameof(IsKeyboardVisible), new InvertBooleanConverter()),
			                   };

			layout.Add(MBGridSizing.Fixed, 10);
			layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_phone"));
			layout.Add(MBGridSizing.Fixed, 20);

			content.Add(MBGridSizing.Auto, layout);
		}
	}
}
