/*
 * Android activity that lists the amounts a bill can be paid with. A table shows the view model's
 * Items, each with a title and details, and a tap runs SelectCommand. Below the rows, a footer
 * holds an optional text line and a button that runs AmountRestrictedCommand to explain why the
 * amount is limited. A Cancel button in the left bar runs CancelCommand. The screen only lays out
 * views and binds them; choosing, cancelling and the footer text all come from the view model.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.Controllers.Services.Bills
{
    [Activity(Name="com.dorladex.android.services.bills.PayBillChooseAmountActivity", ScreenOrientation=ScreenOrientation.Portrait)]
    internal class PayBillChooseAmountController : PopupController
    {
        public PayBillChooseAmountController() : base(new PayBillChooseAmountViewModel())
        {
        }

        protected override void OnInitialized()
        {
            PayBillChooseAmountViewModel viewModel = GetViewModel<PayBillChooseAmountViewModel>();

            Title = Dorladex.Resources.Strings.ChooseAmountTitle;

            AddLeftBarButton
            (
                new NavigationBarTextButton
                {
                    Command = viewModel.CancelCommand,
                    Text = Dorladex.Resources.Strings.CommandCancel
                }
            );

            VerticalGrid footerContent = new VerticalGrid();

            footerContent.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new Label
                {
                    Font = Fonts.FontSmall,
                    IsVisibleBinding = new Binding(viewModel, "FooterText", new EmptyToHiddenConverter()),
                    TextAlignment = MBTextAlignment.Center,
                    TextBinding = new Binding(viewModel, "FooterText")
                }
            );

            // The fixed 20-unit spacer is not bound to visibility, so it stays above the button
            // even when the label is hidden.
            footerContent.Add(MBGridSizing.Fixed, 20);

            footerContent.Add
            (
                MBGridSizing.Auto,
                MBGridAlignment.Center,

                new TextButton
                {
                    Command = viewModel.AmountRestrictedCommand,
                    Font = Fonts.FontSmallBold,
                    Text = Dorladex.Resources.Strings.CommandWhyCantIPayMore
                }
            );

            // The footer wraps the grid and is given to the table as FooterView, so it appears
            // after the amount rows.
            TableViewFooter footer = new TableViewFooter();

            footer.AddControlView(footerContent);

            AddControlView
            (
                new TableView<PayBillAmountViewModel>
                {
                    Command = viewModel.SelectCommand,
                    FooterView = footer,
                    ItemsBinding = new Binding(viewModel, "Items"),

                    RenderedCallback = delegate (TableViewCell cell, PayBillAmountViewModel item)
                    {
                        // Cells show no adorner image. Title and details are bound to each
                        // PayBillAmountViewModel as the row is rendered.
                        cell.IsAdornerImageVisible = false;
                        cell.UpdateDetailsTextBinding(item, "Details");
                        cell.UpdateTextBinding(item, "Title");
                    }
                }
            );
        }
    }
}
