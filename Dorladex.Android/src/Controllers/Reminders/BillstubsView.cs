/*
 * Builds the home-screen section for bill stubs from a header row, an embedded table and trailing
 * spacing, all stacked in one vertical grid. The whole section is hidden while the view model's
 * HasItems is false. The header's view-all button and the table's rows run commands on the same
 * BillstubsViewModel, which is supplied by the DorladexView base.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
	/// <summary>
	/// View for displaying bill stubs for the home screen
	/// </summary>
	internal class BillstubsView : DorladexView<BillstubsViewModel>
	{
		protected override void OnInitialized()
		{
			VerticalGrid root = new VerticalGrid()
			{
				IsVisibleBinding = new Binding(ViewModel, "HasItems"),
			};
			
			AddHeader(root);
			AddTable(root);
			// 25-unit spacing below the table, which is hidden along with the section.
			root.Add(MBGridSizing.Fixed, 25);
			
			View = root;
		}
		
		private void AddHeader(VerticalGrid content)
		{
			BillstubsViewModel model = ViewModel;
			HorizontalGrid grid = new HorizontalGrid();
			
			// Fixed 13-unit margins on both sides; the title takes the remaining width (Star) and
			// the button takes only its own size.
			grid.Add(MBGridSizing.Fixed, 13);
			grid.Add(MBGridSizing.Star, 1, new Label()
			{
				Font = Fonts.FontNormalBold,
				Text = Strings.SummaryFutureBills,
				TextColor = Colors.DarkGrayText,
			});
			
			grid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
			{
				Command = model.ViewAllCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandViewAllBills,
			});
			
			grid.Add(MBGridSizing.Fixed, 13);
			
			content.Add(MBGridSizing.Auto, grid);
			// 10-unit gap between the header row and the table.
			content.Add(MBGridSizing.Fixed, 10);
		}
		
		private void AddTable(VerticalGrid content)
		{
			BillstubsViewModel model = ViewModel;
			
			// The table does not scroll and is not standalone, so it sits inside the surrounding
			// home content; Items passes through LimitedDataSourceConverter with a parameter of 2
			// before it reaches the table.
			content.Add(MBGridSizing.Auto, new TableView<BillViewModel>()
			{
				Command = model.SelectCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding()
				{
					Converter = new LimitedDataSourceConverter<BillViewModel>(),
					ConverterParameter = 2,
					Source = model,
					SourcePath = "Items",
				},
				RenderedCallback = delegate(TableViewCell cell, BillViewModel bill)
				{
					// Cell rendering matches the full bill stub list: the amount is the adorner,
					// the paid date the details, and the due date the main text.
					cell.IsAdornerTextVisible = true;
					cell.UpdateAdornerTextBinding(bill, "AmountDecimal", new ReminderBillAmountToStringConverter());
					cell.UpdateDetailsTextBinding(bill, "PaidDate");
					cell.UpdateTextBinding(bill, "DueDate");
				},
			});
		}
	}
}
