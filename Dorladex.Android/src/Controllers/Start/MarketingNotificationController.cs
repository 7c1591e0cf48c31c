/*
 * Shows a marketing message as a popup that can also open on its own as an entry point. The
 * constructor sets the screen flags before anything is shown. OnInitialized then builds the layout
 * in one pass: an optional logo, a scrolling block with the bound title, content and image, and a
 * button area whose actions run the view model's commands. All displayed text except the skip
 * caption comes through bindings to MarketingNotificationViewModel, so the view model decides what
 * appears and whether the skip option is offered.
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
    /// <summary>
    /// Subclasses PopupController rather than DorladexController, and is also an entry point, so it
    /// can open on its own.
    /// </summary>
    [Activity(Name = "com.dorladex.android.start.MarketingNotificationActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class MarketingNotificationController : PopupController, IEntryPointController
    {
        // Constructors
        public MarketingNotificationController()
                : base(new MarketingNotificationViewModel())
        {
            // Keeps a deep-link or notification popup from being layered over this screen.
            CanShowDeepLinkOrNotificationPopup = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            MarketingNotificationViewModel viewModel = GetViewModel<MarketingNotificationViewModel>();

            RootGrid rootGrid = new RootGrid
            {
                Padding = new MBThickness(20, 0, 20, 0)
            };

            // The logo and the gap below it are added only when DeviceInfo.IsShort is false,
            // leaving that height to the message otherwise.
            if(DeviceInfo.IsShort == false)
            {
                rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/logo_start_small"));
                rootGrid.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(10, 10, 20));
            }

            VerticalGrid verticalGrid = new VerticalGrid
            {
                Padding = new MBThickness(0, 30, 0, 30)
            };
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontLargeNarrowBold,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Title"),
                TextColor = Colors.WhiteText
            });
            verticalGrid.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(15, 15, 30));
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Content"),
                TextColor = Colors.WhiteText
            });
            verticalGrid.Add(MBGridSizing.Fixed, MBMetrics.SelectUnscaled(15, 15, 30));

            // The bound Image value goes through MarketingImageToImageConverter before display;
            // Contain scaling with a scaled maximum width of 200 keeps the whole image visible
            // without letting it grow wider than that.
            verticalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                ImageBinding = new Binding(viewModel, "Image", new MarketingImageToImageConverter()),
                MaxWidth = MBMetrics.Scale(200),
                Scaling = MBImageScaling.Contain
            });

            ScrollView scrollView = new ScrollView(Colors.White);
            scrollView.AddControlView(verticalGrid);
            // Weight 1 star sizing gives the scroll view all height left after the auto and fixed
            // rows, so long content scrolls while the buttons stay below it.
            rootGrid.Add(MBGridSizing.Star, 1, scrollView);
            rootGrid.Add(MBGridSizing.Fixed, 20);

            VerticalGrid buttonsGrid = new VerticalGrid
            {
                Padding = new MBThickness(0, 30, 0, 30)
            };
            buttonsGrid.Add(MBGridSizing.Auto, new Dorladex.Controls.Button(MBButtonStyle.WhiteOutline)
            {
                Command = viewModel.ViewCommand,
                TextBinding = new Binding(viewModel, "ViewCommandText")
            });

            // The skip button and its 20-unit spacer share one grid, so the IsSkipCommandVisible
            // binding hides both together and no empty gap is left when skipping is not offered.
            VerticalGrid skipGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsSkipCommandVisible")
            };
            skipGrid.Add(MBGridSizing.Fixed, 20);
            skipGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Dorladex.Controls.TextButton
            {
                Command = viewModel.SkipCommand,
                Font = Fonts.FontSmallBold,
                Text = Strings.CommandOrYouCanSkip,
                TextColor = Colors.WhiteText,
                TextPressColor = Colors.WhiteTransparentText
            });
            buttonsGrid.Add(MBGridSizing.Auto, skipGrid);

            rootGrid.Add(MBGridSizing.Auto, buttonsGrid);
            AddControlView(rootGrid);
        }
    }
}
