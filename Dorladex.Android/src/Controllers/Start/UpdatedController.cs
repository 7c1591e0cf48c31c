/*
 * Shows a screen after an update, with the same structure as the update prompt: a logo, a fixed
 * description, the bound Details text in a scroll area, and a button row. Here the row holds only
 * a Next button that runs UpdatedViewModel's NextCommand, with every corner rounded because it
 * stands alone. Fixed 20-unit columns on each side of the star column keep a margin around the
 * content.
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
    [Activity(Name = "com.dorladex.android.start.UpdatedActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdatedController : DorladexController, IEntryPointController, IInputController
    {
        // Constructors
        public UpdatedController()
                : base(new UpdatedViewModel())
        {
            CanShowDeepLinkOrNotificationPopup = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            UpdatedViewModel viewModel = GetViewModel<UpdatedViewModel>();

            HorizontalGrid rootGrid = new HorizontalGrid();
            AddControlView(rootGrid);
            rootGrid.Add(MBGridSizing.Fixed, 20);

            VerticalGrid verticalGrid = new VerticalGrid();
            verticalGrid.Add(MBGridSizing.Fixed, 30);
            verticalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/logo_start_small")
            {
                Id = "image-logo"
            });
            verticalGrid.Add(MBGridSizing.Fixed, 30);
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                Id = "label-description",
                Text = Strings.UpdatedDescription,
                TextAlignment = MBTextAlignment.Left,
                TextColor = Colors.WhiteText
            });
            verticalGrid.Add(MBGridSizing.Fixed, 20);

            ScrollView scrollView = new ScrollView(Colors.White)
            {
                Id = "scroll-update"
            };
            scrollView.AddControlView(new Label
            {
                Font = Fonts.FontNormal,
                Id = "label-update",
                TextBinding = new Binding(viewModel, "Details"),
                TextColor = Colors.WhiteText
            });

            // Star sizing gives the details scroll view whatever height the logo, description,
            // button row and spacers leave, so long details scroll while the Next button stays
            // visible.
            verticalGrid.Add(MBGridSizing.Star, 1, scrollView);
            verticalGrid.Add(MBGridSizing.Fixed, 30);

            HorizontalGrid buttonsGrid = new HorizontalGrid();
            // The only column in the row is a weight 1 star column, so the Next button spans the
            // full row width.
            buttonsGrid.Add(MBGridSizing.Star, 1, new Dorladex.Controls.Button(MBButtonStyle.WhiteOutline)
            {
                Command = viewModel.NextCommand,
                Corners = MBCorners.All,
                Id = "button-next",
                Text = Strings.CommandNext
            });

            verticalGrid.Add(MBGridSizing.Auto, buttonsGrid);
            verticalGrid.Add(MBGridSizing.Fixed, 20);

            rootGrid.Add(MBGridSizing.Star, 1, verticalGrid);
            rootGrid.Add(MBGridSizing.Fixed, 20);
        }
    }
}
