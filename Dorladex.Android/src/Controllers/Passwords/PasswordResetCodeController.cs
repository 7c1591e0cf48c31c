/*
 * Builds the second of two password-reset steps, where the user enters the received code and a new
 * password. The constructor gives a new PasswordResetCodeViewModel to the base, and each method
 * here fetches it again with GetViewModel, so all text, commands and state come from that one
 * instance. OnInitialized stacks a header that hides while the keyboard is up, the code and
 * password fields, a submit button, and two resend rows pushed to the bottom by a star row. Cancel
 * can come from the bar button or the physical back button, and both depend on the view model's
 * CanCancel.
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
	[Activity(Name = "com.dorladex.android.passwords.PasswordResetCodeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	sealed class PasswordResetCodeController : DorladexController, IEntryPointController, IInputController
	{
		public PasswordResetCodeController() : base(new PasswordResetCodeViewModel()) { }

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<PasswordResetCodeViewModel>();
			Title = Strings.PasswordResetCodeTitle;
			// Step 2 of 2 marks this as the final step; PasswordResetController sets step 1 of 2.
			TitleStep = 2;
			TitleSteps = 2;

			// The bar's back button runs CancelCommand instead of plain navigation, and it is
			// hidden while CanCancel is false.
			AddLeftBarButton(new NavigationBarBackButton
			                 {
				                 Command = viewModel.CancelCommand,
				                 IsVisibleBinding = new Binding(viewModel, nameof(viewModel.CanCancel)),
				                 Text = Strings.CommandCancel,
			                 });

			var content = new RootGrid();
			// The header is added first so it sits above the description.
			AddHeader(content);

			content.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.PasswordResetCodeDescription, TextAlignment = MBTextAlignment.Center });
			content.Add(MBGridSizing.Fixed, 20);

			// Code entry uses the number pad and is capped at the view model's MaxCodeLength.
			// IsDismissedOnMaxLength is turned on for this field only.
			content.Add(MBGridSizing.Auto, new FormInputField
			                               {
				                               KeyboardType = MBKeyboardType.NumberPad,
				                               MaxLength = viewModel.MaxCodeLength,
				                               IsDismissedOnMaxLength = true,
				                               PlaceholderText = Strings.PasswordResetCodeName,
				                               TabIndex = 1,
				                               TextBinding = new Binding(viewModel, nameof(viewModel.Code), BindingMode.TwoWay),
			                               });
			// The new password is masked and capped at MaxPasswordLength. It binds both ways to
			// Password, and Done on its return key marks it as the last input.
			content.Add(MBGridSizing.Auto, new FormInputField
			                               {
				                               IsPassword = true,
				                               IsSensitive = true,
				                               MaxLength = viewModel.MaxPasswordLength,
				                               PlaceholderText = Strings.PasswordResetNewPassword,
				                               ReturnKeyType = MBReturnKeyType.Done,
				                               TabIndex = 2,
				                               TextBinding = new Binding(viewModel, nameof(viewModel.Password), BindingMode.TwoWay),
			                               });

			content.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
			                                                        {
				                                                        Command = viewModel.SubmitCommand,
				                                                        IsEnabledBinding = new Binding(viewModel, nameof(viewModel.CanSubmit)),
				                                                        IsProgressVisibleBinding = new Binding(viewModel, nameof(viewModel.IsBusy)),
				                                                        Text = Strings.CommandSaveNewPassword,
			                                                        });

			content.Add(MBGridSizing.Fixed, 20);
			// The star row takes spare height, so both resend rows sit at the bottom of the screen
			// with a 5-unit gap between them.
			content.Add(MBGridSizing.Star, 1);
			AddResendCode(content);
			content.Add(MBGridSizing.Fixed, 5);
			AddResendCodeViaVoice(content);

			AddScrollableRootGrid(content);
		}

		/// <summary>
		/// The hardware back key follows the same rule as the bar button: CancelCommand runs only
		/// when CanCancel is true. Otherwise this method does nothing and does not call the base.
		/// </summary>
		protected override void OnPhysicalBackButtonPressed()
		{
			var viewModel = GetViewModel<PasswordResetCodeViewModel>();

			if (viewModel.CanCancel)
			{
				viewModel.CancelCommand.Execute(null);
			}
		}

		/// <summary>
		/// The header image gets its own grid whose visibility binds to the controller's
		/// IsKeyboardVisible through InvertBooleanConverter, so the header shows only while the
		/// keyboard is hidden.
		/// </summary>
		private void AddHeader(VerticalGrid content)
		{
			var layout = new VerticalGrid
			                   {
				                   ClipsToBounds = true,
				                   IsVisibleBinding = new Binding(this, nameof(IsKeyboardVisible), new InvertBooleanConverter()),
			                   };

			layout.Add(MBGridSizing.Fixed, 10);
			layout.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_code"));
			layout.Add(MBGridSizing.Fixed, 20);

			content.Add(MBGridSizing.Auto, layout);
		}

		/// <summary>
		/// Builds one centred row of a label, a 5-unit gap and an inline text button bound to
		/// ResendCodeCommand.
		/// </summary>
		private void AddResendCode(VerticalGrid content)
		{
			var viewModel = GetViewModel<PasswordResetCodeViewModel>();
			var layout = new HorizontalGrid();

			layout.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.PasswordResetResend });
			layout.Add(MBGridSizing.Fixed, 5);
			layout.Add(MBGridSizing.Auto, new TextButton
			                              {
				                              Command = viewModel.ResendCodeCommand,
				                              Font = Fonts.FontNormalBold,
				                              Text = Strings.CommandResend,
				                              TextInline = true,
			                              });

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, layout);
		}

		/// <summary>
		/// Same layout as AddResendCode, but the button runs ResendCodeViaVoiceCommand and uses the
		/// call-instead text.
		/// </summary>
		private void AddResendCodeViaVoice(VerticalGrid content)
		{
			var viewModel = GetViewModel<PasswordResetCodeViewModel>();
			var layout = new HorizontalGrid();

			layout.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.PasswordResetResendViaVoice });
			layout.Add(MBGridSizing.Fixed, 5);
			layout.Add(MBGridSizing.Auto, new TextButton
			                              {
				                              Command = viewModel.ResendCodeViaVoiceCommand,
				                              Font = Fonts.FontNormalBold,
				                              Text = Strings.CommandCallInstead,
				                              TextInline = true,
			                              });

			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, layout);
		}
	}
}
