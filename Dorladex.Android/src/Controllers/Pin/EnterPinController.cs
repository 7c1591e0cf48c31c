/*
 * Shows a full-screen PIN entry with fade transitions, a hidden and transparent navigation bar, a
 * transparent status bar and back disabled. The PIN area's opacity follows IsPinInputVisible. Its
 * digits, length, invalid state and biometrics button are all bound to EnterPinViewModel.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Pin;

namespace Dorladex.Controllers.Pin
{
	using Strings = Dorladex.Resources.Strings;
	[Activity(Name = "com.dorladex.android.pin.EnterPinActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	sealed class EnterPinController : PopupController, IInputController
	{
		public EnterPinController() : base(new EnterPinViewModel())
		{
			InAnimation = DorladexControllerAnimation.Fade;
			OutAnimation = DorladexControllerAnimation.Fade;
			IsBackEnabled = false;
			IsNavigationBarHidden = true;
			IsNavigationBarTransparent = true;
			IsStatusBarTransparent = true;
		}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<EnterPinViewModel>();
			var content = new RootGrid();

			content.Add(MBGridSizing.Star, 1);
			// On short devices the logo and its extra star row are skipped, which leaves two star
			// rows that centre the PIN area.
			if (!DeviceInfo.IsShort)
			{
				content.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/logo_start_small"));
				content.Add(MBGridSizing.Star, 1);
			}

			var vertical = new VerticalGrid();
			// The PIN area fades through opacity rather than visibility, so it keeps its space in
			// the layout while IsPinInputVisible is false.
			vertical.OpacityBinding = new Binding(viewModel, nameof(viewModel.IsPinInputVisible), new BooleanToFloatConverter(1f, 0f));
			vertical.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label { Font = Fonts.FontMediumLarge, Text = Strings.EnterPin, TextColor = Colors.WhiteText });
			vertical.Add(MBGridSizing.Fixed, 30);
			// Pin binds both ways so typed digits reach the view model. PinLength sets how many
			// dots are shown, and BiometricsCommand backs the biometrics button.
			vertical.Add(MBGridSizing.Auto, new PinInput
			         {
				         IsPinInvalidBinding = new Binding(viewModel, nameof(viewModel.IsPinInvalid)),
				         IsBiometricsEnabledBinding = new Binding(viewModel, nameof(viewModel.IsBiometricsEnabled)),
				         PinBinding = new Binding(viewModel, nameof(viewModel.Pin), BindingMode.TwoWay),
				         PinLengthBinding = new Binding(viewModel, nameof(viewModel.PinLength)),
				         BiometricsCommand = viewModel.BiometricsCommand,
			         });

			content.Add(MBGridSizing.Auto, vertical);
			content.Add(MBGridSizing.Star, 1);

			AddControlView(content);
		}
	}
}
