/*
 * Builds the screen for removing a PIN: a back button that cancels, an optional header image, a
 * description, and a PinInput keypad bound to RemovePinViewModel. Entered digits flow into the
 * view model's Pin through a two-way binding. The view model's IsPinInvalid is fed back to the
 * keypad. No save button is added, so the bar offers only cancel.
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
	/// Controller which allows the user to remove their PIN, typically checking for validity
	/// if necessary.
	/// </summary>
	[Activity(Name = "com.dorladex.android.pin.RemovePinActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class RemovePinController : DorladexController, IInputController
	{
		public RemovePinController()
			: base(new RemovePinViewModel())
		{
		}

		protected override void OnInitialized()
		{
			RemovePinViewModel model = GetViewModel<RemovePinViewModel>();
			Title = Strings.PinTitle;

			// Uses a back-style bar button bound to CancelCommand, where the add screen uses a
			// text button.
			AddLeftBarButton(new NavigationBarBackButton()
			{
				Command = model.CancelCommand,
				Text = Strings.CommandCancel,
			});

			RootGrid root = new RootGrid();
			AddHeader(root);

			root.Add(MBGridSizing.Auto, new Label()
			{
				Font = Fonts.FontNormal,
				Text = Strings.RemovePinDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			// Fixed 30-unit gap between the description and the keypad.
			root.Add(MBGridSizing.Fixed, 30.0f);

			// Besides the two-way Pin and PinLength, IsPinInvalid is bound so that the keypad can
			// reflect a PIN the view model rejects.
			root.Add(MBGridSizing.Auto, new PinInput()
			{
				ButtonBackgroundPressColor = Colors.PinInputGrayButtonBackgroundPress,
				ButtonBorderColor = Colors.PinInputGrayButtonBorder,
				ButtonTextColor = Colors.PinInputGrayButtonText,
				DotBorderColor = Colors.PinInputGrayDotBorder,
				DotFillColor = Colors.PinInputGrayDotFill,
				IsPinInvalidBinding = new Binding(model, "IsPinInvalid"),
				PinBinding = new Binding(model, "Pin", BindingMode.TwoWay),
				PinLengthBinding = new Binding(model, "PinLength"),
			});
			
			AddScrollableRootGrid(root);
		}

		private void AddHeader(VerticalGrid content)
		{
			// The header is shown only on tall devices, as on the add-PIN screen.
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
