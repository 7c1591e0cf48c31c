/*
 * Lets the user enter the verification code for a username change. The column holds a header
 * image, a description from the view model, a button for changing the number, the code field and a
 * submit button. Two rows pushed to the bottom offer to resend the code or to call instead. Each
 * control only binds to or calls the view model, and the controller keeps no state of its own.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Usernames;

namespace Dorladex.Controllers.Usernames
{
	[global::Android.App.Activity(Name = "com.dorladex.android.usernames.ChangeUsernameCodeActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	class ChangeUsernameCodeController : DorladexController, IInputController
	{
		public ChangeUsernameCodeController()
			: base(new ChangeUsernameCodeViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ChangeUsernameCodeViewModel viewModel = GetViewModel<ChangeUsernameCodeViewModel>();

			Title = Strings.ChangeUsernameCodeTitle;

			// Cancel follows CanCancel instead of being always active.
			AddLeftBarButton(new NavigationBarTextButton
			{
				Command = viewModel.CancelCommand,
				IsEnabledBinding = new Binding(viewModel, "CanCancel"),
				Text = Strings.CommandCancel,
			});

			var rootGrid = new RootGrid();

			AddHeader(rootGrid);

			rootGrid.Add(MBGridSizing.Auto, new Label
			{
				Font = Controls.Fonts.FontNormal,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding(viewModel, "Description"),
			});
			rootGrid.Add(MBGridSizing.Fixed, 20);
			rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			{
				Command = viewModel.UpdateUsernameCommand,
				Font = Controls.Fonts.FontNormalBold,
				Text = Strings.VerifyCodeChangeNumber,
			});
			rootGrid.Add(MBGridSizing.Fixed, 20);
			// A phone-number input field is reused for the code. Its text is bound two-way to
			// Code, so typing updates the view model directly.
			rootGrid.Add(MBGridSizing.Auto, new FormPhoneNumberInputField
			{
				PlaceholderText = Strings.ChangeUsernameCodeVerificationCode,
				TabIndex = 1,
				TextBinding = new Binding(viewModel, "Code", BindingMode.TwoWay),
			});
			rootGrid.Add(MBGridSizing.Fixed, 20);
			rootGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
				Text = Strings.CommandChangeUsername,
			});

			// This Star row takes all the leftover height, which pushes the two resend rows to the
			// bottom of the screen.
			rootGrid.Add(MBGridSizing.Star, 1);
			rootGrid.Add(MBGridSizing.Fixed, 20);
			AddResendCode(rootGrid);
			AddResendCodeViaVoice(rootGrid);

			AddControlView(rootGrid);
		}

		void AddHeader(Grid content)
		{
			// The header hides whenever the keyboard is up. It binds to the controller's own
			// IsKeyboardVisible through an inverting converter, which frees space for the form.
			var headerGrid = new VerticalGrid
			{
				IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
			};
			headerGrid.Add(MBGridSizing.Fixed, 10);
			headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_code"));
			headerGrid.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, headerGrid);
		}

		/// <summary>
		/// Adds a centred row made of a label and an inline text button, 5 apart, that runs
		/// ResendCodeCommand. The voice variant below differs only in its strings and its command.
		/// </summary>
		void AddResendCode(VerticalGrid content)
		{
			ChangeUsernameCodeViewModel viewModel = GetViewModel<ChangeUsernameCodeViewModel>();
			var resendCodeGrid = new HorizontalGrid();
			resendCodeGrid.Add(MBGridSizing.Auto, new Label
			{
				Font = Controls.Fonts.FontNormal,
				Text = Strings.ChangeUsernameResendCode,
			});
			resendCodeGrid.Add(MBGridSizing.Fixed, 5);
			resendCodeGrid.Add(MBGridSizing.Auto, new TextButton
			{
				Command = viewModel.ResendCodeCommand,
				Font = Controls.Fonts.FontNormalBold,
				Text = Strings.CommandResend,
				TextInline = true,
			});
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, resendCodeGrid);
		}

		void AddResendCodeViaVoice(VerticalGrid content)
		{
			ChangeUsernameCodeViewModel viewModel = GetViewModel<ChangeUsernameCodeViewModel>();
			var resendCodeGrid = new HorizontalGrid();
			resendCodeGrid.Add(MBGridSizing.Auto, new Label
			{
				Font = Controls.Fonts.FontNormal,
				Text = Strings.ChangeUsernameResendViaVoice,
			});
			resendCodeGrid.Add(MBGridSizing.Fixed, 5);
			resendCodeGrid.Add(MBGridSizing.Auto, new TextButton
			{
				Command = viewModel.ResendCodeViaVoiceCommand,
				Font = Controls.Fonts.FontNormalBold,
				Text = Strings.CommandCallInstead,
				TextInline = true,
			});
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, resendCodeGrid);
		}
	}
}
