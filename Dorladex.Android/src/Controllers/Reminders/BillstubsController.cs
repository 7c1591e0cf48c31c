/*
 * Shows the full list of bill stubs as a table bound to BillstubsViewModel.Items. Selecting a row
 * runs the view model's SelectCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
	/// <summary>
	/// Controller for displaying bill stubs with links to each full bill
	/// </summary>
	[Activity(Name = "com.dorladex.android.reminders.BillstubsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class BillstubsController : DorladexController
	{
		public BillstubsController()
			: base(new BillstubsViewModel())
		{
		}

		protected override void OnInitialized()
		{
			Title = Strings.ServiceBills;
			BillstubsViewModel model = GetViewModel<BillstubsViewModel>();
			
			TableView<BillViewModel> table = new TableView<BillViewModel>()
			{
				Command = model.SelectCommand,
				RenderedCallback = delegate(TableViewCell cell, BillViewModel bill)
				{
					// Each cell is rebound to its bill when it is rendered: the amount appears as
					// adorner text through the converter, the paid date as details, and the due
					// date as the main text.
					cell.IsAdornerTextVisible = true;
					cell.UpdateAdornerTextBinding(bill, "AmountDecimal", new ReminderBillAmountToStringConverter());
					cell.UpdateDetailsTextBinding(bill, "PaidDate");
					cell.UpdateTextBinding(bill, "DueDate");
				},
			};
			
			AddControlView(table);
			// Items are bound only after the table has been added as the control view.
			table.ItemsBinding = new Binding(model, "Items");
		}
	}
}
