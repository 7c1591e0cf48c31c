/*
 * Builds PIN entry as a sticky popup in gray colors, bound to a new EnterPinPopupViewModel. Unlike
 * EnterPinController it has no biometrics binding. Its visible close button runs the view model's
 * CancelCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels.Pin;

namespace Dorladex.Controllers.Pin
{
	using Resources = Dorladex.Resources.Strings;
	sealed class EnterPinPopup : DorladexPopup
	{
		public EnterPinPopup() : base(new EnterPinPopupViewModel()) {}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<EnterPinPopupViewModel>();
			var content = new RootGrid();

			// The header image shows only on tall devices; other screens start straight at the
			// label.
			if (DeviceInfo.IsTall)
			{
				content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pin"));
				content.Add(MBGridSizing.Fixed, 30);
			}

			var vertical = new VerticalGrid();
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label { Font = Fonts.FontMediumLarge, Text = Resources.EnterPin, TextColor = Colors.PinInputGrayButtonText });
			vertical.Add(MBGridSizing.Fixed, 30);
			// Every button and dot color is set to the gray palette. The PIN still binds both
			// ways, and the invalid state and length come from the view model.
			vertical.Add(MBGridSizing.Auto, new PinInput
			         {
				         ButtonBorderColor = Colors.PinInputGrayDotBorder,
				         ButtonTextColor = Colors.PinInputGrayButtonText,
				         ButtonBackgroundPressColor = Colors.PinInputGrayButtonBackgroundPress,
				         DotBorderColor = Colors.PinInputGrayDotBorder,
				         DotFillColor = Colors.PinInputGrayDotFill,
				         IsPinInvalidBinding = new Binding(viewModel, nameof(viewModel.IsPinInvalid)),
				         PinBinding = new Binding(viewModel, nameof(viewModel.Pin), BindingMode.TwoWay),
				         PinLengthBinding = new Binding(viewModel, nameof(viewModel.PinLength)),
			         });

			content.Add(MBGridSizing.Auto, vertical);

			var popup = new SimplePopupOverlay
			            {
				            CancelCommand = viewModel.CancelCommand,
				            CloseColor = Colors.PinInputGrayButtonText,
				            ClosePressColor = Colors.PinInputGrayButtonBackgroundPress,
				            IsCloseVisible = true,
				            IsSticky = true,
			            };
			// The grid goes into the overlay through AddContent, and then the overlay becomes the
			// popup's control view.
			popup.AddContent<MBGrid>(content);
			AddControlView(popup);
		}
	}
}
