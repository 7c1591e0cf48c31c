/*
 * Embedded section that previews previous bills. It stacks a header row holding a title and a
 * view-all button, then a non-scrolling bill table, then a 25-unit bottom spacer. The whole
 * section is hidden while the view model's HasItems is false. Rows render the same way as in
 * BillsController.
 */
using System;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    internal class BillsView : DorladexView<BillsViewModel>
    {
        protected override void OnInitialized()
        {
            var grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(ViewModel, "HasItems")
            };
            AddHeader(grid);
            AddTable(grid);
            grid.Add(MBGridSizing.Fixed, 25);
            View = grid;
        }

        private void AddHeader(VerticalGrid content)
        {
            var viewModel = ViewModel;
            var grid = new HorizontalGrid();
            // Fixed 13-unit columns pad both ends of the row. The star column lets the title take
            // the remaining width, while the button sizes to its content.
            grid.Add(MBGridSizing.Fixed, 13);
            grid.Add(MBGridSizing.Star, 1, new Label
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.ReminderPreviousBills,
                TextColor = Colors.DarkGrayText
            });
            grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
            {
                Command = viewModel.ViewAllCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandViewAllBills
            });
            grid.Add(MBGridSizing.Fixed, 13);
            content.Add(MBGridSizing.Auto, grid);
            content.Add(MBGridSizing.Fixed, 10);
        }

        private void AddTable(VerticalGrid content)
        {
            var viewModel = ViewModel;
            // The table does not scroll itself and is marked as not standalone, because it sits
            // inside the enclosing grid, which adds a 10-unit gap above it.
            content.Add(MBGridSizing.Auto, new TableView<BillViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false, 
                IsStandalone = false,
                ItemsBinding = new Binding
                {
                    Converter = new LimitedDataSourceConverter<BillViewModel>(),
                    ConverterParameter = 2,
                    Source = viewModel,
                    SourcePath = "Items"
                },
                RenderedCallback = (cell, bill) =>
                {
                    // The cell layout matches BillsController: the due date as text, the paid date
                    // as details, and AmountDecimal formatted by
                    // ReminderBillAmountToStringConverter in the adorner.
                    cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(bill, "AmountDecimal", new ReminderBillAmountToStringConverter());
                    cell.UpdateDetailsTextBinding(bill, "PaidDate");
                    cell.UpdateTextBinding(bill, "DueDate");
                }
            });
        }
    }

}
