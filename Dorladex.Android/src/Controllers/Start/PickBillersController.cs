/*
 * Builds the portrait first-run screen where the user picks billers by category. The constructor
 * attaches a PickBillersViewModel and switches off deep-link and notification popups.
 * OnInitialized then disables back navigation, adds a help button and stacks a header, a category
 * pivot and a panel container in one grid, which is shown only while the view model's IsReady is
 * true. The pivot writes SelectedCategory back two-way and the container only reads it, so a
 * choice made in the pivot reaches the container through the view model. The container is kept in
 * a field so that the hardware back button can be forwarded to it.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controllers.Start
{
    [Activity(
        Name = "com.dorladex.android.start.PickBillersActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    internal class PickBillersController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// Assigned in AddPanels and cleared in OnDisposed; the back-button handler reads it
        /// between those two points.
        /// </summary>
        private PickBillersCategoryPanelContainer container;

        public PickBillersController() : base(new PickBillersViewModel())
        {
            base.CanShowDeepLinkOrNotificationPopup = false;
            base.Title = Strings.FirstRunTitle;
        }
        
        protected override void OnInitialized()
        {
            PickBillersViewModel viewModel = GetViewModel<PickBillersViewModel>();

            // The on-screen back navigation is turned off here, so the only back path on this
            // screen is the hardware button handled below.
            base.IsBackEnabled = false;
            this.AddRightBarButton(new NavigationBarTextButton
            {
                Command = viewModel.HelpCommand,
                Id = "navbutton-help",
                Text = Strings.CommandHelp
            });

            RootGrid pickerGrid = new RootGrid();
            // The whole picker stays hidden until the view model reports IsReady, so nothing is
            // drawn from half-loaded categories.
            pickerGrid.IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady));
            pickerGrid.Padding = new MBThickness(0, 0, 10, 0);
            // Call order sets the vertical layout: each helper appends rows to the same grid,
            // giving header, then pivot, then panels.
            this.AddHeader(pickerGrid);
            this.AddPivot(pickerGrid);
            this.AddPanels(pickerGrid);

            AddControlView(pickerGrid);
        }

        protected override void OnDisposed()
        {
            this.container = null;
            base.OnDisposed();
        }
        
        protected override void OnPhysicalBackButtonPressed()
        {
            // The container gets the back press first, then the base controller's own handling
            // runs.
            this.container.OnBackPressed();
            base.OnPhysicalBackButtonPressed();
        }
        
        private void AddHeader(VerticalGrid content)
        {
            VerticalGrid header = new VerticalGrid
            {
                BackgroundColor = Colors.ThemeDark
            };


            // Ten-unit fixed rows frame the centred description label above and below.
            header.Add(MBGridSizing.Fixed, 10);
            header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmallBold,
                Padding = new MBThickness(0, 50, 0, 50),
                Text = Strings.PickBillersDescription,
                TextColor = Colors.WhiteText
            });
            header.Add(MBGridSizing.Fixed, 10);

            content.Add(MBGridSizing.Auto, header);
        }
        
        private void AddPivot(VerticalGrid content)
        {
            PickBillersViewModel viewModel = GetViewModel<PickBillersViewModel>();

            PickBillersCategoryPivot pivot = new PickBillersCategoryPivot
            {
                CategoriesBinding = new Binding(viewModel, nameof(viewModel.Categories)),
                Id = "firstrun-pivot",
                SelectedCategoryBinding = new Binding(viewModel, nameof(viewModel.SelectedCategory), BindingMode.TwoWay)
            };

            // The pivot sits between two fixed ten-unit spacer rows.
            content.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, pivot);
            content.Add(MBGridSizing.Fixed, 10);
        }

        private void AddPanels(VerticalGrid content)
        {
            PickBillersViewModel viewModel = GetViewModel<PickBillersViewModel>();

            this.container = new PickBillersCategoryPanelContainer
            {
                CategoriesBinding = new Binding(viewModel, nameof(viewModel.Categories)),
                Id = "firstrun-container",
                IsCompletedBinding = new Binding(viewModel, nameof(viewModel.IsCompleted)),
                SelectedCategoryBinding = new Binding(viewModel, nameof(viewModel.SelectedCategory)),
                BackCommand = viewModel.BackCommand,
            };

            // A star row sized 1 gives the container all the height left after the auto and fixed
            // rows above it.
            content.Add(MBGridSizing.Star, 1, this.container);
        }
    }
}
