/*
 * Builds the sound settings screen: a header image, a centred description and two toggle switches
 * for sounds and vibrations, stacked in a root grid that is made scrollable. Each switch reads and
 * writes one boolean on the SoundsViewModel created in the constructor.
 */
namespace Dorladex.Controllers.Settings
{
    using Android.App;
    using Android.Content.PM;

    using Dorladex.Controls;
    using Dorladex.Data;
    using Dorladex.ViewModels.Settings;

    using Strings = Dorladex.Resources.Strings;

    /// <summary>
    /// Implements a screen controller to manage sound settings.
    /// </summary>
    [Activity(Name = "com.dorladex.android.settings.SoundsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class SoundsController : DorladexController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundsController"/> class.
        /// </summary>
        public SoundsController()
            : base(new SoundsViewModel())
        {
        }

        /// <summary>
        /// Performs custom initialization.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<SoundsViewModel>();

            Title = Strings.SoundsTitle;

            // Layout the root grid.
            var root = new RootGrid();

            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_sounds"));
            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Text = Strings.SoundsDescription, TextAlignment = MBTextAlignment.Center });
            root.Add(MBGridSizing.Fixed, 30);
            // IsChecked binds two-way, so flipping the switch writes SoundsEnabled back to the
            // view model. The text binds to that same property through OnOffConverter, so the
            // shown label is derived from the setting and not set here.
            root.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "SoundsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.SoundsOptionName,
                    TextBinding = new Binding(viewModel, "SoundsEnabled", new OnOffConverter())
                });
            // Same pattern as the sounds switch, but for VibrationsEnabled. No fixed gap separates
            // the two switches.
            root.Add(
                MBGridSizing.Auto,
                new FormToggleSwitch
                {
                    IsCheckedBinding = new Binding(viewModel, "VibrationsEnabled", BindingMode.TwoWay),
                    PlaceholderText = Strings.VibrationOptionName,
                    TextBinding = new Binding(viewModel, "VibrationsEnabled", new OnOffConverter())
                });

            AddScrollableRootGrid(root, true);
        }
    }
}
