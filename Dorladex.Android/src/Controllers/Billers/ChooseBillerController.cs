/*
 * Builds the biller chooser: a search bar above three alternative areas. These are a scrollable
 * browse view of suggestions and categories, a search-results table, and an empty or error state.
 * The three areas share one vertical grid, and bindings on IsSearching and IsSearchEmpty decide
 * which one is visible. The Initialize methods store each area in a field, and OnInitialized
 * composes those fields, so they must run before the grid is built. One cached logo converter,
 * held in a field, is used by both record tables. OnDisposed disposes it and clears the stored
 * view references.
 */
using System;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.ChooseBillerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    internal class ChooseBillerController : DorladexController
    {
        public ChooseBillerController() : base(new ChooseBillerViewModel()) { }

        #region Private Variables

        /// <summary>
        /// Created in OnInitialized, read by the suggestions and search-result render callbacks
        /// whenever a cell is rendered, and disposed in OnDisposed.
        /// </summary>
        private CachedLogoToImageConverter logoConverter;
        private Border searchBar;
        private TableView<RecordViewModel> tableSuggestions;
        private Button suggestionsButton;
        private View suggestionsSpacer;
        private TableView<CategoryViewModel> tableCategories;
        private TableView<RecordViewModel> tableSearch;
        /// <summary>
        /// empty and main are two of the three alternative areas stacked under the search bar;
        /// tableSearch is the third.
        /// </summary>
        private ScrollView empty;
        private ScrollView main;

        #endregion

        #region Protected Methods

        protected override void OnInitialized()
        {
            // The converter is created before the tables so the render callbacks, which read this
            // field, find it set.
            logoConverter = new CachedLogoToImageConverter();
            Title = Strings.ChooseServiceTitle;

            // The four Initialize calls assign searchBar, main, tableSearch and empty, which the
            // grid below reads; calling them after the grid is built would add null views.
            InitializeSearchBar();
            InitializeMain();
            InitializeSearchResults();
            InitializeEmpty();

            var root = new VerticalGrid();
            root.ClipsToBounds = true;
            // Until IsReady is true the whole chooser, search bar included, is bound to hidden.
            root.IsVisibleBinding = new Binding(ViewModel, "IsReady");
            root.Add(MBGridSizing.Auto, searchBar);
            // The three star rows each weigh 1. Their bindings make exactly one visible: main when
            // IsSearching is false, tableSearch when IsSearching is true and IsSearchEmpty is
            // false, and empty when both are true.
            root.Add(MBGridSizing.Star, 1, main);
            root.Add(MBGridSizing.Star, 1, tableSearch);
            root.Add(MBGridSizing.Star, 1, empty);
            AddControlView(root);
        }

        protected override void OnDisposed()
        {
            // The null check makes a second OnDisposed call skip disposal, since the field is
            // cleared right after the first one.
            if (logoConverter != null)
            {
                logoConverter.Dispose();
                logoConverter = null;
            }
            searchBar = null;
            suggestionsButton = null;
            suggestionsSpacer = null;
            tableSuggestions = null;
            tableCategories = null;
            tableSearch = null;
            main = null;

            // The base cleanup runs after this controller has released its own objects.
            base.OnDisposed();
        }

        #endregion

        #region Private Methods

        private void InitializeSearchBar()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();

            var input = new FormInputField();
            // The binding is TwoWay, so typing writes Query back into the view model, which then
            // drives IsSearching and Results.
            input.TextBinding = new Binding(viewModel, "Query", BindingMode.TwoWay);
            input.PlaceholderText = Strings.SearchWatermark;
            input.PlaceholderMode = MBFormPlaceholderMode.Classic;
            input.ReturnKeyType = MBReturnKeyType.Search;
            input.Padding = new MBThickness(9, 10, 9, 10);
            input.Corners = MBCorners.All;
            input.CornerRadius = 18;
            input.Font = Fonts.FontNormal;
            input.Image = new MBImage("Images/input_icon_filter");
            input.ImageSpacing = 8;

            searchBar = new Border();
            searchBar.BackgroundColor = Colors.SearchBackground;
            searchBar.BorderThickness = MBThickness.Empty;
            searchBar.Corners = MBCorners.None;
            searchBar.Padding = new MBThickness(10, 10, 10, 10);
            searchBar.ZPosition = 5;
            searchBar.AddControlView(input);
        }

        private void InitializeMain()
        {
            InitializeSuggestionsTable();
            InitializeSuggestionsButton();
            InitializeCategoriesTable();

            var suggestions = new VerticalGrid();
            // When HasSuggestions is false the whole suggestions block, its section header
            // included, is bound to hidden.
            suggestions.IsVisibleBinding = new Binding(ViewModel, "HasSuggestions");
            suggestions.Add(MBGridSizing.Auto, CreateSectionHeader(Strings.Suggestions));
            suggestions.Add(MBGridSizing.Auto, tableSuggestions);
            suggestions.Add(MBGridSizing.Auto, suggestionsButton);
            suggestions.Add(MBGridSizing.Fixed, -1, suggestionsSpacer);

            var mainPanel = new VerticalGrid();
            mainPanel.Add(MBGridSizing.Auto, suggestions);
            mainPanel.Add(MBGridSizing.Auto, CreateSectionHeader(Strings.FindByCategory));
            mainPanel.Add(MBGridSizing.Auto, tableCategories);

            // Suggestions and categories scroll together in this one ScrollView; that is why both
            // tables turn off their own scrolling.
            main = new ScrollView();
            main.IsVisibleBinding = new Binding(ViewModel, "IsSearching", new InvertBooleanConverter());
            main.AddControlView(mainPanel);
        }

        private void InitializeSuggestionsTable()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();
            var websiteUrlConverter = new WebsiteUrlToDomainConverter();

            tableSuggestions = new TableView<RecordViewModel>();
            tableSuggestions.Command = viewModel.SelectSuggestionCommand;
            // The table is not standalone and does not scroll because it sits inside the main
            // ScrollView with other rows.
            tableSuggestions.IsScrollEnabled = false;
            tableSuggestions.IsStandalone = false;
            // ConverterParameter captures MaxSuggestionCount once, when the binding is built, and
            // LimitedDataSourceConverter receives it with the Suggestions source.
            tableSuggestions.ItemsBinding = new Binding
            {
                Converter = new LimitedDataSourceConverter<RecordViewModel>(),
                ConverterParameter = viewModel.MaxSuggestionCount,
                Source = viewModel,
                SourcePath = "Suggestions"
            };
            // For each rendered cell, the details, image and text bindings are pointed at the
            // record it now shows; the website URL appears through the domain converter.
            tableSuggestions.RenderedCallback = delegate (TableViewCell cell, RecordViewModel record)
            {
                cell.UpdateDetailsTextBinding(record, "WebsiteUrl", websiteUrlConverter);
                cell.UpdateImageBinding(record, "Logo", logoConverter);
                cell.UpdateTextBinding(record, "Name");
            };
        }

        private void InitializeSuggestionsButton()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();

            suggestionsButton = new Button(MBButtonStyle.TableView);
            suggestionsButton.AdornerImage = new MBImage("Images/arrow_picker");
            suggestionsButton.BorderThickness = MBThickness.Empty;
            suggestionsButton.Command = viewModel.ViewSuggestionsCommand;
            suggestionsButton.TextFont = Fonts.FontNormalBold;
            suggestionsButton.IsAdornerImageCentered = true;
            suggestionsButton.IsAdornerImageVisible = true;
            suggestionsButton.IsVisibleBinding = new Binding(viewModel, "IsViewSuggestionsCommandVisible");
            suggestionsButton.Padding = new MBThickness(21, 13, 21, 13);
            suggestionsButton.TextColor = Colors.Theme;
            suggestionsButton.TextBinding = new Binding(viewModel, "ViewSuggestionsCommandText");

            // The spacer is bound to the inverse of the button's visibility, so exactly one of the
            // two fills the bottom of the suggestions block.
            suggestionsSpacer = new View();
            suggestionsSpacer.IsVisibleBinding = new Binding(viewModel, "IsViewSuggestionsCommandVisible", new InvertBooleanConverter());
        }

        private void InitializeCategoriesTable()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();
            var billerCategoryConverter = new BillerCategoryToImageConverter();

            tableCategories = new TableView<CategoryViewModel>();
            tableCategories.Command = viewModel.SelectCategoryCommand;
            tableCategories.IsScrollEnabled = false;
            tableCategories.IsStandalone = false;
            // Items takes the current Categories value once instead of binding it, unlike the
            // suggestions and results tables.
            tableCategories.Items = viewModel.Categories;
            tableCategories.RenderedCallback = delegate (TableViewCell cell, CategoryViewModel category)
            {
                // Every category cell sets its image tint before the category image binding is
                // refreshed.
                cell.ImageColor = Colors.TableViewCellImage;
                cell.UpdateImageBinding(category, "BillerCategory", billerCategoryConverter);
                cell.UpdateTextBinding(category, "Title");
            };
        }

        private void InitializeSearchResults()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();
            var websiteUrlConverter = new WebsiteUrlToDomainConverter();

            // The results table is grouped, but it has only one section.
            var table = new GroupedTableView<RecordViewModel>();
            table.Command = viewModel.SelectRecordCommand;
            // The table shows only while searching with a non-empty result, by combining both
            // flags through MultiBooleanAndToBooleanConverter.
            table.IsVisibleBinding = new MultiBinding(new Binding[]
            {
                new Binding(viewModel, "IsSearching"),
                new Binding(viewModel, "IsSearchEmpty", new InvertBooleanConverter()),
            }, new MultiBooleanAndToBooleanConverter());
            table.RenderedCallback = delegate (TableViewCell cell, RecordViewModel record)
            {
                cell.TextFont = Fonts.FontNormal;
                cell.UpdateDetailsTextBinding(record, "WebsiteUrl", websiteUrlConverter);
                cell.UpdateImageBinding(record, "Logo", logoConverter);
                cell.UpdateTextBinding(record, "Name");
            };
            table.Sections = new[] { Strings.SearchResults };
            // Every record maps to the same title, so all results land in the single declared
            // section.
            table.SectionCallback = delegate (RecordViewModel item) { return Strings.SearchResults; };
            table.ItemsBinding = new Binding(viewModel, "Results");

            tableSearch = table;
        }

        private void InitializeEmpty()
        {
            ChooseBillerViewModel viewModel = GetViewModel<ChooseBillerViewModel>();

            var grid = new VerticalGrid();
            // The star rows at the top and bottom share the leftover height, which centres the
            // image, text and button vertically.
            grid.Add(MBGridSizing.Star, 1);
            #region Not DeviceInfo.IsShort
            // DeviceInfo.IsShort is checked once at setup, so on short devices the header images
            // are never created.
            if (!DeviceInfo.IsShort)
            {
                var image = new ImageView("Images/header_search");
                // The search and error images are bound to opposite values of IsSearchError, so
                // only one shows.
                image.IsVisibleBinding = new Binding(viewModel, "IsSearchError", new InvertBooleanConverter());
                grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, image);
                var errorImage = new ImageView("Images/header_error");
                errorImage.IsVisibleBinding = new Binding(viewModel, "IsSearchError");
                grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, errorImage);
            }
            #endregion
            grid.Add(MBGridSizing.Fixed, 20);
            var label = new Label();
            label.Font = Fonts.FontNormal;
            label.Padding = new MBThickness(0, 15, 0, 15);
            label.TextAlignment = MBTextAlignment.Center;
            label.TextBinding = new Binding(viewModel, "EmptySearchDescription");
            grid.Add(MBGridSizing.Auto, label);
            grid.Add(MBGridSizing.Fixed, 3);
            var button = new TextButton();
            button.Command = viewModel.NewCommand;
            button.Font = Fonts.FontNormalBold;
            // The let-us-know button runs NewCommand and is bound to IsNewCommandVisible,
            // independent of the error state.
            button.IsVisibleBinding = new Binding(viewModel, "IsNewCommandVisible");
            button.Text = Strings.ChooseServiceNoResultsLetUsKnow;
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, button);
            grid.Add(MBGridSizing.Star, 1);

            empty = new ScrollView();
            empty.AddControlView(grid);
            empty.IsVisibleBinding = new MultiBinding(new Binding[]
            {
                new Binding(viewModel, "IsSearching"),
                new Binding(viewModel, "IsSearchEmpty")
            }, new MultiBooleanAndToBooleanConverter());
        }

        /// <summary>
        /// Builds a fresh bordered label for each call; it is used for the Suggestions and Find by
        /// category headers inside the scrolling browse view.
        /// </summary>
        private Border CreateSectionHeader(string text)
        {
            var border = new Border();
            border.BackgroundColor = Colors.TableViewHeaderBackground;
            border.BorderColor = Colors.TableViewHeaderBorder;
            border.BorderThickness = new MBThickness(0.5f, 0, 0, 0);
            border.Corners = MBCorners.None;
            border.Padding = new MBThickness(8, 13, 8, 13);
            border.AddControlView(new Label { Font = Fonts.FontNormalBold, Text = text, TextColor = Colors.TableViewHeaderText });
            return border;
        }

        #endregion
    }
}
