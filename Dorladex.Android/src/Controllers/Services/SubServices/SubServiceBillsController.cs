/*
 * Android activity, locked to portrait, that lists bills in a table titled with the bills service
 * name. Selecting a row runs the view model's SelectCommand. Each row is bound to its own bill:
 * the due date is the main text, the paid date is the details, and the amount is shown as adorner
 * text.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.ViewModels.Services.SubServices;

using Strings = Dorladex.Resources.Strings;

namespace Dorladex.Controllers.Services.SubServices
{
    [Activity(Name = "com.dorladex.android.services.SubServiceBillsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SubServiceBillsController : DorladexController
    {
        #region Constructors

        public SubServiceBillsController() : base(new SubServiceBillsViewModel()) { }

        #endregion

        #region DorladexController

        protected override void OnInitialized()
        {
            SubServiceBillsViewModel model = GetViewModel<SubServiceBillsViewModel>();

            Title = Strings.ServiceBills;

            TableView<SubServiceBillViewModel> table = new TableView<SubServiceBillViewModel>()
            {
                Command = model.SelectCommand,
                RenderedCallback = (cell, bill) =>
                {
                    // The adorner text is made visible so that the amount bound below is actually
                    // shown.
                    cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(bill, "Amount");
                    cell.UpdateDetailsTextBinding(bill, "PaidDate");
                    cell.UpdateTextBinding(bill, "DueDate");
                }
            };

            AddControlView(table);

            // The table is filled from the view model's Items, and each item must be a
            // SubServiceBillViewModel for the callback's bindings to apply.
            table.ItemsBinding = new Dorladex.Data.Binding(model, "Items");
        }

        #endregion
    }
}
