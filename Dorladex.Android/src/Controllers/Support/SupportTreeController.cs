/*
 * Portrait-only Activity showing a step-by-step support tree whose steps come from the view
 * model's Items. The constructor turns off the base busy indicator and sets the title, and
 * OnInitialized adds a back button wired to CancelCommand. It then stacks a loading section and a
 * content section in one padded root grid made scrollable. Both sections bind to IsReady with
 * opposite senses, so only one of them is visible at a time.
 */
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Support;

using Android.App;
using Android.Content.PM;


namespace Dorladex.Controllers.Support
{
    [Activity(Name = "com.dorladex.android.support.SupportTreeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SupportTreeController : DorladexController, IInputController, IPopupController, IStickyPopupController
    {
        public SupportTreeController()
            : base(new SupportTreeViewModel())
        {
            // Loading progress is shown by the ProgressCircle that AddLoading places in the
            // layout, not by the base busy indicator.
            IsBusyIndicatorEnabled = false;

            Title = Dorladex.Resources.Strings.SupportTitle;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<SupportTreeViewModel>();

            AddLeftBarButton(new NavigationBarBackButton { Command = viewModel.CancelCommand });

            var rootGrid = new RootGrid { Padding = new MBThickness(20.0f, 0.0f, 20.0f, 0.0f) };
            // The loading section is added before the content section, so it takes the upper row
            // of the root grid.
            AddLoading(rootGrid);
            AddFlow(rootGrid);
            AddScrollableRootGrid(rootGrid, true, null);
        }

        private void AddLoading(Grid grid)
        {
            var viewModel = GetViewModel<SupportTreeViewModel>();

            var loadingGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter()) };
            // Equal Star rows above and below the circle split the leftover height evenly; for
            // example, 600 units of height with a 50-unit circle leaves 275 above and 275 below.
            loadingGrid.Add(MBGridSizing.Star, 1.0f);
            loadingGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle { IsVisibleBinding = new Binding(viewModel, "IsReady", new InvertBooleanConverter()), SquareSize = MBMetrics.Scale(50.0f) });
            loadingGrid.Add(MBGridSizing.Star, 1.0f);

            grid.Add(MBGridSizing.Star, 1.0f, loadingGrid);
        }

        private void AddFlow(Grid grid)
        {
            var viewModel = GetViewModel<SupportTreeViewModel>();

            var contentGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "IsReady") };

            // On devices where DeviceInfo.IsShort is true, the header image and its 20-unit gap
            // are left out, leaving more room for the tree.
            if (!DeviceInfo.IsShort)
            {
                contentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_support_problem"));
                contentGrid.Add(MBGridSizing.Fixed, 20.0f);
            }

            contentGrid.Add(MBGridSizing.Auto, new SupportTreeView { StepsBinding = new Binding(viewModel, "Items") });
            grid.Add(MBGridSizing.Auto, contentGrid);
        }
    }
}
