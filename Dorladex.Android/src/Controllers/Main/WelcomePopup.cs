/*
 * Builds a fixed welcome popup with hard-coded texts: a heading, a looping rocket animation, a
 * short message, a Let me see! button and a tip about syncing a biller, shown over a background
 * image. Nothing is bound; the view model supplies only CloseCommand, which both the button and
 * the overlay's cancel run.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    class WelcomePopup : DorladexPopup
    {
        public WelcomePopup() : base(new WelcomeViewModel())
        {
        }
        
        #region Control Initialization

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<WelcomeViewModel>();

            var root = new VerticalGrid
            {
                Padding = new MBThickness(20, 20, 20, 20)
            };

            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontLargeNarrowBold,
                Text = "Phew. You made it!",
                TextColor = Colors.WhiteText
            });

            root.Add(MBGridSizing.Fixed, 30);

            // AutomaticPlayback and Repeats are both set, so the rocket plays without a trigger
            // and loops.
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new AnimatedImageView("Images/header_rocket", 3, 6)
            {
                AutomaticPlayback = true,
                Repeats = true
            });

            root.Add(MBGridSizing.Fixed, 40);

            // The \r\n in the text breaks the two sentences onto separate lines, and WordWrap
            // wraps either line further if it is too wide.
            root.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Text = "Your hard work paid off!\r\nYour bill timeline is ready.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });

            root.Add(MBGridSizing.Fixed, 40);

            // Uses the Transparent style, but BackgroundColor sets it to white with no border,
            // stretched across a fixed 45-unit row. Pressing swaps the background to
            // White.Transparent(.75f), while the text keeps the same colour value, so only the
            // background changes on press.
            root.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 45, new Button(MBButtonStyle.Transparent)
            {
                BackgroundColor = Colors.White,
                BackgroundPressColor = Colors.White.Transparent(.75f),
                BorderThickness = MBThickness.Empty,
                Command = viewModel.CloseCommand,
                Text = "Let me see!",
                TextColor = MBColor.FromRgb(0x32A7EA),
                TextFont = Fonts.FontMediumLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x32A7EA)
            });
            
            root.Add(MBGridSizing.Fixed, 20);

            root.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmallBold,
                Text = "Pro-tip: Sync a biller to get even more accurate info!",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });

            // CancelCommand is the same CloseCommand as the button's, so both ways out close the
            // popup the same way.
            var overlay = new PopupOverlay
            {
                CancelCommand = viewModel.CloseCommand,
                CloseColor = Colors.White,
                ClosePressColor = Colors.White,
                OverlayBackgroundImage = new MBImage("Images/background_start_new_blue")
            };

            overlay.AddControlView(root);
            AddControlView(overlay);
        }
        #endregion
    }
}
