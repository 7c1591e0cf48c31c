/*
 * Builds the previous-bills section of a sub-service page: a header row with a title and a
 * view-all button, then a non-scrolling table of bills taken from the view model's Items, then a
 * trailing gap. The whole section shows or hides with IsSectionVisible.
 */
namespace Dorladex.Controllers.Services.SubServices
{
   using Dorladex.Controls;
   using Dorladex.Data;
   using Dorladex.Models;
   using Dorladex.Resources;
   using Dorladex.ViewModels.Services.SubServices;
   using System;

   class SubServiceBillsView : DorladexView<SubServiceBillsViewModel>
   {
    protected override void OnInitialized()
      {
         var content = new VerticalGrid() { IsVisibleBinding = new Binding(ViewModel, "IsSectionVisible") };
         AddHeader(content);
         AddTable(content);
         content.Add(MBGridSizing.Fixed, 25);
         View = content;
      }

      private void AddHeader(VerticalGrid content)
      {
         var viewModel = this.ViewModel;
         var header = new HorizontalGrid();
         // The fixed 13 columns pad both ends of the row, and the star column gives the title all
         // the width left after the auto-sized button.
         header.Add(MBGridSizing.Fixed, 13);
         header.Add(MBGridSizing.Star, 1, new Label() { Font = Fonts.FontNormalBold, Text = Strings.ServicePreviousBills, TextColor = Colors.DarkGrayText });
         header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton() { Command = viewModel.ViewAllCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandViewAllBills });
         header.Add(MBGridSizing.Fixed, 13);
         content.Add(MBGridSizing.Auto, header);
         content.Add(MBGridSizing.Fixed, 10);
      }

      private void AddTable(VerticalGrid content)
      {
         var viewModel = this.ViewModel;
         // Items pass through LimitedDataSourceConverter with 2 as its parameter before they reach
         // the table, and scrolling is off so the table does not scroll on its own inside the
         // page.
         content.Add(MBGridSizing.Auto, new TableView<SubServiceBillViewModel>()
         {
            Command = viewModel.SelectCommand,
            IsScrollEnabled = false,
            IsStandalone = false,
            ItemsBinding = new Binding()
            {
               Converter = new LimitedDataSourceConverter<SubServiceBillViewModel>(),
               ConverterParameter = 2,
               Source = viewModel,
               SourcePath = "Items",
            },
            RenderedCallback = (cell, bill) =>
            {
               cell.IsAdornerTextVisible = true;
               cell.UpdateAdornerTextBinding(bill, "Amount");
               cell.UpdateTextBinding(bill, "DueDate");
               cell.UpdateDetailsTextBinding(bill, "PaidDate");
            }
         });
      }
   }
}
