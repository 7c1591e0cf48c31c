/*
 * Builds the payments section that sits inside a larger sub-service screen: a header with a
 * view-all button, a bordered box for the description, and a short non-scrolling payments table.
 * OnInitialized stacks these three parts in call order inside one vertical grid, adds a 25-unit
 * gap and assigns the grid as View. The grid's visibility follows IsSectionVisible. The header
 * button and the table both follow HasItems, so with no items only the title stays, plus the
 * description box when Description is set.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.Controllers.Services.SubServices
{
    class SubServicePaymentsView : DorladexView<SubServicePaymentsViewModel>
    {
        protected override void OnInitialized()
        {
            VerticalGrid content = new VerticalGrid() {

                IsVisibleBinding = new Binding(ViewModel, "IsSectionVisible")
            };

            AddHeader(content);
            AddEmptyContent(content);
            AddTable(content);

            content.Add(MBGridSizing.Fixed, 25);

            View = content;
        }




        void AddHeader(VerticalGrid content)
        {
            SubServicePaymentsViewModel viewModel = ViewModel;

            HorizontalGrid header = new HorizontalGrid();
            // The Fixed 13 entries at both ends act as side margins. The Star entry between them
            // gives the title the leftover width, while the Auto button keeps its own size.
            header.Add(MBGridSizing.Fixed, 13);
            header.Add(MBGridSizing.Star, 1, new Label() {
                Font = Fonts.FontNormalBold,
                Text = Strings.ServicePayments,
                TextColor = Colors.DarkGrayText
            });
            header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() {
                Command = viewModel.ViewAllCommand,
                IsVisibleBinding = new Binding(viewModel, "HasItems"),
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandViewAllPayments
            });
            header.Add(MBGridSizing.Fixed, 13);

            content.Add(MBGridSizing.Auto, header);
            content.Add(MBGridSizing.Fixed, 10);
        }


        void AddEmptyContent(VerticalGrid content)
        {
            SubServicePaymentsViewModel viewModel = ViewModel;

            VerticalGrid emptyGrid = new VerticalGrid();
            emptyGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_services"));
            emptyGrid.Add(MBGridSizing.Fixed, 20);
            emptyGrid.Add(MBGridSizing.Auto, new Label() {
                Font = Fonts.FontNormal,
                TextBinding = new Binding(viewModel, "Description"),
                TextAlignment = MBTextAlignment.Center,
                Padding = new MBThickness(0f, 15f, 0f, 15f)
            });

            // Visibility depends on Description through EmptyToHiddenConverter, not on HasItems,
            // so the box and the table are governed by separate properties. The border and padding
            // values match the notice and description boxes in SubServiceSummaryView.
            Border emptyBorder = new Border() {
                BorderThickness = new MBThickness(0.5f, 0f, 0.5f, 0f),
                Corners = MBCorners.None,
                IsVisibleBinding = new Binding(viewModel, "Description", new EmptyToHiddenConverter()),
                Padding = new MBThickness(20f, 15f, 20f, 15f)
            };
            emptyBorder.AddControlView(emptyGrid);

            content.Add(MBGridSizing.Auto, emptyBorder);
        }


        void AddTable(VerticalGrid content)
        {
            SubServicePaymentsViewModel viewModel = ViewModel;

            // Items reaches this table through the converter with ConverterParameter 2. The
            // payments activity binds the same Items property with no converter.
            LimitedDataSourceConverter<SubServicePaymentViewModel> converter = new LimitedDataSourceConverter<SubServicePaymentViewModel>();
            content.Add(MBGridSizing.Auto, new TableView<SubServicePaymentViewModel>() {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                IsVisibleBinding = new Binding(viewModel, "HasItems"),
                ItemsBinding = new Binding() {
                    Converter = converter,
                    ConverterParameter = 2,
                    Source = viewModel,
                    SourcePath = "Items"
                },

                RenderedCallback = delegate(TableViewCell cell, SubServicePaymentViewModel payment) {
                    // These are the same cell bindings as in SubServicePaymentsController. The
                    // adorner shows AmountPaidCurrency as text, but its color is derived from the
                    // numeric AmountPaid through AmountToColorConverter.
                    cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(payment, "AmountPaidCurrency");
                    cell.UpdateAdornerTextColorBinding(payment, "AmountPaid", new AmountToColorConverter());
                    cell.UpdateTextBinding(payment, "PaidDate");
                    cell.UpdateDetailsTextBinding(payment, "Status");
                }
            });
        }
    }
}
