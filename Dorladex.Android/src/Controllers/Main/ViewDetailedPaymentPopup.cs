/*
 * Shows a payment's detailed receipt in a popup: a title, then either a loading spinner or the
 * receipt in a web view, then an Okay button. IsReady on the view model decides which of the two
 * middle areas is visible, and Details supplies the web view's content. The Okay button and the
 * overlay's cancel both run CloseCommand.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Payments;

namespace Dorladex.Controllers.Main
{
    class ViewDetailedPaymentPopup : DorladexPopup
    {
        public ViewDetailedPaymentPopup() : base(new ViewDetailedPaymentViewModel())
        {
        }
        
        #region Control Initialization

        protected override void OnInitialized()
        {
            var viewModel = GetViewModel<ViewDetailedPaymentViewModel>();

            var root = new VerticalGrid();
            root.Add(MBGridSizing.Fixed, 15);
            root.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label {
                Font = Fonts.FontMediumNarrowBold,
                Text = Strings.DetailedReceiptTitle
            });
            root.Add(MBGridSizing.Fixed, 20);

            // Visible once IsReady is true. It holds a 1-unit top border, the 300-unit web view
            // and a 1-unit bottom border, 1 + 300 + 1 = 302 in all.
            var table = new VerticalGrid
            {
              IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady))
            };

            table.Add(MBGridSizing.Fixed, 1, new Border
            {
                BackgroundColor = Colors.InputFieldBorder,
                BorderThickness = MBThickness.Empty
            });
            
            // The web view's content comes from Details through TextBinding, so it follows changes
            // to that property.
            table.Add(MBGridSizing.Fixed, 300, new WebView
            {
                BackgroundColor = Colors.InputFieldInOverlayBackground,
                Padding = new MBThickness(10f, 13f, 10f, 13f),
                TextBinding = new Binding(viewModel, nameof(viewModel.Details))
            });

            table.Add(MBGridSizing.Fixed, 1, new Border {
                BackgroundColor = Colors.InputFieldBorder,
                BorderThickness = MBThickness.Empty                
            });

            // The loading counterpart, visible while IsReady is false. Equal star rows above and
            // below centre the spinner, whose size of 50 is scaled through MBMetrics.Scale.
            var loadingDetailsGrid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter())
            };
            
            loadingDetailsGrid.Add(MBGridSizing.Star, 1);

            loadingDetailsGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle()
            {
                IsVisibleBinding = new Binding(viewModel, nameof(viewModel.IsReady), new InvertBooleanConverter()),
                SquareSize = MBMetrics.Scale(50)
            });

            loadingDetailsGrid.Add(MBGridSizing.Star, 1);

            // Both areas get 302-unit rows, the table's exact height, so the table and the spinner
            // block are the same height.
            root.Add(MBGridSizing.Fixed, 302, table);

            root.Add(MBGridSizing.Fixed, 302, loadingDetailsGrid);

            root.Add(MBGridSizing.Fixed, 20);

            // Centred, 40-high Okay button with a scaled minimum width of 135, running the same
            // CloseCommand as the overlay.
            root.Add(MBGridSizing.Fixed, MBGridAlignment.Center, 40, new Button(MBButtonStyle.Theme)
            {
                Command = viewModel.CloseCommand,
                TextFont = Fonts.FontMediumNarrowBold,
                MinWidth = MBMetrics.Scale(135),
                Text = Strings.CommandOkay
            });

            root.Add(MBGridSizing.Fixed, 8);

            var overlay = new PopupOverlay
            {
                CancelCommand = viewModel.CloseCommand
            };

            overlay.AddControlView(root);
            AddControlView(overlay);
        }
        #endregion
    }
}
