/*
 * Presents updated terms full-screen as an entry point: a logo, the change details from
 * TermsUpdatedViewModel in a scroll area, a link to the full terms and an accept button. The view
 * model supplies the Details text and both commands, and its IsBusy value drives the accept
 * button's progress display. The root grid is attached first and then filled from top to bottom,
 * with fixed spacers between the items.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(Name = "com.dorladex.android.start.TermsUpdateActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class TermsUpdatedController : DorladexController, IEntryPointController, IInputController
    {
        // Constructors
        public TermsUpdatedController()
                : base(new TermsUpdatedViewModel())
        {
            CanShowDeepLinkOrNotificationPopup = false;
            // The screen-wide busy indicator is off, so acceptance progress shows only on the
            // accept button.
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            TermsUpdatedViewModel viewModel = GetViewModel<TermsUpdatedViewModel>();

            RootGrid rootGrid = new RootGrid
            {
                Padding = new MBThickness(0, 20, 0, 20)
            };
            AddControlView(rootGrid);
            rootGrid.Add(MBGridSizing.Fixed, 30);
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/logo_start_small")
            {
                Id = "image-logo"
            });
            rootGrid.Add(MBGridSizing.Fixed, 30);

            ScrollView scrollView = new ScrollView(Colors.White)
            {
                Id = "scroll-update"
            };
            scrollView.AddControlView(new Label
            {
                Font = Fonts.FontNormal,
                Id = "scroll-update",
                TextBinding = new Binding(viewModel, "Details"),
                TextColor = Colors.WhiteText
            });

            // Weight 1 star sizing gives the scroll view the height left after the logo, the
            // spacers and the buttons, so long details scroll instead of pushing the buttons off
            // screen.
            rootGrid.Add(MBGridSizing.Star, 1, scrollView);
            rootGrid.Add(MBGridSizing.Fixed, 20);

            rootGrid.Add(MBGridSizing.Auto, new TextButton
            {
                Command = viewModel.TermsOfServiceCommand,
                Font = Fonts.FontNormalBold,
                Id = "button-tos",
                Text = Strings.CommandViewFullTermsOfService,
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.WhiteTransparentText
            });
            rootGrid.Add(MBGridSizing.Fixed, 20);

            rootGrid.Add(MBGridSizing.Auto, new Dorladex.Controls.Button(MBButtonStyle.WhiteOutline)
            {
                Command = viewModel.AcceptCommand,
                Id = "button-accept",
                IsProgressVisibleBinding = new Binding(viewModel, "IsBusy"),
                Text = Strings.CommandAccept
            });

            // This bottom spacer matches the 30-unit gap placed above the logo.
            rootGrid.Add(MBGridSizing.Fixed, 30);
        }
    }
}
