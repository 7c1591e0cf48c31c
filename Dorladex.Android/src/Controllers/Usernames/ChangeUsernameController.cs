/*
 * Lets the user enter a new phone number as their username and submit it through SubmitCommand. A
 * header image, a description, a number field bound two-way to Username and a submit button are
 * stacked in a RootGrid. The submit button is gated by CanSubmit and shows progress while IsBusy.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Usernames;

namespace Dorladex.Controllers.Usernames
{
	[global::Android.App.Activity(Name = "com.dorladex.android.usernames.ChangeUsernameActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	class ChangeUsernameController : DorladexController, IInputController
	{
		public ChangeUsernameController()
			: base(new ChangeUsernameViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ChangeUsernameViewModel viewModel = GetViewModel<ChangeUsernameViewModel>();

			Title = Strings.ChangeUsernameTitle;

			// Cancel is enabled only while CanCancel is true.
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
				Text = Strings.ChangeUsernameDescription,
				TextAlignment = MBTextAlignment.Center,
			});
			rootGrid.Add(MBGridSizing.Fixed, 20);
			// TabIndex 1 makes this field the first in tab order.
			rootGrid.Add(MBGridSizing.Auto, new FormPhoneNumberInputField
			{
				PlaceholderText = Strings.ChangeUsernamePhoneNumber,
				TabIndex = 1,
				TextBinding = new Binding(viewModel, "Username", BindingMode.TwoWay),
			});
			rootGrid.Add(MBGridSizing.Fixed, 20);
			rootGrid.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
			{
				Command = viewModel.SubmitCommand,
				IsEnabledBinding = new Binding(viewModel, "CanSubmit"),
				IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
				Text = Strings.CommandVerifyNumber,
			});
			AddControlView(rootGrid);
		}

		void AddHeader(Grid content)
		{
			// This follows the same pattern as the code screen's header: it hides while the
			// controller's IsKeyboardVisible is true, which leaves more room when the keyboard is
			// open.
			var headerGrid = new VerticalGrid
			{
				IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter()),
			};
			headerGrid.Add(MBGridSizing.Fixed, 10);
			headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_phone"));
			headerGrid.Add(MBGridSizing.Fixed, 20);
			content.Add(MBGridSizing.Auto, headerGrid);
		}
	}
}
