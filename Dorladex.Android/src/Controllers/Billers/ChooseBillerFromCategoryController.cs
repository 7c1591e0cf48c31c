/*
 * Builds the screen where the user picks a biller from a category. A search bar sits above a
 * browse list, a search-results list, a no-results panel and a loading spinner, all added to one
 * grid. Which of these appears is decided only by bindings to the view model's IsReady,
 * IsSearching and IsSearchEmpty flags, so the controller holds no visibility logic of its own.
 * Selecting, cancelling and asking for a new biller all go to view-model commands. One logo
 * converter is created in OnInitialized, read by both tables' row callbacks, and disposed in
 * OnDisposed.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controllers.Billers
{
    [Activity(Name = "com.dorladex.android.billers.ChooseBillerFromCategoryActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class ChooseBillerFromCategoryController : DorladexController
    {
        /// <summary>
        /// Created in OnInitialized and disposed and cleared in OnDisposed. The row callbacks read
        /// this field each time a cell renders, not when the tables are built.
        /// </summary>
        private CachedLogoToImageConverter converterLogo;

        /// <summary>
        /// The view model handed to the base is the instance later returned by each GetViewModel
        /// call in this class.
        /// </summary>
        public ChooseBillerFromCategoryController() : base(new ChooseBillerFromCategoryViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Assigned before any table is built, so the field is already set when rows start
            // rendering.
            converterLogo = new CachedLogoToImageConverter();

            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();

            TitleBinding = new Binding(model, "Title");

            AddLeftBarButton(new NavigationBarBackButton { Command = model.CancelCommand });
            SetContextualButton(new ContextualButton { Command = model.NewCommand, Image = new MBImage("Images/command_plus") });

            var searchBar = InitializeSearchBar();
            var searchResultsTable = InitializeSearchResults();
            var listTable = InitializeTable();
            var emptyView = InitializeEmpty();

            // The list, results table and empty view bind to disjoint conditions, so at most one
            // shows at a time. For example, IsReady=true, IsSearching=true and IsSearchEmpty=false
            // matches only the results table. IsSearchEmpty=true shows the empty view instead, and
            // IsSearching=false shows the list.
            VerticalGrid rootGrid = new VerticalGrid { ClipsToBounds = true };
            rootGrid.Add(MBGridSizing.Auto, searchBar);
            rootGrid.Add(MBGridSizing.Star, 1, listTable);
            rootGrid.Add(MBGridSizing.Star, 1, searchResultsTable);
            rootGrid.Add(MBGridSizing.Star, 1, emptyView);

            // The loading view is visible exactly while IsReady is false, which is when the search
            // bar and all three content views are hidden.
            VerticalGrid isReadyView = new VerticalGrid { IsVisibleBinding = new Binding(model, "IsReady", new InvertBooleanConverter()) };
            // Equal star rows above and below the spinner centre it vertically.
            isReadyView.Add(MBGridSizing.Star, 1);
            isReadyView.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle { IsVisible = true, SquareSize = MBMetrics.Scale(50) });
            isReadyView.Add(MBGridSizing.Star, 1);
            rootGrid.Add(MBGridSizing.Star, 1, isReadyView);

            AddControlView(rootGrid);
        }

        protected override void OnDisposed()
        {
            // The null check and reset make a second call do nothing.
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }
        }

        /// <summary>
        /// The hardware back key runs the same CancelCommand as the navigation bar's back button,
        /// with a null parameter.
        /// </summary>
        protected override void OnPhysicalBackButtonPressed()
        {
            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();

            // Physical back button
            model.CancelCommand.Execute(null);
        }

        #region Search bar

        /// <summary>
        /// Hidden until IsReady is true, like the content views.
        /// </summary>
        private Border InitializeSearchBar()
        {
            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();

            Border border = new Border 
            { 
                BackgroundColor = Colors.SearchBackground, 
                BorderThickness = MBThickness.Empty, 
                Corners = MBCorners.None, 
                IsVisibleBinding = new Binding(model, "IsReady"), 
                Padding = new MBThickness(10), 
                ZPosition = 5 
            };

            // Each edit reaches the view model through the two-way Query binding. The switch
            // between list and results follows the flags the view model exposes, not anything done
            // here.
            border.AddControlView(new FormInputField 
            {
                Corners = MBCorners.All,
                CornerRadius = 18,
                Font = Fonts.FontNormal,
                Image = new MBImage("Images/input_icon_filter"),
                ImageSpacing = 8,
                Padding = new MBThickness(9, 10),
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = Dorladex.Resources.Strings.SearchWatermark,
                ReturnKeyType = MBReturnKeyType.Search,
                TextBinding = new Binding(model, "Query", BindingMode.TwoWay)
            });

            return border;
        }

        #endregion

        #region List

        private ChooseBillerRecordTableView InitializeTable()
        {
            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();
            // Each table builds its own URL converter; only the logo converter is shared.
            var converterUrl = new WebsiteUrlToDomainConverter();

            var table = new ChooseBillerRecordTableView();
            table.Command = model.SelectCommand;
            // Shown only when both inputs are true, i.e. IsReady and not IsSearching.
            table.IsVisibleBinding = new MultiBinding(new Binding[]
            {
                new Binding(model, "IsReady"),
                new Binding(model, "IsSearching", new InvertBooleanConverter())
            }, new MultiBooleanAndToBooleanConverter());
            // Runs for each cell as it renders and rebinds it to that row's record.
            table.RenderedCallback = delegate(TableViewCell cell, RecordViewModel record)
            {
                cell.TextFont = Fonts.FontNormal;

                // Only suggestion records get a logo. Other rows have their image set explicitly
                // to null rather than left as whatever the cell held.
                if (record.IsSuggestion)
                    cell.UpdateImageBinding(record, "Logo", converterLogo);
                else
                    cell.Image = null;

                // The details line shows the website reduced to its domain.
                cell.UpdateDetailsTextBinding(record, "WebsiteUrl", converterUrl);
                cell.UpdateTextBinding(record, "Name");
            };
            table.ItemsBinding = new Binding(model, "Items");

            return table;
        }

        #endregion

        #region Search results

        private ChooseBillerSearchTableView InitializeSearchResults()
        {
            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();
            var converterUrl = new WebsiteUrlToDomainConverter();

            var table = new ChooseBillerSearchTableView();
            table.Command = model.SelectSearchRecordCommand;
            // Needs IsReady, IsSearching and a non-empty result set all true at once.
            table.IsVisibleBinding = new MultiBinding(new Binding[]
            {
                new Binding(model, "IsReady"),
                new Binding(model, "IsSearching"),
                new Binding(model, "IsSearchEmpty", new InvertBooleanConverter())
            }, new MultiBooleanAndToBooleanConverter());
            table.RenderedCallback = delegate(TableViewCell cell, RecordViewModel record)
            {
                cell.TextFont = Fonts.FontNormal;

                cell.UpdateDetailsTextBinding(record, "WebsiteUrl", converterUrl);
                // Unlike the browse list, every search result shows a logo, with no IsSuggestion
                // check.
                cell.UpdateImageBinding(record, "Logo", converterLogo);
                cell.UpdateTextBinding(record, "Name");
            };
            table.ItemsBinding = new Binding(model, "Results");

            return table;
        }

        #endregion

        #region Empty view

        /// <summary>
        /// Builds the panel shown when a search returns nothing. It holds an optional header image,
        /// a bound description and a button to request a new biller.
        /// </summary>
        private ScrollView InitializeEmpty()
        {
            var model = GetViewModel<ChooseBillerFromCategoryViewModel>();

            VerticalGrid root = new VerticalGrid();

            root.Add(MBGridSizing.Star, 1);

            // On short devices both header images are left out, leaving only the text and the
            // button.
            if (!DeviceInfo.IsShort)
            {
                // This image and the next bind to opposite values of IsSearchError, so exactly one
                // of them is visible.
                root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_search") { IsVisibleBinding = new Binding(model, "IsSearchError", new InvertBooleanConverter()) });
                root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error") { IsVisibleBinding = new Binding(model, "IsSearchError") });
            }

            root.Add(MBGridSizing.Fixed, 20);
            root.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, Padding = new MBThickness(0, 15), TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(model, "EmptySearchDescription") });
            root.Add(MBGridSizing.Fixed, 3);
            // Runs the same NewCommand as the plus button in the navigation bar.
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = model.NewCommand, Font = Fonts.FontNormalBold, IsVisibleBinding = new Binding(model, "IsNewCommandVisible"), Text = Dorladex.Resources.Strings.ChooseServiceNoResultsLetUsKnow });
            root.Add(MBGridSizing.Star, 1);

            ScrollView empty = new ScrollView();
            // Same three flags as the results table, but here IsSearchEmpty must be true.
            empty.IsVisibleBinding = new MultiBinding(new Binding[]
            {
                new Binding(model, "IsReady"),
                new Binding(model, "IsSearching"),
                new Binding(model, "IsSearchEmpty")
            }, new MultiBooleanAndToBooleanConverter());
            empty.AddControlView(root);

            return empty;
        }

        #endregion
    }
}
