/*
 * Builds a portrait-only Android activity that lists a sub-service's payments. The constructor
 * hands a new SubServicePaymentsViewModel to the base controller, and OnInitialized binds a table
 * of payments to that view model.
 */
using Android.App;
using Android.Content.PM;

using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.Controllers.Services.SubServices
{
    /// <summary>
    /// The Name argument sets the Java class name that Android registers for this activity, and
    /// ScreenOrientation.Portrait keeps it upright.
    /// </summary>
    [Activity(Name="com.dorladex.android.services.SubServicePaymentsActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    class SubServicePaymentsController : DorladexController
    {
        public SubServicePaymentsController() : base(new SubServicePaymentsViewModel()) { }


        protected override void OnInitialized()
        {
            SubServicePaymentsViewModel viewModel = GetViewModel<SubServicePaymentsViewModel>();
            Title = Strings.ServicePayments;

            TableView<SubServicePaymentViewModel> paymentsTable = new TableView<SubServicePaymentViewModel>() {
                Command = viewModel.SelectCommand,

                RenderedCallback = delegate(TableViewCell cell, SubServicePaymentViewModel payment) {
                    cell.IsAdornerTextVisible = true;
                    cell.UpdateAdornerTextBinding(payment, "AmountPaidCurrency");
                    cell.UpdateAdornerTextColorBinding(payment, "AmountPaid", new AmountToColorConverter());
                    cell.UpdateDetailsTextBinding(payment, "Status");
                    cell.UpdateTextBinding(payment, "PaidDate");
                }
            };
            AddControlView(paymentsTable);
            // Items is bound directly, with no converter. The inline table in
            // SubServicePaymentsView instead passes Items through LimitedDataSourceConverter.
            paymentsTable.ItemsBinding = new Binding(viewModel, "Items");
        }
    }
}
