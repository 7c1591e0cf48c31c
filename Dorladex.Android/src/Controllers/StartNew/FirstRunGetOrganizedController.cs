/*
 * Builds the first-run "get organized" screen. The constructor sets screen-level chrome flags.
 * OnInitialized runs later: it fetches the view model passed to the base constructor and lays out
 * a centered title, header image and description. Below them sits a footer with a progress image
 * and a Next button wired to the view model's NextCommand. Navigation lives in the view model;
 * this class only creates and arranges controls.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// The explicit Activity name gives Android a stable component name that does not depend on the
    /// generated class name. Portrait lock means the fixed paddings and spacer rows below never
    /// have to fit a landscape screen.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunGetOrganizedActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunGetOrganizedController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// The view model is created here and handed to the base class. OnInitialized reads it back
        /// with GetViewModel, so the type requested there must match this one.
        /// </summary>
        public FirstRunGetOrganizedController() : base(new FirstRunGetOrganizedViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_purple");

            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunGetOrganizedViewModel>();

            var rootGrid = new RootGrid { Padding = new MBThickness(40f, 35f, 20f, 35f) };
            // The Star rows weighted 1 and 2 share the height left after the Auto and Fixed rows,
            // which places the content block about a third of the way down. For example, with 300
            // units spare, 100 go above and 200 go below.
            rootGrid.Add(MBGridSizing.Star, 1f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontExtraLargeNarrowBold,
                Text = "Let's get you organized!",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText
            });
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_organized_header"));
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                Text = "Start by telling us a few of your bills and when you get paid.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Star, 2f);

            var footerGrid = new HorizontalGrid();
            // DeviceInfo.IsSmall selects smaller progress and Next assets and a smaller font so
            // the footer fits narrow screens. The Star column between the image and the button
            // pushes the button to the right edge.
            footerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView(DeviceInfo.IsSmall ? "Images/firstrun_progress_organized_small" : "Images/firstrun_progress_organized"));
            footerGrid.Add(MBGridSizing.Star, 1f);
            footerGrid.Add(MBGridSizing.Auto, new Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(0x9484CF),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x9484CF)
            });
            rootGrid.Add(MBGridSizing.Auto, footerGrid);

            // Until the grid is attached here, nothing built above is shown and the screen
            // displays only the background image.
            AddControlView(rootGrid);
        }
    }
}
