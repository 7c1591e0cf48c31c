/*
 * Shows an update prompt: a logo, a fixed description, the update details from UpdateViewModel in
 * a scroll area, and side-by-side Skip and Update buttons. Horizontally, 20-unit fixed columns
 * frame a star column that holds the vertical layout, which keeps a margin at both edges. Skip
 * runs SkipCommand and is enabled only while the view model's CanSkip is true. Update runs
 * UpdateCommand and has no enabling binding.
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
    [Activity(Name = "com.dorladex.android.start.UpdateActivity", Theme = "@style/StartTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class UpdateController : DorladexController, IEntryPointController, IInputController
    {
        // Constructors
        public UpdateController()
                : base(new UpdateViewModel())
        {
            CanShowDeepLinkOrNotificationPopup = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        // Private Methods
        protected override void OnInitialized()
        {
            UpdateViewModel viewModel = GetViewModel<UpdateViewModel>();

            HorizontalGrid rootGrid = new HorizontalGrid();
            AddControlView(rootGrid);
            // This left margin column is paired with the 20-unit column added after the content,
            // which centres the star column between equal margins.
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
                Text = Strings.UpdateDescription,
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

            verticalGrid.Add(MBGridSizing.Star, 1, scrollView);
            verticalGrid.Add(MBGridSizing.Fixed, 30);

            HorizontalGrid buttonsGrid = new HorizontalGrid();
            // Both buttons use weight 1 star columns, so they split the width left after the
            // 2-unit divider evenly; for example, a 302-unit row gives each button 150.
            buttonsGrid.Add(MBGridSizing.Star, 1, new Dorladex.Controls.Button(MBButtonStyle.WhiteOutline)
            {
                BorderThickness = new MBThickness(2,2,2,0),
                Command = viewModel.SkipCommand,
                Corners = MBCorners.Left,
                Id = "button-skip",
                IsEnabledBinding = new Binding(viewModel, "CanSkip"),
                Text = Strings.CommandSkip
            });
            // This 2-unit view in the outline border colour is the shared middle border. It joins
            // the left-rounded Skip button and the right-rounded Update button so they read as one
            // control.
            buttonsGrid.Add(MBGridSizing.Fixed, 2, new View
            {
                BackgroundColor = Colors.ButtonWhiteOutlineBorder
            });
            buttonsGrid.Add(MBGridSizing.Star, 1, new Dorladex.Controls.Button(MBButtonStyle.WhiteOutline)
            {
                BorderThickness = new MBThickness(2,0,2,2),
                Command = viewModel.UpdateCommand,
                Corners = MBCorners.Right,
                Id = "button-update",
                Text = Strings.CommandUpdate
            });

            verticalGrid.Add(MBGridSizing.Auto, buttonsGrid);
            verticalGrid.Add(MBGridSizing.Fixed, 20);

            rootGrid.Add(MBGridSizing.Star, 1, verticalGrid);
            rootGrid.Add(MBGridSizing.Fixed, 20);
        }
    }
}
