/*
 * Builds the first-run screen where the user links billers. It lays out a header message, a
 * scrolling area that holds an empty-state section and a grouped table of biller rows, a "Link
 * next biller" button, a loading circle, and a footer with Secure, skip and Next buttons. Every
 * action and visibility switch goes through commands and bindings on the
 * FirstRunLinkBillersViewModel created in the constructor. The logo converter is created while the
 * table is built, every row's image binding uses it, and OnDisposed releases it.
 */
using Android.App;
using Android.Content.PM;
using Android.Views.InputMethods;
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.StartNew;
using System;

namespace Dorladex.Controllers.StartNew
{
    /// <summary>
    /// Registered as an Android activity under a fixed name and locked to portrait orientation.
    /// </summary>
    [Activity(Name = "com.dorladex.android.startnew.FirstRunLinkBillersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class FirstRunLinkBillersController : DorladexController, IEntryPointController
    {
        #region Fields

        /// <summary>
        /// Created in InitializeBillersTableView, used by each row's logo binding in
        /// OnRenderCallback, and disposed in OnDisposed; it is null before initialization and after
        /// disposal.
        /// </summary>
        private CachedLogoToImageConverter converterLogo;

        #endregion

        #region Methods

        /// <summary>
        /// The view model is created here and handed to the base controller, so every later
        /// GetViewModel call returns this same instance.
        /// </summary>
        public FirstRunLinkBillersController() : base(new FirstRunLinkBillersViewModel())
        {
            // Setup.
            BackgroundImage = new MBImage("Images/background_start_new_teal");
            CanShowDeepLinkOrNotificationPopup = false;
            InAnimation = DorladexControllerAnimation.Fade;
            OutAnimation = DorladexControllerAnimation.Fade;
            // The built-in busy indicator is off; the screen shows its own ProgressCircle bound to
            // IsLoading instead.
            IsBusyIndicatorEnabled = false;
            IsNavigationBarHidden = true;
            IsStatusBarTransparent = true;
        }

        /// <summary>
        /// Builds the whole view tree in one pass. headerGrid is the root vertical stack: header
        /// row, 20 gap, content (star), loading (star), 20 gap, and footer.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<FirstRunLinkBillersViewModel>();

            // Add header.
            var headerGrid = new RootGrid() { Padding = new MBThickness(25f, 0f, 20f, 0f) };

            // Columns: 25 margin, icon, 10 gap, a star label that takes the remaining width and
            // wraps, then 25 margin. This sits inside the grid's own horizontal padding.
            var headerHorizontalGrid = new HorizontalGrid();
            headerHorizontalGrid.Add(MBGridSizing.Fixed, 25f);
            headerHorizontalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/start_upsell_track_new"));
            headerHorizontalGrid.Add(MBGridSizing.Fixed, 10f);
            headerHorizontalGrid.Add(MBGridSizing.Star, MBGridAlignment.Center, 1f, new Label { Font = Fonts.FontNormalBold, Text = "Link Prism with your billers to see balances and due dates!", TextAlignment = MBTextAlignment.Center, TextColor = Colors.WhiteText, TextFlow = MBTextFlow.WordWrap });
            headerHorizontalGrid.Add(MBGridSizing.Fixed, 25f);

            headerGrid.Add(MBGridSizing.Auto, headerHorizontalGrid);
            headerGrid.Add(MBGridSizing.Fixed, 20f);

            // Add content.
            var contentVerticalGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "IsReady") };

            // The empty section and the table are stacked in one grid inside the ScrollView, so
            // they scroll together. The table turns off its own scrolling so that only the outer
            // view scrolls.
            var contentScrollView = new VerticalGrid();

            var scrollView = new ScrollView();
            scrollView.AddControlView(contentScrollView);

            // The empty section is first and hides itself once HasLinkedItems is true, leaving
            // only the table.
            contentScrollView.Add(MBGridSizing.Auto, InitializeEmptyContent());
            contentScrollView.Add(MBGridSizing.Auto, InitializeBillersTableView());

            contentVerticalGrid.Add(MBGridSizing.Star, 1f, scrollView);
            contentVerticalGrid.Add(MBGridSizing.Fixed, 20f);
            contentVerticalGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 50f, new MBThickness(0f, 20f, 0f, 20f), InitializeLinkNextButton());

            // Add loading indicator.
            var loadingCircle = new ProgressCircle
            {
                IsVisibleBinding = new Binding(viewModel, "IsLoading"),
                SquareSize = MBMetrics.Scale(50f),
                ColorEnd = Colors.ProgressCircleWhiteEnd,
                ColorStart = Colors.ProgressCircleWhiteStart
            };

            // The Star rows of weight 1 above and below the circle centre it vertically.
            var loadingVerticalGrid = new VerticalGrid { IsVisibleBinding = new Binding(viewModel, "IsLoading") };
            loadingVerticalGrid.Add(MBGridSizing.Star, 1f);
            loadingVerticalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, loadingCircle);
            loadingVerticalGrid.Add(MBGridSizing.Star, 1f);

            // Add footer.
            var secureButton = new TextButton
            {
                Command = viewModel.SecureCommand,
                Font = Fonts.FontLargeNarrowBold,
                Image = new MBImage("Images/firstrun_secure"),
                ImageColor = Colors.WhiteText,
                ImagePressColor = MBColor.FromRgb(8115141),
                ImagePadding = new MBThickness(0f, 0f, 0f, 13f),
                Text = "Secure",
                TextColor = Colors.WhiteText,
                TextPressColor = MBColor.FromRgb(8115141)
            };

            var skipButton = new TextButton
            {
                Command = viewModel.SkipCommand,
                Font = Fonts.FontNormalBold,
                IsVisibleBinding = new Binding(viewModel, "IsNextCommandVisible", new InvertBooleanConverter()),
                Text = "I'll do this later",
                TextColor = Colors.WhiteText,
                TextPressColor = MBColor.FromRgb(8115141)
            };
            
            // A borderless, transparent button that shows a text-and-image "Next". On a
            // DeviceInfo.IsSmall device it uses the medium image and a smaller font.
            var nextButton = new Button(MBButtonStyle.None)
            {
                BackgroundColor = Colors.Transparent,
                BackgroundPressColor = Colors.Transparent,
                BorderThickness = MBThickness.Empty,
                Command = viewModel.NextCommand,
                ContentAlignment = MBTextAlignment.Right,
                Image = new MBImage(DeviceInfo.IsSmall ? "Images/command_next_firstrun_medium" : "Images/command_next_firstrun"),
                ImageColor = Colors.White,
                ImagePressColor = MBColor.FromRgb(8115141),
                IsVisibleBinding = new Binding(viewModel, "IsNextCommandVisible"),
                Padding = MBThickness.Empty,
                Text = "Next",
                TextColor = Colors.WhiteText,
                TextFont = DeviceInfo.IsSmall ? Fonts.FontMediumLargeNarrowBold : Fonts.FontLargeNarrowBold,
                TextPressColor = MBColor.FromRgb(8115141),
            };

            // Footer: Secure sits after a 25 margin on the left, and the Star spacer pushes skip
            // and Next to the right edge before the closing 25 margin.
            var horizontalGrid = new HorizontalGrid();
            horizontalGrid.Add(MBGridSizing.Fixed, 25f);
            horizontalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, secureButton);
            horizontalGrid.Add(MBGridSizing.Star, 1f);
            horizontalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, skipButton);
            horizontalGrid.Add(MBGridSizing.Auto, MBGridAlignment.Start, nextButton);
            horizontalGrid.Add(MBGridSizing.Fixed, 25f);

            // Embed.
            headerGrid.Add(MBGridSizing.Star, 1f, contentVerticalGrid);
            headerGrid.Add(MBGridSizing.Star, 1f, loadingVerticalGrid);
            headerGrid.Add(MBGridSizing.Fixed, 20f);
            // The footer row is 40 high on small devices and 60 otherwise, matching the smaller
            // Next font and image chosen above.
            headerGrid.Add(MBGridSizing.Fixed, DeviceInfo.IsSmall ? 40f : 60f, horizontalGrid);

            AddControlView(headerGrid);
        }

        /// <summary>
        /// Returns a "Linked bills" section used as a placeholder while HasLinkedItems is false.
        /// Its translucent white header matches the one the table's headers get in
        /// OnRenderHeaderCallback, so it looks like the table's own first section.
        /// </summary>
        private Control InitializeEmptyContent()
        {
            var viewModel = GetViewModel<FirstRunLinkBillersViewModel>();

            var emptyTitle = new Label
            {
                Font = Fonts.FontNormalBold,
                Text = "No linked billers yet :-(",
                TextColor = Colors.WhiteText
            };
            // The description has an explicit \r\n break and also word-wraps if the line is still
            // too wide.
            var emptyDescription = new Label
            {
                Font = Fonts.FontNormal,
                Text = "Link your first biller to see your\r\ndue date and amount you owe.",
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.WhiteText,
                TextFlow = MBTextFlow.WordWrap
            };

            var emptyContent = new VerticalGrid();
            emptyContent.Add(MBGridSizing.Fixed, 20f);
            emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, emptyTitle);
            emptyContent.Add(MBGridSizing.Fixed, 10f);
            emptyContent.Add(MBGridSizing.Auto, emptyDescription);
            emptyContent.Add(MBGridSizing.Fixed, 20f);

            var section = new Section { IsContentBoxed = false, IsVisibleBinding = new Binding(viewModel, "HasLinkedItems", new InvertBooleanConverter()), HeaderBackgroundColor = MBColor.FromArgb(0.25f, 0xffffff), Title = "Linked bills", TitleColor = Colors.WhiteText };
            section.AddControlView(emptyContent);
            return section;
        }

        /// <summary>
        /// Rows are grouped by OnSectionCallback into the two names in Sections, and tapping a row
        /// runs SelectCommand. Scrolling is off because the table sits inside the outer ScrollView.
        /// </summary>
        private Control InitializeBillersTableView()
        {
            var viewModel = GetViewModel<FirstRunLinkBillersViewModel>();

            converterLogo = new CachedLogoToImageConverter(); // Free this in OnDispose.
            
            var tableView = new GroupedTableView<FirstRunLinkBillerViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                IsTransparent = true,
                ItemsBinding = new Binding(viewModel, "Items"),
                RenderedCallback = OnRenderCallback,
                RenderedHeaderCallback = OnRenderHeaderCallback,
                RowHeight = 60,
                Sections = new string[] { "Linked bills", "Unlinked bills" },
                SectionCallback = OnSectionCallback
            };
            return tableView;
        }

        /// <summary>
        /// The theme-style button gets its own background and press colours and runs
        /// LinkNextCommand.
        /// </summary>
        private Control InitializeLinkNextButton()
        {
            var viewModel = GetViewModel<FirstRunLinkBillersViewModel>();
            
            return new Button(MBButtonStyle.Theme)
            {
                BackgroundColor = MBColor.FromRgb(12739960),
                BackgroundPressColor = MBColor.FromRgb(11089485),
                Command = viewModel.LinkNextCommand,
                Text = "Link next biller"
            };
        }

        /// <summary>
        /// The null check covers disposal before OnInitialized ever ran. Setting the field to null
        /// makes a repeated call a no-op, and the converter is released before the base class tears
        /// down.
        /// </summary>
        protected override void OnDisposed()
        {
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// The returned string must equal one of the entries in the table's Sections array.
        /// IsLinked true maps to "Linked bills" and anything else to "Unlinked bills".
        /// </summary>
        private string OnSectionCallback(FirstRunLinkBillerViewModel item)
        {
            if (item.IsLinked)
            {
                return "Linked bills";
            }

            return "Unlinked bills";
        }

        /// <summary>
        /// Styles each row white on transparent and binds it to its item, so later changes to
        /// Title, Details, Logo or SyncStatus update the cell. The adorner image comes from
        /// SyncStatus and Type together through a MultiBinding, and SyncStatus alone decides
        /// whether it rotates.
        /// </summary>
        private void OnRenderCallback(TableViewCell cell, FirstRunLinkBillerViewModel item)
        {
            cell.BackgroundColor = Colors.Transparent;
            cell.BackgroundPressColor = MBColor.FromArgb(0.2f, 0xffffff);
            cell.BorderStyle = MBTableViewCellBorderStyle.None;
            cell.DetailsTextColor = Colors.WhiteText;
            cell.DetailsTextPressColor = Colors.WhiteText;
            cell.TextColor = Colors.WhiteText;
            cell.TextPressColor = Colors.WhiteText;
            cell.TextFont = Fonts.FontNormalBold;
            cell.IsAnnotationImageVisible = false;
            cell.AdornerImageBinding = new MultiBinding(new[] { new Binding(item, "SyncStatus"), new Binding(item, "Type") }, new FirstRunSyncStatusToAdornerImageConverter());
            cell.AdornerImagePadding = new MBThickness(0f, 0f, 0f, 20f);
            cell.Padding = new MBThickness(0f, 20f, 0f, 20f);
            cell.UpdateDetailsTextBinding(item, "Details");
            cell.UpdateImageBinding(item, "Logo", converterLogo);
            cell.UpdateIsAdornerImageRotatingBinding(item, "SyncStatus", new SyncStatusToAdornerRotatingConverter());
            cell.UpdateTextBinding(item, "Title");
        }

        /// <summary>
        /// Gives section headers the same translucent white background as the empty-state section.
        /// </summary>
        private void OnRenderHeaderCallback(TableViewSectionHeader header)
        {
            header.BackgroundColor = MBColor.FromArgb(0.25f, 0xffffff);
            header.BorderColor = Colors.Transparent;
            header.TextColor = Colors.WhiteText;
        }

        #endregion
    }
}
