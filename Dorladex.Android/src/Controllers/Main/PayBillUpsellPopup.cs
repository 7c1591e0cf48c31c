/*
 * Builds a popup that asks the user to pick a bill to pay. It shows a description, then a bill
 * area with a spinner until the view model reports IsReady, and after that either a scrollable
 * list of bills or, when there are none, a message with buttons to link or add a biller. There is
 * no confirm button: choosing a row runs SelectCommand directly. Everything sits in a themed
 * overlay whose close runs CancelCommand, and all changing content is bound to the
 * PayBillUpsellViewModel fetched with GetViewModel.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    class PayBillUpsellPopup : DorladexPopup
    {
        public PayBillUpsellPopup() : base(new PayBillUpsellViewModel())
        {
        }

        #region Control Initialization

        /// <summary>
        /// The description and the bill area are the only rows of root, and their Add order sets
        /// their order on screen.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<PayBillUpsellViewModel>();
            
            var root = new FormGrid
            {
                Padding = new MBThickness(20, 15, 20, 15)
            };

            root.Add(MBGridSizing.Auto, new Label {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Description))
            });
            
            AddBillsContent(root);

            // The header image and title differ from the coupon popup, but closing still goes
            // through CancelCommand.
            var overlay = new Controls.Popups.ThemedPopupOverlay
            {
                CloseCommand = viewModel.CancelCommand,
                Image = new MBImage("Images/header_card_upsell"),
                IsCloseVisible = true,
                IsImageVisible = true,
                IsThinHeader = true,
                Title = Strings.PayBillInterstitialTitle
            };

            overlay.AddControlView(root);
            AddControlView(overlay);
        }

        /// <summary>
        /// The loading row shows while IsReady is false. Once it is true, billsGrid shows and
        /// HasBills picks between the table and noBillsGrid.
        /// </summary>
        void AddBillsContent(FormGrid root)
        {
            var viewModel = GetViewModel<PayBillUpsellViewModel>();
            
            // Bill content
            var content = new FormGrid();        

            content.Add(MBGridSizing.Fixed, 20);

            var loadingBillsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter())
            };
            
            loadingBillsGrid.Add(MBGridSizing.Star, 1);
            // The spinner size goes through MBMetrics.Scale, so 40 is scaled by the device metrics
            // rather than used raw. The equal star rows around it centre it in the 175 row.
            loadingBillsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle()
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter()),
                SquareSize = MBMetrics.Scale(40)
            });
            loadingBillsGrid.Add(MBGridSizing.Star, 1);
            // 175 matches the height of the bill table below, keeping the spinner in the same
            // space as the list.
            content.Add(MBGridSizing.Fixed, 175, loadingBillsGrid);

            var billsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady))
            };

            // Bill list
            var converter = new LogoToImageConverter();
            // At RowHeight 50 in a 175-high row, 175 / 50 = 3.5 bills are visible before the list
            // scrolls.
            billsGrid.Add(MBGridSizing.Fixed, 175, new TableView<BillViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = true,
                IsStandalone = false,
                IsTransparent = true,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.HasBills)),
                ItemsBinding = new Binding(viewModel, nameof(viewModel.Bills)),
                RenderedCallback = (TableViewCell cell, BillViewModel item) => {
                    // The main text is the bill's display name and the detail line is BillDetails.
                    // The logo goes through the converter created once above and shared by all
                    // cells.
                    cell.BackgroundColor = Colors.InputFieldInOverlayBackground;
                    cell.UpdateDetailsTextBinding(item, nameof(item.BillDetails));
                    cell.UpdateImageBinding(item, nameof(item.Logo), converter);
                    cell.UpdateTextBinding(item, nameof(item.BillDisplayName));
                    cell.TextFont = Fonts.FontNormal;
                },
                RowHeight = 50
            });

            // Visible only when HasBills is false, and only inside a visible billsGrid, so it also
            // needs IsReady.
            var noBillsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.HasBills), new InvertBooleanConverter())
            };
            
            noBillsGrid.Add(MBGridSizing.Auto, new Label {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.LinkOrAddDescription))
            });

            // 50-unit gap between the message and the biller buttons.
            noBillsGrid.Add(MBGridSizing.Fixed, 50);

            // Each biller button has its own visibility binding, so the view model decides whether
            // Link biller, Add biller, both or neither appear. This one runs LinkBillerCommand.
            noBillsGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new MBThickness(0, 20, 0, 20), new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.LinkBillerCommand,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsLinkBillerVisible)),
                Text = "Link biller",
                TextFont = Fonts.FontMediumNarrowBold
            });
            
            // Add biller runs AddBillerCommand and shows when IsAddBillerVisible is true.
            noBillsGrid.Add(MBGridSizing.Fixed, MBGridAlignment.Stretch, 40, new MBThickness(0, 20, 0, 20), new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.AddBillerCommand,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsAddBillerVisible)),
                Text = "Add biller",
                TextFont = Fonts.FontMediumNarrowBold
            });

            // noBillsGrid is the second row of billsGrid, below the table.
            billsGrid.Add(MBGridSizing.Auto, noBillsGrid);

            content.Add(MBGridSizing.Auto, billsGrid);

            // Add to root
            root.Add(MBGridSizing.Auto, content);
        }
        #endregion
    }
}
