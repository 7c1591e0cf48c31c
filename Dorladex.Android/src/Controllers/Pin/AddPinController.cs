/*
 * Builds the PIN creation screen: cancel and save bar buttons, an optional header image, a
 * description, and a PinInput keypad. The keypad writes the entered digits into
 * AddPinViewModel.Pin through a two-way binding. Save is enabled only while the view model's
 * CanSubmit is true. The rows are stacked in a RootGrid that is handed over as a scrollable root.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Pin;

namespace Dorladex.Controllers.Pin
{
	/// <summary>
	/// Controller which allows the user to create a PIN.
	/// </summary>
	[Activity(Name = "com.dorladex.android.pin.AddPinActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class AddPinController : DorladexController, IInputController
	{
		public AddPinController()
			: base(new AddPinViewModel())
		{
		}

		protected override void OnInitialized()
		{
			AddPinViewModel model = GetViewModel<AddPinViewModel>();

			Title = Strings.PinTitle;

			AddLeftBarButton(new NavigationBarTextButton()
			{
				Command = model.CancelCommand,
				Text = Strings.CommandCancel,
			});

			AddRightBarButton(new NavigationBarTextButton()
			{
				Command = model.SaveCommand,
				IsEnabledBinding = new Binding(model, "CanSubmit"),
				Text = Strings.CommandSave,
			});

			RootGrid root = new RootGrid();
			AddHeader(root);

			root.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.AddPinDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			// Fixed 30-unit gap between the description and the keypad.
			root.Add(MBGridSizing.Fixed, 30.0f);
			
			// The two-way Pin binding carries typed digits to the view model, and PinLength is
			// read from the view model rather than fixed here.
			root.Add(MBGridSizing.Auto, new PinInput()
			{
				ButtonBackgroundPressColor = Colors.PinInputGrayButtonBackgroundPress,
				ButtonBorderColor = Colors.PinInputGrayButtonBorder,
				ButtonTextColor = Colors.PinInputGrayButtonText,
				DotBorderColor = Colors.PinInputGrayDotBorder,
				DotFillColor = Colors.PinInputGrayDotFill,
				PinBinding = new Binding(model, "Pin", BindingMode.TwoWay),
				PinLengthBinding = new Binding(model, "PinLength"),
			});
			
			AddScrollableRootGrid(root);
		}

		private void AddHeader(VerticalGrid content)
		{
			// The header image and its 20-unit gap are added only on tall devices; on other
			// devices the description is the first row.
			if (DeviceInfo.IsTall)
			{
				VerticalGrid headerContent = new VerticalGrid();
				headerContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pin"));
				headerContent.Add(MBGridSizing.Fixed, 20.0f);
				content.Add(MBGridSizing.Auto, headerContent);
			}
		}
	}
}
