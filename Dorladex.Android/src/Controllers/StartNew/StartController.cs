/*
 * Builds the start screen shown before the first-run steps. It shows a logo, three
 * icon-and-caption rows, a Get Started button bound to SignUpCommand, and a sign-in link bound to
 * SignInCommand. Layout sizes depend on DeviceInfo: medium or short devices get a smaller logo and
 * tighter gaps, and tall devices get extra bottom space. The button shows progress while the view
 * model's IsBusy is true. All actions are left to the view model.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// The fixed activity name and portrait lock let the spacer sizes below assume one orientation.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.StartActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class StartController : DorladexController, IEntryPointController
    {
        public StartController() : base(new StartViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_blue");

            CanShowDeepLinkOrNotificationPopup = false;
            // Entry has no animation while exit fades, so this screen appears at once but fades
            // out when the flow moves on.
            InAnimation = DorladexControllerAnimation.None;
            OutAnimation = DorladexControllerAnimation.Fade;
            // The screen-wide busy indicator is off. Busy state appears instead as the Get Started
            // button's progress, which is bound to IsBusy below.
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<StartViewModel>();

            var rootGrid = new RootGrid { Padding = new MBThickness(40f, 35f, 20f, 35f) };
            // Medium or short devices get a 0.5 weight above the logo against 2 below, so the logo
            // sits higher. The share above is 0.5/2.5, or 20% of the spare height, versus 1/3
            // otherwise. The same check picks the small logo and the tighter fixed gaps further
            // down.
            rootGrid.Add(MBGridSizing.Star, (DeviceInfo.IsMedium || DeviceInfo.IsShort) ? 0.5f : 1f);
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView((DeviceInfo.IsMedium || DeviceInfo.IsShort) ? "Images/start_logo_new_small" : "Images/start_logo_new"));
            rootGrid.Add(MBGridSizing.Star, 2f);

            var firstGrid = new VerticalGrid();
            firstGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "Get organized",
                TextColor = Colors.WhiteText
            });
            firstGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Text = "All your bills in one app.",
                TextColor = Colors.WhiteText
            });

            // Each upsell row is an icon, a 15 unit gap, then a Star column with a bold title over
            // a small caption, so the text gets all the width left after the icon.
            var firstUpsell = new HorizontalGrid();
            firstUpsell.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_organized_new"));
            firstUpsell.Add(MBGridSizing.Fixed, 15f);
            firstUpsell.Add(MBGridSizing.Star, 1f, firstGrid);
            rootGrid.Add(MBGridSizing.Auto, firstUpsell);
            rootGrid.Add(MBGridSizing.Fixed, (DeviceInfo.IsMedium || DeviceInfo.IsShort) ? 15f : 20f);

            var secondGrid = new VerticalGrid();
            secondGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "Track your bills",
                TextColor = Colors.WhiteText
            });
            secondGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Text = "View all your bill's details.",
                TextColor = Colors.WhiteText
            });
            var secondUpsell = new HorizontalGrid();
            secondUpsell.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_track_new"));
            secondUpsell.Add(MBGridSizing.Fixed, 15f);
            secondUpsell.Add(MBGridSizing.Star, 1f, secondGrid);
            rootGrid.Add(MBGridSizing.Auto, secondUpsell);
            rootGrid.Add(MBGridSizing.Fixed, (DeviceInfo.IsMedium || DeviceInfo.IsShort) ? 15f : 20f);

            var thirdGrid = new VerticalGrid();
            thirdGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "Get notified",
                TextColor = Colors.WhiteText
            });
            thirdGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                Text = "Never miss a bill. Pay bills for free.",
                TextColor = Colors.WhiteText
            });
            var thirdUpsell = new HorizontalGrid();
            thirdUpsell.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_notification_new"));
            thirdUpsell.Add(MBGridSizing.Fixed, 15f);
            thirdUpsell.Add(MBGridSizing.Star, 1f, thirdGrid);
            rootGrid.Add(MBGridSizing.Auto, thirdUpsell);

            // The gap above the button and the button's own height both shrink on medium or short
            // devices: 25 instead of 40 and 50 instead of 60. This recovers vertical space on
            // smaller screens.
            rootGrid.Add(MBGridSizing.Fixed, (DeviceInfo.IsMedium || DeviceInfo.IsShort) ? 25f : 40f);
            // The button runs SignUpCommand and shows its progress animation between the two given
            // colours while IsBusy is true.
            rootGrid.Add(MBGridSizing.Fixed, (DeviceInfo.IsMedium || DeviceInfo.IsShort) ? 50f : 60f, new Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Colors.White,
                BackgroundPressColor = Colors.ButtonWhiteOutlinePressBackground,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.SignUpCommand,
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                ProgressStartColor = MBColor.FromRgb(0x75C8EF),
                ProgressEndColor = MBColor.FromRgb(0xA0DFFD),
                Text = "Get Started!",
                TextColor = MBColor.FromRgb(0x75C8EF),
                TextFont = Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x75C8EF)
            });
            rootGrid.Add(MBGridSizing.Fixed, 20f);

            var bottomLabelGrid = new HorizontalGrid();
            bottomLabelGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Text = "Already have an account?",
                TextColor = Colors.WhiteText
            });
            bottomLabelGrid.Add(MBGridSizing.Fixed, 5f);
            // SignInCommand is the second way off this screen, alongside SignUpCommand.
            bottomLabelGrid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = viewModel.SignInCommand,
                Font = Fonts.FontNormalBold,
                Text = "Sign in",
                TextColor = Colors.White,
                TextPressColor = Colors.WhiteTransparentText
            });
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, bottomLabelGrid);

            // Only tall devices get a 20 unit bottom spacer, which lifts the sign-in line away
            // from the bottom edge.
            if (DeviceInfo.IsTall)
            {
                rootGrid.Add(MBGridSizing.Fixed, 20f);
            }

            AddControlView(rootGrid);
        }
    }
}
