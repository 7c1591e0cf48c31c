/*
 * Builds a popup that offers a coupon against one of the user's bills. It shows a description,
 * then a bill area that switches between a loading spinner and either a scrollable bill list or a
 * no-bills message, then a single confirm button, all inside a themed overlay with a coupon header
 * image. Every changing piece is bound to the view model fetched with GetViewModel, so loading
 * state, bills and texts follow its IsReady, HasBills, Bills and description properties. Picking a
 * row runs SelectCommand, the button runs ConfirmCommand, and closing the overlay runs
 * CancelCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Main;

namespace Dorladex.Controllers.Main
{
    class CouponUpsellPopup : DorladexPopup
    {
        public CouponUpsellPopup() : base(new CouponUpsellViewModel())
        {
        }

        #region Control Initialization

        /// <summary>
        /// Builds the whole layout top to bottom: rows are appended to root in the order they
        /// appear on screen.
        /// </summary>
        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<CouponUpsellViewModel>();

            var root = new FormGrid
            {
                Padding = new MBThickness(20, 15, 20, 15)
            };
            
            root.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.Description))
            });

            // The bill area sits between the description and the buttons, so it must be added
            // here, before the spacer and the button row.
            AddBillsContent(root);

            var buttons = new HorizontalGrid
            {
                Padding = new MBThickness(0, 40, 0, 40)
            };
            
            // A single star column of weight 1 holds the confirm button, so the button takes the
            // row's remaining width. Its label comes from ConfirmCommandText, so the view model
            // controls the wording.
            buttons.Add(MBGridSizing.Star, 1, new Button(MBButtonStyle.Theme)
            {
                TextFont = Fonts.FontMediumNarrowBold,
                Command = viewModel.ConfirmCommand,
                Padding = new MBThickness(15, 0, 15, 0),
                TextBinding = new Binding(viewModel, nameof(viewModel.ConfirmCommandText))
            });
            
            // 20-unit gap between the bill area and the button row.
            root.Add(MBGridSizing.Fixed, 20);
            // The button row is a fixed 40 high; the buttons grid's 40-unit padding is on its
            // left and right (MBThickness takes top, left, bottom, right).
            root.Add(MBGridSizing.Fixed, 40, buttons);

            // Closing the overlay runs CancelCommand rather than ConfirmCommand, so dismissing is
            // handled apart from confirming.
            var overlay = new ThemedPopupOverlay
            {
                CloseCommand = viewModel.CancelCommand,
                Image = new MBImage("Images/header_coupon_upsell"),
                IsCloseVisible = true,
                IsImageVisible = true,
                IsThinHeader = true,
                Title = Strings.CouponUpsellTitle
            };
            
            // root must be complete before it goes into the overlay, and the overlay, not root,
            // becomes the popup's content.
            overlay.AddControlView(root);
            AddControlView(overlay);
        }

        /// <summary>
        /// Adds one auto-sized row to root holding a 20-unit gap, a loading row and the bills row.
        /// While IsReady is false the loading row is visible and billsGrid is hidden; once it is
        /// true this flips, and HasBills then picks between the table and the no-bills message.
        /// </summary>
        void AddBillsContent(FormGrid root)
        {
            var viewModel = GetViewModel<CouponUpsellViewModel>();
            
            // Bill content
            var content = new FormGrid();
            content.Add(MBGridSizing.Fixed, 20);

            var loadingBillsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter())
            };
            
            loadingBillsGrid.Add(MBGridSizing.Star, 1);
            // The spinner uses the same inverted IsReady binding as its parent. The equal star
            // rows of weight 1 above and below centre it vertically.
            loadingBillsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter()),
                SquareSize = 40
            });
            loadingBillsGrid.Add(MBGridSizing.Star, 1);
            // 125 matches the height of the bill table, so the spinner takes the same space the
            // list will.
            content.Add(MBGridSizing.Fixed, 125, loadingBillsGrid);

            var billsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady))
            };

            // One converter instance is created here and captured by the callback, so every cell
            // shares it.
            var converter = new LogoToImageConverter();
            // With RowHeight 50 in a 125-high row, 125 / 50 = 2.5 bills are visible before
            // scrolling.
            billsGrid.Add(MBGridSizing.Fixed, 125, new TableView<CouponBillViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = true,
                IsStandalone = false,
                IsTransparent = true,
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.HasBills)),
                ItemsBinding = new Binding(viewModel, nameof(viewModel.Bills)),
                RenderedCallback = (TableViewCell cell, CouponBillViewModel item) => {
                    // For each cell and its item, the main text binds to the biller name, the
                    // detail text to the bill name, and the image to Logo through the shared
                    // converter.
                    cell.BackgroundColor = Colors.InputFieldInOverlayBackground;
                    cell.UpdateDetailsTextBinding(item, nameof(item.BillDisplayName));
                    cell.UpdateImageBinding(item, nameof(item.Logo), converter);
                    cell.UpdateTextBinding(item, nameof(item.BillerDisplayName));
                    cell.TextFont = Fonts.FontNormal;
                },
                RowHeight = 50
            });

            // Shown only when HasBills is false. Because it sits inside billsGrid, it also needs
            // IsReady to be true.
            var noBillsGrid = new FormGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.HasBills), new InvertBooleanConverter())
            };

            noBillsGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontSmall,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, nameof(viewModel.LinkOrAddDescription))
            });

            // Becomes the second, auto-sized row of billsGrid, below the table row.
            billsGrid.Add(MBGridSizing.Auto, noBillsGrid);

            content.Add(MBGridSizing.Auto, billsGrid);

            // The whole bill area becomes one auto row of root, placed after the description
            // label.
            root.Add(MBGridSizing.Auto, content);
        }
        #endregion
    }
}
