/*
 * Builds a date-picking screen: OnInitialized adds a Cancel button, then a table whose rows come
 * from the view model's Items. Tapping a row runs SelectCommand, and a footer button runs
 * SchedulingRestrictedCommand.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
    /// <summary>
    /// Screen for choosing the payment date, locked to portrait. The footer button explains
    /// scheduling limits.
    /// </summary>
    [Activity(Name="com.dorladex.android.services.bills.PayBillChooseDateActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class PayBillChooseDateController : PopupController
    {
        public PayBillChooseDateController() : base(new PayBillChooseDateViewModel())
        {
        }

        protected override void OnInitialized()
        {
            // Every command and binding below reads from this one view model.
            PayBillChooseDateViewModel viewModel = GetViewModel<PayBillChooseDateViewModel>();

            Title = Dorladex.Resources.Strings.ChooseDateTitle;

            AddLeftBarButton
            (
                new NavigationBarTextButton
                {
                    Command = viewModel.CancelCommand,
                    Text = Dorladex.Resources.Strings.CommandCancel
                }
            );

            // Unlike the amount screen, this footer holds only the button, with no bound text
            // above it.
            TableViewFooter footer = new TableViewFooter();

            footer.AddControlView
            (
                new TextButton
                {
                    Command = viewModel.SchedulingRestrictedCommand,
                    Font = Fonts.FontSmallBold,
                    Text = Dorladex.Resources.Strings.CommandWhyCantISchedule
                }
            );

            // Unlike the account tables, IsScrollEnabled and IsStandalone are left at their
            // defaults here, and the table is added directly as the screen's content rather than
            // inside a scrolling root grid.
            AddControlView
            (
                new TableView<PayBillDateViewModel>
                {
                    Command = viewModel.SelectCommand,
                    FooterView = footer,
                    ItemsBinding = new Binding(viewModel, "Items"),

                    RenderedCallback = delegate (TableViewCell cell, PayBillDateViewModel item)
                    {
                        cell.IsAdornerImageVisible = false;
                        // Date rows bind DetailsPicker, not Details as the amount rows do, and
                        // have no adorner image.
                        cell.UpdateDetailsTextBinding(item, "DetailsPicker");
                        cell.UpdateTextBinding(item, "Title");
                    }
                }
            );    
        }
    }
}
