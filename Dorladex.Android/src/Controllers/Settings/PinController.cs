/*
 * Builds the PIN settings page from PinViewModel as a padded, scrollable column of three sections.
 * A notice with an add-phone-number button shows while a PIN is unavailable, and a header shows
 * while it is available. Below them sits a form of options. The form binds the PIN, biometrics and
 * payment-authentication switches two-way to the model and adds a button that opens the timeout
 * picker. Visibility and enabled states are all bindings, so the page follows the model's
 * properties without further code here.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.PinActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class PinController : DorladexController
	{
		public PinController()
			: base(new PinViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// Title

			Title = Dorladex.Resources.Strings.PinTitle;

			// Root

			var root = new RootGrid
			{
				Padding = new MBThickness(20, 0, 20, 0),
			};

			// These calls fix the top-to-bottom order of the sections. The root is handed to
			// AddScrollableRootGrid only after all of them are added.
			AddDisabled(root);
			AddHeader(root);
			AddOptions(root);
			AddScrollableRootGrid(root);
		}

		void AddDisabled(VerticalGrid content)
		{
			var viewModel = GetViewModel<PinViewModel>();

			// The inverted PinAvailable binding makes this block the complement of the header from
			// AddHeader, so exactly one of the two is visible.
			var disabled = new Border
			{
				BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
				Corners = MBCorners.None,
				IsVisibleBinding = new Binding(viewModel, PinViewModel.PropertyPinAvailable, new InvertBooleanConverter()),
				Padding = new MBThickness(20, 15, 20, 15),
			};

			var disabledContent = new VerticalGrid();

			disabledContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pin"));
			disabledContent.Add(MBGridSizing.Fixed, 20);
			disabledContent.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
				Text = Dorladex.Resources.Strings.PinDisabledDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			disabledContent.Add(MBGridSizing.Fixed, 10);
			disabledContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
			{
				Command = viewModel.RegisterCommand,
				Font = Fonts.FontNormalBold,
				Text = Dorladex.Resources.Strings.CommandAddPhoneNumber,
			});

			disabled.AddControlView(disabledContent);
			content.Add(MBGridSizing.Auto, disabled);
		}

		void AddHeader(VerticalGrid content)
		{
			var viewModel = GetViewModel<PinViewModel>();

			var header = new VerticalGrid
			{
				IsVisibleBinding = new Binding(viewModel, PinViewModel.PropertyPinAvailable),
			};

			header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pin"));
			header.Add(MBGridSizing.Fixed, 20);
			header.Add(MBGridSizing.Auto, new Label
			{
				Font = Fonts.FontNormal,
				Padding = new MBThickness(0, 20, 0, Paddings.PageRight),
				Text = Dorladex.Resources.Strings.PinDescription,
				TextAlignment = MBTextAlignment.Center,
			});

			content.Add(MBGridSizing.Auto, header);
		}

		void AddOptions(VerticalGrid content)
		{
			var viewModel = GetViewModel<PinViewModel>();

			var options = new FormGrid();

			// The PIN switch is disabled rather than hidden while a PIN is unavailable, and its
			// On/Off text reads the same property as its checked state.
			options.Add(MBGridSizing.Auto,
				new FormToggleSwitch
				{
					IsCheckedBinding = new Binding(viewModel, PinViewModel.PropertyPinEnabled, BindingMode.TwoWay),
					IsEnabledBinding = new Binding(viewModel, PinViewModel.PropertyPinAvailable),
					PlaceholderText = Dorladex.Resources.Strings.PinOptionName,
					TextBinding = new Binding(viewModel, PinViewModel.PropertyPinEnabled, new OnOffConverter()),
				});

			// Unlike the switches, the timeout row is hidden entirely while the PIN is off.
			options.Add(MBGridSizing.Auto,
				new FormButton
				{
					Command = viewModel.ChoosePinTimeoutCommand,
					IsVisibleBinding = new Binding(viewModel, PinViewModel.PropertyPinEnabled),
					PlaceholderText = Dorladex.Resources.Strings.PinTimeoutAskFor,
					TextBinding = new Binding(viewModel, PinViewModel.PropertyPinTimeoutText),
				});

			// This row shows only on devices that support biometrics. Like the PIN switch, it is
			// enabled by PinAvailable, not PinEnabled, and its label comes from the model so it
			// can name the biometric kind.
			options.Add(MBGridSizing.Auto,
				new FormToggleSwitch
				{
					IsCheckedBinding = new Binding(viewModel, PinViewModel.PropertyBiometricsEnabled, BindingMode.TwoWay),
					IsEnabledBinding = new Binding(viewModel, PinViewModel.PropertyPinAvailable),
					IsVisibleBinding = new Binding(viewModel, PinViewModel.PropertyBiometricsSupported),
					PlaceholderTextBinding = new Binding(viewModel, PinViewModel.PropertyBiometricsName),
					TextBinding = new Binding(viewModel, PinViewModel.PropertyBiometricsEnabled, new OnOffConverter()),
				});

			// Payment authentication can be changed only while the PIN is enabled. Its On/Off text
			// is read from PaymentAuthenticationRequiredDisplay, not from the property the switch
			// writes.
			options.Add(MBGridSizing.Auto,
				new FormToggleSwitch
				{
					IsCheckedBinding = new Binding(viewModel, PinViewModel.PropertyPaymentAuthenticationRequired, BindingMode.TwoWay),
					IsEnabledBinding = new Binding(viewModel, PinViewModel.PropertyPinEnabled),
					PlaceholderTextBinding = new Binding(viewModel, PinViewModel.PropertyPaymentAuthenticationRequiredName),
					TextBinding = new Binding(viewModel, PinViewModel.PropertyPaymentAuthenticationRequiredDisplay, new OnOffConverter()),
				});

			// The 30-unit gap separates the form from whichever header block is visible.
			content.Add(MBGridSizing.Fixed, 30);
			content.Add(MBGridSizing.Auto, options);
		}
	}
}
