/*
 * Full-screen list of bills from BillsViewModel. Each row shows the due date as its text, the paid
 * date as details, and the amount formatted as adorner text. Tapping a row runs SelectCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    [Activity(Name = "com.dorladex.android.reminders.BillsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class BillsController : DorladexController
    {
        public BillsController() : base(new BillsViewModel())
		{
        }

        protected override void OnInitialized()
		{
			Title = Strings.ServiceBills;
		    var viewModel = GetViewModel<BillsViewModel>();
		    var tableView = new TableView<BillViewModel>
		    {
		        Command = viewModel.SelectCommand,
		        RenderedCallback = (cell, bill) =>
		        {
		            cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(bill, "AmountDecimal", new ReminderBillAmountToStringConverter());
                    cell.UpdateDetailsTextBinding(bill, "PaidDate");
                    cell.UpdateTextBinding(bill, "DueDate");
		        }
            };
		    AddControlView(tableView);
            // Items are bound only after the table has been added with AddControlView. Most other
            // screens here set ItemsBinding in the initializer instead.
            tableView.ItemsBinding = new Binding(viewModel, "Items");
		}
    }

}
