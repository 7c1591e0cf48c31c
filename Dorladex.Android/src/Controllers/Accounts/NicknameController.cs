/*
 * Builds a portrait-only screen for changing an account nickname. It shows a centered description,
 * one text field two-way bound to Nickname and a button that runs SubmitCommand. The button is
 * enabled by CanSubmit and shows progress while IsBusy is true.
 */
namespace Dorladex.Controllers.Accounts
{
	using Android.App;
	using Android.Content.PM;
	using Data;
	using Resources;
	using ViewModels.Accounts;

	[Activity(Name = "com.dorladex.android.accounts.NicknameActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class NicknameController : DorladexController, IInputController
	{
		public NicknameController() : base(new NicknameViewModel())
		{
		}

		protected override void OnInitialized()
		{
			var vm = GetViewModel<NicknameViewModel>();

			// The busy indicator is tied to IsReady through InvertBooleanConverter, like the other
			// input screens.
			IsBusyIndicatorEnabledBinding = new Binding(vm, "IsReady", new InvertBooleanConverter());
			Title = Strings.NicknameTitle;

			var content = new Controls.RootGrid();
			content.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormal, Text = Strings.NicknameDescription, TextAlignment = Controls.MBTextAlignment.Center });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			// MaxLength is copied from vm.MaxNicknameLength once, while the screen is built, and
			// is not a binding, so a later change to that value does not reach the field.
			content.Add(Controls.MBGridSizing.Auto, new Controls.FormInputField { MaxLength = vm.MaxNicknameLength, PlaceholderText = Strings.AccountNickname, ReturnKeyType = Controls.MBReturnKeyType.Done, TabIndex = 1, TextBinding = new Binding(vm, "Nickname", BindingMode.TwoWay) });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			content.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Stretch, new Controls.Button(Controls.MBButtonStyle.Theme) { Command = vm.SubmitCommand, IsEnabledBinding = new Binding(vm, "CanSubmit"), IsProgressVisibleBinding = new Binding(vm, "IsBusy"), Text = Strings.CommandUpdateNickname });

			AddScrollableRootGrid(content, true, null);
		}
	}
}
