/*
 * Builds the first-run notifications screen, using the same layout as the organize step with its
 * own background, text, header image and press colour. Chrome flags are set in the constructor.
 * The controls are built in OnInitialized from the view model created in the constructor. Tapping
 * Next runs the view model's NextCommand, which decides where the flow goes next. The class keeps
 * no state beyond what the base controller holds.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Android registers the activity under this fixed name and always shows it in portrait, so the
    /// layout only has to work in one orientation.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunNotificationsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunNotificationsController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// GetViewModel in OnInitialized must ask for FirstRunNotificationsViewModel, because that
        /// is the instance handed to the base class here.
        /// </summary>
        public FirstRunNotificationsController() : base(new FirstRunNotificationsViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_blue");

            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunNotificationsViewModel>();

            var rootGrid = new RootGrid { Padding = new MBThickness(40f, 35f, 20f, 35f) };
            // The empty Star rows of weight 1 above and 2 below split the spare height one third
            // to two thirds. With 450 units left over, 150 sit above the title and 300 sit below
            // the description.
            rootGrid.Add(MBGridSizing.Star, 1f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontExtraLargeNarrowBold,
                Text = "Never miss a bill again!",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText
            });
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/firstrun_notifications_header"));
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                Text = "Simply set up notifications and register your account!",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            rootGrid.Add(MBGridSizing.Star, 2f);

            var footerGrid = new HorizontalGrid();
            // On small devices the progress image, Next arrow and Next font all switch to smaller
            // variants together, keeping the footer on one line. The Star column keeps the button
            // right-aligned.
            footerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView(DeviceInfo.IsSmall ? "Images/firstrun_progress_notifications_small" : "Images/firstrun_progress_notifications"));
            footerGrid.Add(MBGridSizing.Star, 1f);
            // The button draws no background or border; only its image and text change colour when
            // pressed. Its action comes entirely from the view model's NextCommand.
            footerGrid.Add(MBGridSizing.Auto, new Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                ContentAlignment = MBTextAlignment.Right,
                Command = viewModel.NextCommand,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(0x75C8EF),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x75C8EF)
            });
            rootGrid.Add(MBGridSizing.Auto, footerGrid);

            // The root grid must be attached as the control view, otherwise the activity shows
            // just the background image.
            AddControlView(rootGrid);
        }
    }
}
