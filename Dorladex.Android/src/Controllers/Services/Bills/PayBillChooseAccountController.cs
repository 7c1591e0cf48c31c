/*
 * Android activity that lets the user choose which account pays a bill. The scrollable content
 * stays hidden until the view model reports IsReady. It stacks four sections in this order:
 * coupons, previously used, free and paid. Each section is shown or hidden by a view model flag,
 * and a button about filtered accounts follows them. The coupon and used sections list plain table
 * rows. The free and paid sections switch between a wrap grid of logo buttons and a table of
 * existing accounts, both bound to the same collection. Every row and button reaches the view
 * model's SelectCommand. Converters and bindings built in the constructor are reused by every
 * rendered row and released in OnDisposed.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
    [Activity(Name="com.dorladex.android.services.bills.PayBillChooseAccountActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class PayBillChooseAccountController : PopupController, IStickyWithOverlayPopupController
    {
        public PayBillChooseAccountController() : base(new PayBillChooseAccountViewModel())
        {
            // These converters are built once per controller, and every row rendered by
            // OnItemRendered or OnNewItemRendered reuses the same instances instead of creating
            // its own.
            converterAnnotation = new SyncStatusAndTimeToAnnotationImageConverter();
            converterAnnotationColor = new SyncStatusAndTimeToAnnotationImageColorConverter();
            converterLogo = new CachedLogoToImageConverter();
            converterLogoNew = new PayBillChooseAccountLogoToImageConverter();
            converterTitleColor = new BooleanToColorConverter(Colors.Theme, Colors.BlackText);
            converterTitleFont = new BooleanToFontConverter(Fonts.FontMediumLargeBold, Fonts.FontMediumLarge);

            // The image binding pairs the item's Logo path with the cached logo converter.
            // OnItemRendered reads only its SourcePath and Converter and applies them to each
            // cell; it never binds this object directly.
            itemImageBinding = new ThreadedBinding
            {
                Converter = converterLogo,
                SourcePath = "Logo"
            };

            // The details and title bindings set no converter, so cells show the item's
            // DetailsPicker and Title values through whatever Converter they carry.
            itemDetailsBinding = new Binding
            {
                SourcePath = "DetailsPicker"
            };

            itemTitleBinding = new Binding
            {
                SourcePath = "Title"
            };

            // The title is set in the constructor, before OnInitialized builds the bar buttons and
            // content.
            Title = Dorladex.Resources.Strings.ChooseAccountTitle;
        }

        protected override void OnInitialized()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            AddLeftBarButton
            (
                new NavigationBarTextButton
                {
                    Command = viewModel.CancelCommand,
                    Text = Dorladex.Resources.Strings.CommandCancel
                }
            );

            // The Add button binds to the same IsReady flag as the content grid, so the two appear
            // together.
            AddRightBarButton
            (
                new NavigationBarTextButton
                {
                    Command = viewModel.AddCommand,
                    Text = Dorladex.Resources.Strings.CommandAdd,
                    IsVisibleBinding = new Binding(viewModel, "IsReady")
                }
            );

            // Every text, visibility and state of the follow-up overlay comes from view model
            // bindings. The type is qualified in full to pick the Specialized overlay.
            Controls.Specialized.FollowUpOverlay overlay = new Controls.Specialized.FollowUpOverlay
            {
                FollowUpBinding = new Binding(viewModel, "FollowUp"),
                IsOperationCompletedBinding = new Binding(viewModel, "IsOperationCompleted"),
                IsOperationPendingBinding = new Binding(viewModel, "IsOperationPending"),
                OperationCompletedImage = new MBImage("Images/bill_complete"),
                OperationCompletedTextBinding = new Binding(viewModel, "OperationCompletedText"),
                OperationCompletedTooltipBinding = new Binding(viewModel, "OperationCompletedTooltip"),
                OperationPendingTextBinding = new Binding(viewModel, "OperationPendingText")
            };

            AddOverlay(overlay);

            // The content is built after the bar buttons and overlay and placed in a scrollable
            // root with its scroll bars hidden.
            RootGrid rootGrid = InitializeContent();

            AddScrollableRootGrid(rootGrid, hideContentScrollBars: true);
        }

        private RootGrid InitializeContent()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            // Binding the whole grid to IsReady hides all sections and the filtered-accounts
            // button until the view model has loaded.
            RootGrid result = new RootGrid
            {
                IsVisibleBinding = new Binding(viewModel, "IsReady"),
                Padding = MBThickness.Empty,
            };

            // The order of these calls sets the order on screen: coupons, previously used, free,
            // paid, then the filtered-accounts button.
            result.Add(MBGridSizing.Auto, InitializeCouponOptions());
            result.Add(MBGridSizing.Auto, InitializeUsedOptions());
            result.Add(MBGridSizing.Auto, InitializeFreeOptions());
            result.Add(MBGridSizing.Auto, InitializePaidOptions());

            // The button shows only when HasFilteredAccounts is true. The fixed 20-unit rows above
            // and below it pad it within its own grid.
            VerticalGrid filteredAccountsMessageButton = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasFilteredAccounts")
            };

            filteredAccountsMessageButton.Add
            (
                MBGridSizing.Fixed, 20
            );

            filteredAccountsMessageButton.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new TextButton
                {
                    Command = viewModel.ViewFilteredAccountsNoticeCommand,
                    Font = Fonts.FontNormalBold,
                    Text = Dorladex.Resources.Strings.PayBillFilteredAccounts
                }
            );

            filteredAccountsMessageButton.Add(MBGridSizing.Fixed, 20);

            result.Add(MBGridSizing.Auto, filteredAccountsMessageButton);

            return result;
        }

        /// <summary>
        /// Builds the previously used section. Its table binds to UsedAccounts and the section
        /// hides when HasUsedAccounts is false.
        /// </summary>
        private Section InitializeUsedOptions()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            Section result = new Section
            {
                IsVisibleBinding = new Binding(viewModel, "HasUsedAccounts"),
                Title = Dorladex.Resources.Strings.PaymentOptionPreviouslyUsed
            };

            // Scrolling is turned off on the inner table, so the scrollable root built in
            // OnInitialized moves the whole list. Each tapped row runs SelectCommand.
            TableView<PayBillAccountViewModel> childResult = new TableView<PayBillAccountViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                RenderedCallback = OnItemRendered,
                ItemsBinding = new Binding(viewModel, "UsedAccounts"),
                RowHeight = 75
            };

            result.AddControlView(childResult);

            return result;
        }
        
        /// <summary>
        /// Builds the coupon section. It matches the used section except that it binds
        /// CouponAccounts and adds a "what's this" action that runs CouponWhatsThisCommand.
        /// </summary>
        private Section InitializeCouponOptions()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            Section result = new Section
            {
                ActionText = Dorladex.Resources.Strings.CommandWhatsThis,
                ActionCommand = viewModel.CouponWhatsThisCommand,
                IsVisibleBinding = new Binding(viewModel, "HasCouponAccounts"),
                Title = Dorladex.Resources.Strings.PaymentOptionCoupons
            };

            TableView<PayBillAccountViewModel> childResult = new TableView<PayBillAccountViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                RenderedCallback = OnItemRendered,
                ItemsBinding = new Binding(viewModel, "CouponAccounts"),
                RowHeight = 75
            };

            result.AddControlView(childResult);

            return result;
        }
        
        /// <summary>
        /// Builds the free section. IsFreeAccountsVisible shows it. Inside, three grids have their
        /// own visibility: the no-free message shows when HasFreeAccounts is false, the wrap grid
        /// shows when HasFreeAccounts is true and HasFreeExistingAccounts is false, and the table
        /// shows when HasFreeExistingAccounts is true. For example, HasFreeAccounts true and
        /// HasFreeExistingAccounts false shows only the wrap grid of new free options, in boxed
        /// content.
        /// </summary>
        private Section InitializeFreeOptions()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            // The content is boxed only while there is no existing free account; the inverted
            // binding turns boxing off once the table of existing accounts takes over.
            Section result = new Section
            {
                IsContentBoxedBinding = new Binding(viewModel, "HasFreeExistingAccounts", new InvertBooleanConverter()),
                IsVisibleBinding = new Binding(viewModel, "IsFreeAccountsVisible"),
                Title = Dorladex.Resources.Strings.PaymentOptionFree
            };

            VerticalGrid childGrid = new VerticalGrid();

            VerticalGrid messageGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasFreeAccounts", new InvertBooleanConverter())
            };

            messageGrid.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new ImageView
                {
                    Image = new MBImage("Images/header_paybill_nofree")
                }
            );

            messageGrid.Add(MBGridSizing.Fixed, 20);

            messageGrid.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontNormalBold,
                    Text = Dorladex.Resources.Strings.ChooseAccountNoFreeTitle,
                    TextAlignment = MBTextAlignment.Center,
                }
            );

            messageGrid.Add(MBGridSizing.Fixed, 20);

            // The message text comes from NoFreeMessage instead of a fixed resource string, so the
            // view model decides what it says.
            messageGrid.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontSmall,
                    Padding = new MBThickness(0, 15, 0, 15),
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "NoFreeMessage"),
                    TextColor = Colors.GrayText
                }
            );

            childGrid.Add(MBGridSizing.Auto, messageGrid);

            // The MultiBinding ANDs two flags. With HasFreeAccounts true and
            // HasFreeExistingAccounts true, the inverted second value is false, so this grid hides
            // and the table below shows instead.
            VerticalGrid freeGrid = new VerticalGrid
            {
                IsVisibleBinding = new MultiBinding
                (
                    new Binding[]
                    {
                        new Binding(viewModel, "HasFreeAccounts"),
                        new Binding(viewModel, "HasFreeExistingAccounts", new InvertBooleanConverter())
                    },

                    new MultiBooleanAndToBooleanConverter()
                )
            };
            
            freeGrid.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontSmall,
                    Text = Dorladex.Resources.Strings.ChooseAccountNewFreeDescription,
                    TextAlignment = MBTextAlignment.Left
                }
            );

            freeGrid.Add(MBGridSizing.Fixed, 20);

            // The wrap grid renders each FreeAccounts item through OnNewItemRendered as a logo
            // button, spaced 20 units scaled by MBMetrics.Scale.
            freeGrid.Add
            (
                MBGridSizing.Auto,

                new WrapGrid
                {
                    ItemProvider = new GridItemProvider<PayBillAccountViewModel>
                    {
                        ItemsBinding = new Binding(viewModel, "FreeAccounts"),
                        RenderCallback = OnNewItemRendered
                    },

                    Spacing = MBMetrics.Scale(20)
                }
            );

            childGrid.Add(MBGridSizing.Auto, freeGrid);

            // This table binds the same FreeAccounts collection as the wrap grid. Which of the two
            // shows depends on HasFreeExistingAccounts.
            childGrid.Add
            (
                MBGridSizing.Auto,

                new TableView<PayBillAccountViewModel>
                {
                    Command = viewModel.SelectCommand,
                    IsScrollEnabled = false,
                    IsStandalone = false,
                    IsVisibleBinding = new Binding(viewModel, "HasFreeExistingAccounts"),
                    RenderedCallback = OnItemRendered,
                    ItemsBinding = new Binding(viewModel, "FreeAccounts"),
                    RowHeight = 75
                }
            );

            result.AddControlView(childGrid);

            return result;
        }
        
        /// <summary>
        /// Builds the paid section, which HasPaidAccounts shows. Its wrap grid binds to the
        /// inverted HasPaidExistingAccounts and its table binds to the flag directly, so exactly
        /// one of them shows at a time, and both show PaidAccounts.
        /// </summary>
        private Section InitializePaidOptions()
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            Section result = new Section
            {
                IsContentBoxedBinding = new Binding(viewModel, "HasPaidExistingAccounts", new InvertBooleanConverter()),
                IsVisibleBinding = new Binding(viewModel, "HasPaidAccounts"),
                Title = Dorladex.Resources.Strings.PaymentOptionPaid,
            };

            VerticalGrid childGrid = new VerticalGrid();

            VerticalGrid noExistingGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasPaidExistingAccounts", new InvertBooleanConverter())
            };

            noExistingGrid.Add
            (
                MBGridSizing.Auto,

                new Label
                {
                    Font = Fonts.FontSmall,
                    Text = Dorladex.Resources.Strings.ChooseAccountNewPaidDescription,
                    TextAlignment = MBTextAlignment.Left
                }
            );

            noExistingGrid.Add(MBGridSizing.Fixed, 20);

            noExistingGrid.Add
            (
                MBGridSizing.Auto,

                new WrapGrid
                {
                    ItemProvider = new GridItemProvider<PayBillAccountViewModel>
                    {
                        ItemsBinding = new Binding(viewModel, "PaidAccounts"),
                        RenderCallback = OnNewItemRendered
                    },

                    Spacing = MBMetrics.Scale(20)
                }
            );

            childGrid.Add(MBGridSizing.Auto, noExistingGrid);

            childGrid.Add
            (
                MBGridSizing.Auto,

                new TableView<PayBillAccountViewModel>
                {
                    Command = viewModel.SelectCommand,
                    IsScrollEnabled = false,
                    IsStandalone = false,
                    IsVisibleBinding = new Binding(viewModel, "HasPaidExistingAccounts"),
                    RenderedCallback = OnItemRendered,
                    ItemsBinding = new Binding(viewModel, "PaidAccounts"),
                    RowHeight = 75
                }
            );

            result.AddControlView(childGrid);

            return result;
        }

        /// <summary>
        /// Fills each table cell. It sets text wrapping, then the logo image, title and up to three
        /// detail lines from the stored bindings. It then adds a status annotation image and a
        /// balance adorner bound to the item's properties.
        /// </summary>
        protected void OnItemRendered(TableViewCell cell, object item)
        {
            cell.TextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;

            // These null checks matter because OnDisposed clears the binding fields. A cell
            // rendered after that gets no image or details, and its title falls back to
            // item.ToString().
            if (itemImageBinding != null)
                cell.UpdateImageBinding(item, itemImageBinding.SourcePath, itemImageBinding.Converter);

            if (itemTitleBinding != null)
                cell.UpdateTextBinding(item, itemTitleBinding.SourcePath, itemTitleBinding.Converter);
            else
                cell.Text = item.ToString();

            if (itemDetailsBinding != null)
            {
                cell.DetailsTextFlow = MBTextFlow.WordWrap | MBTextFlow.TruncateAllLines;
                cell.DetailsMaxLines = 3;
                cell.UpdateDetailsTextBinding(item, itemDetailsBinding.SourcePath, itemDetailsBinding.Converter);
            }

            cell.IsAdornerTextVisible = true;
            cell.IsAnnotationImageVisible = true;

            // The annotation image and its color are both derived from the same pair,
            // BalanceSyncStatusCode and BalanceAge. Each cell gets new MultiBindings, but they
            // share the two converters.
            cell.AnnotationImageBinding = new MultiBinding
            (
                new Binding[]
                {
                    new Binding(item, "BalanceSyncStatusCode"),
                    new Binding(item, "BalanceAge")
                },

                converterAnnotation
            );

            cell.AnnotationImageColorBinding = new MultiBinding
            (
                new Binding[]
                {
                    new Binding(item, "BalanceSyncStatusCode"),
                    new Binding(item, "BalanceAge")
                },

                converterAnnotationColor
            );

            // The adorner text shows the item's BalanceAmount.
            cell.UpdateAdornerTextBinding(item, "BalanceAmount");

            // The color is chosen between ThemeGreen and BlackText by IsCoupon. Unlike the shared
            // converters, a new converter is created for each cell.
            cell.UpdateAdornerTextColorBinding
            (
                item,
                "IsCoupon",

                new BooleanToColorConverter
                (
                    Colors.ThemeGreen,
                    Colors.BlackText
                )
            );
        }

        /// <summary>
        /// Builds the logo button that a wrap grid shows for one new account. The item is passed as
        /// CommandParameter, so SelectCommand learns which account was tapped. The image has a
        /// transparent color, and pressing it tints it with black at 0.1 opacity.
        /// </summary>
        private Control OnNewItemRendered(PayBillAccountViewModel item)
        {
            PayBillChooseAccountViewModel viewModel = GetViewModel<PayBillChooseAccountViewModel>();

            return new TextButton
            {
                Command = viewModel.SelectCommand,
                CommandParameter = item,
                Font = Fonts.FontNormal,
                ImageBinding = new Binding(item, "Logo", converterLogoNew),
                ImageColor = Colors.Transparent,
                ImagePressColor = Colors.Black.Transparent(0.1f),
                ImagePadding = MBThickness.Empty,
                TextPadding = MBThickness.Empty
            };
        }

        /// <summary>
        /// Only the two logo converters are disposed and cleared. The bindings are only set to
        /// null, and the base class cleans up last.
        /// </summary>
        protected override void OnDisposed()
        {
            if (converterLogo != null)
            {
                converterLogo.Dispose();
                converterLogo = null;
            }

            if (converterLogoNew != null)
            {
                converterLogoNew.Dispose();
                converterLogoNew = null;
            }

            itemTitleBinding = null;
            itemDetailsBinding = null;
            itemImageBinding = null;

            base.OnDisposed();
        }

        /// <summary>
        /// These fields are set once in the constructor. OnDisposed clears the logo converters and
        /// bindings, and OnItemRendered checks the bindings for null.
        /// </summary>
        private SyncStatusAndTimeToAnnotationImageConverter converterAnnotation;
        private SyncStatusAndTimeToAnnotationImageColorConverter converterAnnotationColor;
        private CachedLogoToImageConverter converterLogo;
        private PayBillChooseAccountLogoToImageConverter converterLogoNew;
        private Binding itemTitleBinding;
        private Binding itemDetailsBinding;
        private ThreadedBinding itemImageBinding;
        private BooleanToColorConverter converterTitleColor;
        private BooleanToFontConverter converterTitleFont;
    }
}
