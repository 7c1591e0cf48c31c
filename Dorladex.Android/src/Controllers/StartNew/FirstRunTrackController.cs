/*
 * Builds the first-run "track your bills" screen, following the same layout as the organize and
 * notifications steps. It has a teal background, its own header image and text, and its own press
 * colour. The constructor configures the chrome. OnInitialized builds the controls around the view
 * model created in the constructor, and the only action, Next, is delegated to that view model's
 * NextCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Android knows this activity by the fixed name given here, and it always runs in portrait.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunTrackActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunTrackController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// The view model created here is the one OnInitialized retrieves, so the GetViewModel type
        /// argument must stay FirstRunTrackViewModel.
        /// </summary>
        public FirstRunTrackController() : base(new FirstRunTrackViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_teal");

            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunTrackViewModel>();

            var rootGrid = new RootGrid { Padding = new MBThickness(40f, 35f, 20f, 35f) };
            // Weights 1 and 2 on the empty Star rows place the content about a third of the way
            // down. For example, 240 spare units become 80 above and 160 below.
            rootGrid.Add(MBGridSizing.Star, 1f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontExtraLargeNarrowBold,
                Text = "Now let's track your bills!",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText
            });
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_track_header"));
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                Text = "Add due dates for the bills you selected. Don't worry, they don't have to be exact.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Star, 2f);

            var footerGrid = new HorizontalGrid();
            // DeviceInfo.IsSmall chooses the small progress image, medium Next arrow and smaller
            // font as a set, so the footer stays on one line. The Star column keeps Next at the
            // right edge.
            footerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView(DeviceInfo.IsSmall ? "Images/firstrun_progress_track_small" : "Images/firstrun_progress_track"));
            footerGrid.Add(MBGridSizing.Star, 1f);
            // Only the image and text react to presses; the background stays transparent in both
            // states. The tap runs NextCommand.
            footerGrid.Add(MBGridSizing.Auto, new Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(0x7BD3C5),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x7BD3C5)
            });
            rootGrid.Add(MBGridSizing.Auto, footerGrid);

            // Attaching the root grid is what makes the built layout visible over the background
            // image.
            AddControlView(rootGrid);
        }
    }
}
