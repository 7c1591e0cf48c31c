/*
 * Builds a portrait Android screen that shows billers in a grouped table, with a search field
 * above it. Everything on the screen comes from one BillersViewModel through bindings and
 * commands. OnInitialized runs the setup in a fixed order: it creates the logo converter, wires
 * the navigation bar, builds the search pane and the table, then stacks them in a root grid. Every
 * row reads its logo through the converter held in a field, and OnDisposed releases that
 * converter. Both action sheets are assembled inside command lambdas, so their items reflect the
 * view-model state at the moment of the tap.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    [Activity(Name="com.dorladex.android.BillersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class BillersController : DorladexController
    {
        /// <summary>
        /// Shared by the image binding of every rendered cell. It is assigned in OnInitialized and
        /// released in OnDisposed, so it must not be null while cells are still being rendered.
        /// </summary>
        CachedLogoToImageConverter logoConverter;

        /// <summary>
        /// The base class keeps the view model, and each helper fetches it again with
        /// GetViewModel&lt;BillersViewModel&gt;() instead of caching it in a field.
        /// </summary>
        public BillersController() : base(new BillersViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Created before InitializeTable. The RenderedCallback reads this field each time a
            // cell is rendered, not when the table is built, so the field must already be set when
            // the first rows appear.
            logoConverter = new CachedLogoToImageConverter();

            Title = Dorladex.Resources.Strings.MainServices;

            AddNavigationBarButtons();

            // The search pane is built first and the table second, matching the order of the rows
            // they occupy below.
            Control searchPane = InitializeSearch();
            Control servicesTable = InitializeTable();

            RootGrid rootGrid = new RootGrid
            {
                Padding = MBThickness.Empty
            };
            // The Auto row takes the search pane's height, and the Star row with weight 1 gives
            // the table all of the remaining height.
            rootGrid.Add(MBGridSizing.Auto, searchPane);
            rootGrid.Add(MBGridSizing.Star, 1f, servicesTable);

            AddControlView(rootGrid);
        }

        /// <summary>
        /// The null check and the reset together make a second dispose call do nothing, and they
        /// also cover disposal before OnInitialized has run.
        /// </summary>
        protected override void OnDisposed()
        {
            if (logoConverter != null)
            {
                logoConverter.Dispose();
                logoConverter = null;
            }
        }

        void AddNavigationBarButtons()
        {
            BillersViewModel viewModel = GetViewModel<BillersViewModel>();

            // The lambda runs on every tap, so the sheet's image and title are set again before
            // each Show. Both items call view-model commands directly and share the same biller
            // image.
            Command addCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;

                actionSheet.Image = new MBImage("Images/action_title_add");
                actionSheet.Title = Dorladex.Resources.Strings.ActionSheetAdd;

                actionSheet.Show(new []
                {
                    new ActionSheetTextItem
                    {
                        Command = viewModel.AddServiceCommand,
                        Image = new MBImage("Images/action_item_biller"),
                        Text = Dorladex.Resources.Strings.CommandAddService
                    },
                    new ActionSheetTextItem
                    {
                        Command = viewModel.AddReminderCommand,
                        Image = new MBImage("Images/action_item_biller"),
                        Text = Dorladex.Resources.Strings.CommandAddReminder
                    }
                });
            });

            // The item list is rebuilt on each tap. The hide toggle is included only if
            // IsToggleBillersHiddenCommandVisible is true at that moment, and its label is read
            // from ToggleBillersHiddenText then. The result is either two sort items, or three
            // items with the toggle first.
            Command optionsCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;

                actionSheet.Image = new MBImage("Images/action_title_gear");
                actionSheet.Title = Dorladex.Resources.Strings.ActionSheetOptions;

                List<ActionSheetTextItem> options = new List<ActionSheetTextItem>();

                if (viewModel.IsToggleBillersHiddenCommandVisible)
                {
                    options.Add(new ActionSheetTextItem
                    {
                        Command = viewModel.ToggleBillersHiddenCommand,
                        Image = new MBImage("Images/action_item_hidden"),
                        Text = viewModel.ToggleBillersHiddenText
                    });
                }

                options.Add(new ActionSheetTextItem
                {
                    Command = viewModel.SortByNameCommand,
                    Image = new MBImage("Images/action_item_sort"),
                    Text = Dorladex.Resources.Strings.SortBillersName
                });

                options.Add(new ActionSheetTextItem
                {
                    Command = viewModel.SortByTypeCommand,
                    Image = new MBImage("Images/action_item_sort"),
                    Text = Dorladex.Resources.Strings.SortBillersType
                });

                // ToArray yields ActionSheetTextItem[], and array covariance lets it be passed as
                // ActionSheetItem[] without copying each element.
                ActionSheetItem[] optionItems = options.ToArray();
                actionSheet.Show(optionItems);
            });

            // The plus button opens the add sheet built above, and the gear button on the right
            // opens the options sheet.
            SetContextualButton(new ContextualButton
            {
                Command = addCommand,
                Image = new MBImage("Images/command_plus")
            });

            AddRightBarButton(new NavigationBarImageButton
            {
                Command = optionsCommand,
                Image = new MBImage("Images/command_gear")
            });
        }

        Control InitializeSearch()
        {
            BillersViewModel viewModel = GetViewModel<BillersViewModel>();

            // The whole search strip appears or disappears through IsSearchVisible, and it has 10
            // units of padding on every side around the input.
            Border border = new Border
            {
                BackgroundColor = Colors.SearchBackground,
                BorderThickness = MBThickness.Empty,
                Corners = MBCorners.None,
                IsVisibleBinding = new Binding(viewModel, "IsSearchVisible"),
                Padding = new MBThickness(10f, 10f, 10f, 10f),
                ZPosition = 5f
            };

            // The two-way binding on Query pushes each edit into the view model and shows changes
            // the view model makes back in the field.
            border.AddControlView(new FormInputField
            {
                Corners = MBCorners.All,
                CornerRadius = 18f,
                Font = Fonts.FontNormal,
                Image = new MBImage("Images/input_icon_filter"),
                ImageSpacing = 8f,
                Padding = new MBThickness(9f, 10f, 9f, 10f),
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = Dorladex.Resources.Strings.SearchWatermark,
                ReturnKeyType = MBReturnKeyType.Search,
                TextBinding = new Binding(viewModel, "Query", BindingMode.TwoWay)
            });

            return border;
        }

        Control InitializeTable()
        {
            BillersViewModel viewModel = GetViewModel<BillersViewModel>();
            // The empty view is built before the table because the table's initializer takes it as
            // EmptyView.
            TableViewEmpty emptyContents = InitializeEmptyContent();

            // A single converter instance is shared by the adorner-colour MultiBinding of every
            // cell.
            ServiceToAdornerBarColorConverter converterAdornerBar = new ServiceToAdornerBarColorConverter();

            // The table is shown only while IsReady is true. A tap on a row runs SelectCommand and
            // pull-to-refresh runs RefreshCommand. Sections and items come from two bindings, and
            // the view model's SectionCallback is passed through to the table.
            GroupedTableView<BillerViewModel> table = new GroupedTableView<BillerViewModel>
            {
                Command = viewModel.SelectCommand,
                EmptyView = emptyContents,
                IsRefreshEnabled = true,
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
                RefreshCommand = viewModel.RefreshCommand,
                RenderedCallback = (TableViewCell cell, BillerViewModel service) =>
                {
                    // This runs for each cell with its BillerViewModel. It binds the cell to that
                    // item's properties instead of copying their values, so later changes to the
                    // item update the row.
                    cell.IsAdornerBarVisible = true;
                    cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.ImageGrayedOut | MBTableViewCellGrayedOutStyle.TextGrayedOut;
                    cell.ProgressStyle = MBProgressCircleStyle.Sync;

                    // The bar colour is computed from IsError and IsWarning together, and it is
                    // recomputed when either of them changes.
                    cell.AdornerBarColorBinding = new MultiBinding(new[]
                    {
                        new Binding(service, "IsError"),
                        new Binding(service, "IsWarning")
                    }, converterAdornerBar);

                    cell.UpdateDetailsTextBinding(service, "Details");
                    // This reads the logoConverter field at render time, which is why
                    // OnInitialized assigns it before the table is built.
                    cell.UpdateImageBinding(service, "Logo", logoConverter);
                    // When IsArchived is true, the cell dims both its image and its text, as set
                    // by the GrayedOutStyle flags above.
                    cell.UpdateIsGrayedOutBinding(service, "IsArchived");
                    cell.UpdateIsProgressVisibleBinding(service, "IsSyncing");
                    cell.UpdateTextBinding(service, "Title");
                },
                SectionCallback = viewModel.SectionCallback,
                SectionsBinding = new Binding(viewModel, "Sections"),
                ItemsBinding = new Binding(viewModel, "Items")
            };

            return table;
        }

        /// <summary>
        /// The empty view is visible only while IsEmpty is true. Its rows are stacked in order: a
        /// header image, an error image, a spacer, the description, an add button and a tooltip.
        /// </summary>
        TableViewEmpty InitializeEmptyContent()
        {
            BillersViewModel viewModel = GetViewModel<BillersViewModel>();

            TableViewEmpty empty = new TableViewEmpty
            {
                IsVisibleBinding = new Binding(viewModel, "IsEmpty")
            };

            VerticalGrid verticalGrid = new VerticalGrid();
            // The two header images both bind to IsError, and this one passes it through
            // InvertBooleanConverter, so the two images take opposite visibility.
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/header_services")
                {
                    IsVisibleBinding = new Binding(viewModel, "IsError", new InvertBooleanConverter())
                });
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new ImageView("Images/header_error")
                {
                    IsVisibleBinding = new Binding(viewModel, "IsError")
                });
            // This fixed 25-unit row holds no control and acts only as a gap below the images.
            verticalGrid.Add(MBGridSizing.Fixed, 25f);
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontMedium,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description")
            });
            // This button reuses the same AddServiceCommand as the action sheet, and it is shown
            // only while IsAddVisible is true.
            verticalGrid.Add(
                MBGridSizing.Auto,
                MBGridAlignment.Center,
                new TextButton
                {
                    Command = viewModel.AddServiceCommand,
                    IsVisibleBinding = new Binding(viewModel, "IsAddVisible"),
                    Font = Fonts.FontNormalBold,
                    Text = Dorladex.Resources.Strings.CommandAddAService,
                    TextPadding = new MBThickness(20f, 0f, 0f, 0f)
                });
            // The tooltip has its own flag, IsTooltipVisible, separate from the add button's
            // IsAddVisible.
            verticalGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                IsVisibleBinding = new Binding(viewModel, "IsTooltipVisible"),
                Padding = new MBThickness(20f, 0f, 0f, 0f),
                Text = Dorladex.Resources.Strings.ServicesToolTip,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText
            });

            empty.AddControlView(verticalGrid);
            return empty;
        }
    }
}
