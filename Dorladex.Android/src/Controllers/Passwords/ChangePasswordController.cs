/*
 * Builds the change-password screen as an Android activity. The constructor hands a new
 * ChangePasswordViewModel to the base controller, and OnInitialized fetches it back to bind every
 * control. Two masked fields push the old and new passwords into the view model both ways. The
 * submit button takes its enabled state from CanSubmit and its spinner from IsBusy, so checking
 * and submitting are left to the view model's commands. A weighted row pushes the reset-password
 * link to the bottom before the grid goes to AddScrollableRootGrid.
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
	[Activity(Name = "com.dorladex.android.passwords.ChangePasswordActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	sealed class ChangePasswordController : DorladexController, IInputController
	{
		public ChangePasswordController() : base(new ChangePasswordViewModel()) {}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<ChangePasswordViewModel>();
			// The controller-wide busy indicator is switched off; progress shows on the submit
			// button instead, through its IsBusy binding.
			IsBusyIndicatorEnabled = false;
			Title = Strings.ChangePasswordTitle;

			var content = new RootGrid();

			content.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.ChangePasswordDescription, TextAlignment = MBTextAlignment.Center });
			// Fixed 20-unit rows act as vertical gaps between the description, the fields and the
			// button.
			content.Add(MBGridSizing.Fixed, 20);

			// Both password fields share the view model's AutoFillCommand and IsAutoFillEnabled
			// binding. TabIndex 1 and then 2 moves focus from the old password to the new one.
			content.Add(MBGridSizing.Auto, new FormInputField
			                               {
				                               AutoFillCommand = viewModel.AutoFillCommand,
				                               IsAutoFillEnabledBinding = new Binding(viewModel, nameof(viewModel.IsAutoFillEnabled)),
				                               IsPassword = true,
				                               IsSensitive = true,
				                               PlaceholderText = Strings.ChangePasswordOldPassword,
				                               TabIndex = 1,
				                               TextBinding = new Binding(viewModel, nameof(viewModel.OldPassword), BindingMode.TwoWay),
			                               });
			// Only this second field sets ReturnKeyType to Done, since it is the last input before
			// submitting.
			content.Add(MBGridSizing.Auto, new FormInputField
			                               {
				                               AutoFillCommand = viewModel.AutoFillCommand,
				                               IsAutoFillEnabledBinding = new Binding(viewModel, nameof(viewModel.IsAutoFillEnabled)),
				                               IsPassword = true,
				                               IsSensitive = true,
				                               PlaceholderText = Strings.ChangePasswordNewPassword,
				                               ReturnKeyType = MBReturnKeyType.Done,
				                               TabIndex = 2,
				                               TextBinding = new Binding(viewModel, nameof(viewModel.NewPassword), BindingMode.TwoWay),
			                               });

			content.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			                               {
				                               Command = viewModel.SubmitCommand,
				                               IsEnabledBinding = new Binding(viewModel, nameof(viewModel.CanSubmit)),
				                               IsProgressVisibleBinding = new Binding(viewModel, nameof(viewModel.IsBusy)),
				                               Text = Strings.CommandChangePassword,
			                               });
			// A star row with weight 1 takes the leftover height, so the reset-password link sits
			// at the bottom when the content is shorter than the screen.
			content.Add(MBGridSizing.Star, 1);
			content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = viewModel.ResetPasswordCommand, Font = Fonts.FontNormalBold, Text = Strings.SignInResetPassword });

			AddScrollableRootGrid(content);
		}
	}
}
