/*
 * Builds the accounts screen: a search bar above a grouped, pull-to-refresh table of accounts,
 * plus an add button and an options button that each open the shared action sheet. OnInitialized
 * creates the logo converter first, then adds the navigation buttons, builds the search bar and
 * table, and stacks them in a root grid. The search row takes its natural height and the table
 * takes the rest. Visibility, text, images and actions are wired through bindings and commands on
 * one AccountsViewModel passed to the base constructor. The cached logo converter is the one field
 * the controller creates and then disposes of in OnDisposed.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;

using Dorladex.Controls;
using Dorladex.Controllers;
using Dorladex.Controllers.Main;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;
using ViewModel = Dorladex.ViewModels.ViewModel;


namespace Dorladex.Controllers.Main
{
    /// <summary>Controller that shows the user a list of accounts that they can navigate to.</summary>
    [Activity (Name = "com.dorladex.android.AccountsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class AccountsController : DorladexController
    {
        /// <summary>
        /// Used by every rendered cell's logo binding; it is null before OnInitialized runs and
        /// again after OnDisposed.
        /// </summary>
        private CachedLogoToImageConverter logoConverter;

        /// <summary>
        /// The base controller receives a fresh AccountsViewModel, which the methods below reach
        /// through GetViewModel&lt;AccountsViewModel&gt;().
        /// </summary>
        public AccountsController() : base (new AccountsViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Created before the table is built, so cells rendered later find a converter in this
            // field when the render callback reads it.
            logoConverter = new CachedLogoToImageConverter();

            Title = Strings.MainAccounts;

            AddNavigationBarButtons();

            Control contentSearch = InitializeSearch();
            Control contentTable = InitializeTable();

            // The root grid has no padding; the Auto row sizes to the search bar, and the Star row
            // with weight 1 gives the table all remaining height.
            var content_ = new RootGrid() { Padding = MBThickness.Empty };
            content_.Add(MBGridSizing.Auto, contentSearch);
            content_.Add(MBGridSizing.Star, 1, contentTable);
            AddControlView(content_);
        }

        protected override void OnDisposed()
        {
            // The null check makes disposal repeatable: a second call, or a call before
            // OnInitialized, finds null and does nothing, and clearing the field stops a double
            // dispose.
            if (logoConverter != null)
            {
                logoConverter.Dispose();
                logoConverter = null;
            }
        }

        private void AddNavigationBarButtons()
        {
            AccountsViewModel model = GetViewModel<AccountsViewModel>();

            // The add sheet is rebuilt on each tap, with its image and title set before Show, and
            // holds one item per kind (bank, credit card, debit card), each bound to the matching
            // view-model command.
            var addCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;
                actionSheet.Image = new MBImage("Images/action_title_add");
                actionSheet.Title = Strings.ActionSheetAdd;
                actionSheet.Show(
                    new ActionSheetTextItem() { Command = (model.AddBankCommand), Image = new MBImage("Images/action_item_cash"), Text = (Strings.CommandAddBank) },
                    new ActionSheetTextItem() { Command = (model.AddCreditCardCommand), Image = new MBImage("Images/action_item_credit"), Text = (Strings.CommandAddCreditCard) },
                    new ActionSheetTextItem() { Command = (model.AddDebitCardCommand), Image = new MBImage("Images/action_item_balance"), Text = (Strings.CommandAddDebitCard) });
            });

            // The options sheet is also rebuilt on each tap, so the hide/show entry and its text
            // reflect the view model at the moment the gear is pressed.
            var settingsCommand = new Command(() =>
            {
                ActionSheet actionSheet = ActionSheet;
                actionSheet.Image = new MBImage("Images/action_title_gear");
                actionSheet.Title = Strings.ActionSheetOptions;

                var options = new System.Collections.Generic.List<ActionSheetTextItem>();

                // The toggle item is added first, and only when the view model allows it, so the
                // sheet shows three items or just the two sort items.
                if (model.IsToggleAccountsHiddenCommandVisible)
                    options.Add(new ActionSheetTextItem() { Command = (model.ToggleAccountsHiddenCommand), Image = new MBImage("Images/action_item_hidden"), Text = (model.ToggleAccountsHiddenText) });

                options.Add(new ActionSheetTextItem() { Command = (model.SortByNameCommand), Image = new MBImage("Images/action_item_sort"), Text = (Strings.SortAccountsName) });
                options.Add(new ActionSheetTextItem() { Command = (model.SortByTypeCommand), Image = new MBImage("Images/action_item_sort"), Text = (Strings.SortAccountsType) });

                // The list of ActionSheetTextItem becomes an ActionSheetItem[] through array
                // covariance, which is the type handed to Show.
                ActionSheetItem[] items = options.ToArray();
                actionSheet.Show(items);
            });

            // Add goes on the contextual button, while options go on the right of the navigation
            // bar.
            SetContextualButton(new ContextualButton() { Command = addCommand, Image = new MBImage("Images/command_plus") });
            AddRightBarButton(new NavigationBarImageButton() { Command = settingsCommand, Image = new MBImage("Images/command_gear") });
        }

        private Control InitializeSearch()
        {
            AccountsViewModel model = GetViewModel<AccountsViewModel>();

            // The search row is shown only while IsSearchVisible is true, with 10 units of padding
            // on every side around the rounded input.
            var border_ = new Border()
            {
                BackgroundColor = Colors.SearchBackground,
                BorderThickness = MBThickness.Empty,
                Corners = MBCorners.None,
                IsVisibleBinding = new Binding(model, "IsSearchVisible"),
                Padding = new MBThickness(10, 10, 10, 10),
                ZPosition = 5
            };

            // The two-way binding writes typed text into the view model's Query and shows any
            // change the view model makes to Query.
            border_.AddControlView(new FormInputField()
            {
                Corners = MBCorners.All,
                CornerRadius = 18,
                Font = Fonts.FontNormal,
                Image = new MBImage("Images/input_icon_filter"),
                ImageSpacing = 8,
                Padding = new MBThickness(9, 10, 9, 10),
                PlaceholderMode = MBFormPlaceholderMode.Classic,
                PlaceholderText = Strings.SearchWatermark,
                ReturnKeyType = MBReturnKeyType.Search,
                TextBinding = new Binding(model, "Query", BindingMode.TwoWay)
            });

            return border_;
        }

        /// <summary>
        /// The table stays hidden until IsReady is true; rows come from Items and headers from
        /// Sections, and taps go to SelectCommand while pull-to-refresh goes to RefreshCommand.
        /// </summary>
        private Control InitializeTable()
        {
            AccountsViewModel model = GetViewModel<AccountsViewModel>();

            var emptyView = InitializeEmptyContent();

            // These converters are created once per table and shared by every cell's
            // multi-bindings, rather than once per render.
            var converterAdornerBar = new AccountToAdornerBarColorConverter();
            var converterAdornerTextVisibility = new AccountToAdornerTextVisibilityConverter();
            var converterAnnotation = new SyncStatusAndTimeToAnnotationImageConverter();
            var converterAnnotationColor = new SyncStatusAndTimeToAnnotationImageColorConverter();
            var converterBalance = new AccountBalanceToColorConverter();

            var tableView = new GroupedTableView<AccountViewModel>()
            {
                Command = model.SelectCommand,
                EmptyView = emptyView,
                IsRefreshEnabled = true,
                IsVisibleBinding = new Binding(model, "IsReady"),
                RefreshCommand = model.RefreshCommand,
                RenderedCallback = (cell, account) =>
                {
                    // Runs for each cell with its AccountViewModel: fixed styling is set first,
                    // then every value binding is set again against the given account.
                    cell.IsAdornerBarVisible = true;

                    // Details wrap and are truncated, at most two lines.
                    cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
                    cell.DetailsMaxLines = 2;

                    cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.ImageGrayedOut | MBTableViewCellGrayedOutStyle.TextGrayedOut;
                    cell.ProgressStyle = MBProgressCircleStyle.Sync;
                    // Each multi-binding feeds several account properties to one converter: text
                    // color from available and outstanding balances, bar color from the attention,
                    // warning and unread flags.
                    cell.AdornerTextColorBinding = new MultiBinding(new Binding[] { new Binding(account, "BalanceAvailable"), new Binding(account, "BalanceOutstanding") }, converterBalance);
                    cell.AdornerBarColorBinding = new MultiBinding(new Binding[] { new Binding(account, "AttentionRequired"), new Binding(account, "Warning"), new Binding(account, "IsUnread") }, converterAdornerBar);
                    // The annotation image and its color read the same two inputs, sync status and
                    // balance age; the adorner text visibility also reads IsSyncing.
                    cell.AnnotationImageBinding = new MultiBinding(new Binding[] { new Binding(account, "BalanceSyncStatusCode"), new Binding(account, "BalanceAge") }, converterAnnotation);
                    cell.AnnotationImageColorBinding = new MultiBinding(new Binding[] { new Binding(account, "BalanceSyncStatusCode"), new Binding(account, "BalanceAge") }, converterAnnotationColor);
                    cell.IsAdornerTextVisibleBinding = new MultiBinding(new Binding[] { new Binding(account, "BalanceSyncStatusCode"), new Binding(account, "BalanceAge"), new Binding(account, "IsSyncing") }, converterAdornerTextVisibility);

                    cell.UpdateAdornerTextBinding(account, "Balance");
                    cell.UpdateDetailsTextBinding(account, "Details");
                    // The logo goes through the controller's cached converter from the field, not
                    // a per-table one.
                    cell.UpdateImageBinding(account, "Logo", logoConverter);
                    // This binds to the screen's view model rather than to the account, so the
                    // annotation visibility of all rows follows one IsRefreshed flag.
                    cell.UpdateIsAnnotationImageVisibleBinding(model, "IsRefreshed");
                    // A hidden account is grayed out in both image and text, per the
                    // GrayedOutStyle set above.
                    cell.UpdateIsGrayedOutBinding(account, "IsHidden");
                    cell.UpdateIsProgressVisibleBinding(account, "IsSyncing");
                    cell.UpdateTextBinding(account, "Title");
                },
                RowHeight = 90,
                SectionsBinding = new Binding(model, "Sections"),
                SectionCallback = model.SectionCallback,
                ItemsBinding = new Binding(model, "Items")
            };

            return tableView;
        }
        
        /// <summary>
        /// Empty-state view, shown while IsEmpty is true: a header image chosen by IsError, a
        /// description, inline links to add a credit card or bank, and a tooltip.
        /// </summary>
        private TableViewEmpty InitializeEmptyContent()
        {
            AccountsViewModel model = GetViewModel<AccountsViewModel>();

            var content_ = new TableViewEmpty() { IsVisibleBinding = new Binding(model, "IsEmpty") };

            var view_ = new VerticalGrid();

            // The two headers bind to IsError and to its inverse, so the error image shows on
            // error and the accounts image otherwise.
            view_.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_accounts") { IsVisibleBinding = new Binding(model, "IsError", new InvertBooleanConverter()) });
            view_.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_error") { IsVisibleBinding = new Binding(model, "IsError") });
            view_.Add(MBGridSizing.Fixed, 25);

            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(model, "Description") });

                // A sentence-like row of plain labels and inline text buttons; the second piece
                // runs AddCreditCardCommand and the fourth runs AddBankCommand.
                var button = new HorizontalGrid();
                button.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.AccountsNoneDescription1 });
                button.Add(MBGridSizing.Auto, new TextButton() { Command = model.AddCreditCardCommand, Font = Fonts.FontNormalBold, Text = Strings.AccountsNoneDescription2, TextInline = true });
                button.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontNormal, Text = Strings.AccountsNoneDescription3, TextFlow = MBTextFlow.None });
                button.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = model.AddBankCommand, Font = Fonts.FontNormalBold, Text = Strings.AccountsNoneDescription4, TextInline = true });

                // The link row and the 20-unit spacer above it are hidden together when
                // IsAddVisible is false.
                var view2_ = new VerticalGrid() { IsVisibleBinding = new Binding(model, "IsAddVisible") };
                view2_.Add(MBGridSizing.Fixed, 20);
                view2_.Add(MBGridSizing.Auto, MBGridAlignment.Center, button);

                view_.Add(MBGridSizing.Auto, view2_);

            // The tooltip line is shown only while IsTooltipVisible is true and has 20 units of
            // padding on the first side.
            view_.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontSmall, IsVisibleBinding = new Binding(model, "IsTooltipVisible"), Padding = new MBThickness(20, 0, 0, 0), Text = Strings.AccountsToolTip, TextAlignment = MBTextAlignment.Center, TextColor = Colors.GrayText });

            content_.AddControlView(view_);

            return content_;
        }
    }
}
