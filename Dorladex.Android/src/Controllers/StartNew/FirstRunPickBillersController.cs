/*
 * Builds the first-run screen where the user picks billers, grouped by category. OnInitialized
 * binds a scrolling list to the view model's Items and renders each category through
 * OnRenderCategory. That method binds a wrapping grid to the category's own Items and renders each
 * suggestion through OnRenderSuggestion. Each suggestion becomes either a search button or a logo
 * toggle, and every tap is routed back to its category's SelectCommand. A single logo converter,
 * created once in OnInitialized, is shared by all suggestion logo bindings.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.StartNew;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// The fixed activity name and portrait lock match the other first-run screens.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunPickBillersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class FirstRunPickBillersController : DorladexController, IEntryPointController
    {
        /// <summary>
        /// Every suggestion's Logo binding uses this converter. It is assigned only in
        /// OnInitialized, so it is null until then, and the render callbacks rely on OnInitialized
        /// having already run.
        /// </summary>
        private LogoToImageConverter converterLogo;

        public FirstRunPickBillersController() : base(new FirstRunPickBillersViewModel())
        {
            BackgroundImage = new MBImage("Images/background_start_new_purple");

            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunPickBillersViewModel>();

            // Logos are converted to images at a size of 62 by 40 units. "Images/logo_empty_white"
            // is passed as the converter's second argument.
            converterLogo = new LogoToImageConverter(new MBSizeF(62.0f, 40.0f), "Images/logo_empty_white");

            var rootGrid = new RootGrid { Padding = new MBThickness(20f, 25f, 20f, 0f) };

            var headerGrid = new HorizontalGrid();
            headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_organized_new"));
            headerGrid.Add(MBGridSizing.Fixed, 10f);
            headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "Choose a few of your bills",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            });
            // The header row is Auto-sized, so the Star row holding the list below gets all the
            // height that the header, the gaps and the footer leave.
            rootGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, headerGrid);
            rootGrid.Add(MBGridSizing.Fixed, 25f);

            // Each entry of the view model's Items is rendered by OnRenderCategory. The binding
            // names the property by string, so renaming Items on the view model breaks the list
            // without any compile error.
            var listView = new VerticalGrid
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersCategoryViewModel>
                {
                    ItemsBinding = new Binding(viewModel, "Items"),
                    Margin = new MBThickness(0, 0, 15, 0),
                    RenderCallback = OnRenderCategory
                }
            };

            // Wrapping the list in a ScrollView inside the Star row lets long category lists
            // scroll while the header and the Next button stay in place.
            var scrollView = new ScrollView();
            scrollView.AddControlView(listView);

            rootGrid.Add(MBGridSizing.Star, 1.0f, scrollView);

            var totalSuggestionsGrid = new VerticalGrid();
            totalSuggestionsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "Choose from over",
                TextColor = Colors.WhiteText
            });
            // Because TextFormat is Markdown, the asterisks act as emphasis markers around the
            // number and are not meant to appear as literal characters.
            totalSuggestionsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontSmall,
                Text = "*51,769* billers!",
                TextColor = Colors.WhiteText,
                TextFormat = MBTextFormat.Markdown
            });
            // The footer columns are a 10 unit inset, the count text, a Star spacer that pushes
            // the Next button right, and a 35 unit gap after the button.
            var footerGrid = new HorizontalGrid();
            footerGrid.Add(MBGridSizing.Fixed, 10f);
            footerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, totalSuggestionsGrid);
            footerGrid.Add(MBGridSizing.Star, 1f);
            footerGrid.Add(MBGridSizing.Auto, MBGridAlignment.End, new Button(Controls.MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(0x9484CF),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(0x9484CF)

            });
            footerGrid.Add(MBGridSizing.Fixed, 35f);
            // The 30 unit row separates the scrolling list from the footer. The root padding has
            // no bottom inset, so the footer sits close to the bottom edge.
            rootGrid.Add(MBGridSizing.Fixed, 30f);
            rootGrid.Add(MBGridSizing.Auto, footerGrid);

            AddControlView(rootGrid);
        }

        /// <summary>
        /// Renders one category as its bound Title above a WrapGrid of its suggestions. The lambda
        /// captures this category, so OnRenderSuggestion can send each tap to the category's own
        /// SelectCommand rather than to a page-level command.
        /// </summary>
        private Control OnRenderCategory(FirstRunPickBillersCategoryViewModel item)
        {
            var itemGrid = new VerticalGrid();
            itemGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                TextBinding = new Binding(item, "Title"),
                TextColor = Colors.WhiteText
            });
            itemGrid.Add(MBGridSizing.Fixed, 3f);
            itemGrid.Add(MBGridSizing.Auto, new WrapGrid
            {
                ItemProvider = new GridItemProvider<FirstRunPickBillersSuggestionViewModel>
                {
                    ItemsBinding = new Binding(item, "Items"),
                    Margin = new MBThickness(3f, 0, 3f, 5f),
                    RenderCallback = (i) => OnRenderSuggestion(item, i)
                }
            });
            return itemGrid;
        }

        private Control OnRenderSuggestion(FirstRunPickBillersCategoryViewModel category, FirstRunPickBillersSuggestionViewModel item)
        {
            // Search entries get a plain image button with no logo binding and no selected state.
            // All other entries get a LogoToggle whose image comes through converterLogo and whose
            // selected look follows IsSelected. Both kinds call category.SelectCommand with the
            // item, so the category view model decides what a tap does, including toggling
            // IsSelected.
            if (item.IsSearch)
            {
                return new Button(Controls.MBButtonStyle.None)
                {
                    BackgroundColor = Colors.Transparent,
                    BackgroundPressColor = Colors.Transparent,
                    BorderThickness = MBThickness.Empty,
                    Command = new Command(()=> category.SelectCommand.Execute(item)),
                    Image = new MBImage("Images/logo_search"),
                    ImageColor = Colors.Transparent,
                    ImagePressColor = Colors.Transparent,
                    Padding = MBThickness.Empty
                };

            }

            var logoToggle = new LogoToggle()
            {
                ImageBinding = new Binding(item, "Logo", converterLogo),
                IsSelectedBinding = new Binding(item, "IsSelected"),
                Command = new Command(()=> category.SelectCommand.Execute(item))
            };

            return logoToggle;
        }
    }
}
