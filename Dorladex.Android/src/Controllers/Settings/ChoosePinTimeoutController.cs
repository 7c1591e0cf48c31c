/*
 * Hosts a portrait-only picker for the PIN timeout. It creates a ChoosePinTimeoutViewModel and, on
 * initialization, passes it to the shared picker setup with a converter that turns each timeout
 * into display text. It then runs the base initialization.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Settings;

namespace Dorladex.Controllers.Settings
{
	[Activity(Name = "com.dorladex.android.settings.ChoosePinTimeoutActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	class ChoosePinTimeoutController : SimplePickerController
	{
		public ChoosePinTimeoutController()
			: base(new ChoosePinTimeoutViewModel())
		{
		}

		protected override void OnInitialized()
		{
			// Model

			var viewModel = GetViewModel<ChoosePinTimeoutViewModel>();

			// Identifier

			InitializePicker(viewModel, new PinTimeoutToStringConverter(), Dorladex.Resources.Strings.PinTimeoutAskFor);

			// Base

			base.OnInitialized();
		}
	}
}
