/*
 * Builds a portrait-only form where the user enters a biller name and a website and sends them
 * with the view model's SendCommand. Every control binds to AddAccountSyncHelpViewModel. The two
 * text fields write back through two-way bindings to BillerName and Website, and the send button
 * is enabled by CanSubmit and shows progress while IsBusy is true.
 */
namespace Dorladex.Controllers.Accounts
{
	using Android.App;
	using Android.Content.PM;
	using Data;
	using Resources;
	using ViewModels.Accounts;

	[Activity(Name = "com.dorladex.android.accounts.AddAccountSyncHelpActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class AddAccountSyncHelpController : DorladexController, IInputController
	{
		public AddAccountSyncHelpController() : base(new AddAccountSyncHelpViewModel())
		{
		}

		protected override void OnInitialized()
		{
			var vm = GetViewModel<AddAccountSyncHelpViewModel>();

			// The page's busy indicator is bound to IsReady through InvertBooleanConverter, so its
			// state is tied to IsReady and not set directly.
			IsBusyIndicatorEnabledBinding = new Binding(vm, "IsReady", new InvertBooleanConverter());
			Title = Strings.SuggestNewServiceTitle;

			var content = new Controls.RootGrid();
			content.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Center, new Controls.ImageView { ImageBinding = new Binding(vm, "AccountType", new AccountTypeToHeaderImageConverter()) });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			content.Add(Controls.MBGridSizing.Auto, new Controls.Label { Font = Controls.Fonts.FontNormal, TextAlignment = Controls.MBTextAlignment.Center, TextBinding = new Binding(vm, "Description") });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			content.Add(Controls.MBGridSizing.Auto, new Controls.FormInputField { PlaceholderText = Strings.ChooseServiceBillerName, TabIndex = 1, TextBinding = new Binding(vm, "BillerName", BindingMode.TwoWay) });
			// With TabIndex values 1 and 2, focus moves from the name field to this website field,
			// which uses a URL keyboard and a Done return key.
			content.Add(Controls.MBGridSizing.Auto, new Controls.FormInputField { KeyboardType = Controls.MBKeyboardType.Url, PlaceholderText = Strings.ChooseServiceWebsite, ReturnKeyType = Controls.MBReturnKeyType.Done, TabIndex = 2, TextBinding = new Binding(vm, "Website", BindingMode.TwoWay) });
			content.Add(Controls.MBGridSizing.Fixed, 20);
			content.Add(Controls.MBGridSizing.Auto, Controls.MBGridAlignment.Stretch, new Controls.Button(Controls.MBButtonStyle.Theme) { Command = vm.SendCommand, IsEnabledBinding = new Binding(vm, "CanSubmit"), IsProgressVisibleBinding = new Binding(vm, "IsBusy"), Text = Strings.CommandSendSuggestion });

			AddScrollableRootGrid(content, true, null);
		}
	}
}
