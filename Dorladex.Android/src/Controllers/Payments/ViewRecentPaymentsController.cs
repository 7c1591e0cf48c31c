/*
 * Builds the portrait screen that lists recent payments in a grouped table bound to the view
 * model's Items. Each payment is sorted into a Processing, Scheduled or Other section by its
 * status. An empty view holding an image, a description and a pay button has its visibility bound
 * to the view model's IsEmpty.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Payments;

using AppActivity = Android.App.ActivityAttribute;
using Orientation = Android.Content.PM.ScreenOrientation;
using ConfigurationChanges = Android.Content.PM.ConfigChanges;
using Dorladex.Models;

namespace Dorladex.Controllers.Payments
{
  /// <summary>
  /// Registers the controller as an Android activity under a fixed Java name and locks it to
  /// portrait orientation.
  /// </summary>
  [AppActivity(Name = "com.dorladex.android.payments.ViewRecentPaymentsActivity", ScreenOrientation = Orientation.Portrait)]
  internal class ViewRecentPaymentsController : DorladexController
  {
    public ViewRecentPaymentsController()
      : base(new ViewRecentPaymentsViewModel())
    {
    }

    protected override void OnInitialized()
    {
      ViewRecentPaymentsViewModel model = GetViewModel<ViewRecentPaymentsViewModel>();

      Title = Strings.ViewRecentPaymentsTitle;

      // One logo converter instance is shared by the image binding of every cell.
      LogoToImageConverter convertToImage = new LogoToImageConverter();

      // The empty view is built before the table so it can be passed in as the table's EmptyView.
      TableViewEmpty emptyView = InitializeEmptyContent();

      GroupedTableView<ViewRecentPaymentViewModel> table = new GroupedTableView<ViewRecentPaymentViewModel>
      {
        Command = model.SelectCommand,
        EmptyView = emptyView,
        RenderedCallback = (cell, payment) =>
        {
          // Runs for each rendered cell with that row's payment item and rebinds the cell's
          // amount, details, image, title and grayed-out state to that item. Deleted payments gray
          // out both image and text, and details wrap over at most two lines.
          cell.AdornerTextFont = Fonts.FontSmall;
          cell.DetailsMaxLines = 2;
          cell.DetailsTextFlow = MBTextFlow.WordWrap;
          cell.GrayedOutStyle = MBTableViewCellGrayedOutStyle.ImageGrayedOut | MBTableViewCellGrayedOutStyle.TextGrayedOut;
          cell.IsAdornerTextVisible = true;
          cell.UpdateAdornerTextBinding(payment, "AmountText");
          cell.UpdateDetailsTextBinding(payment, "Details");
          cell.UpdateIsGrayedOutBinding(payment, "Deleted");
          cell.UpdateImageBinding(payment, "Logo", convertToImage);
          cell.UpdateTextBinding(payment, "Title");
        },
        RowHeight = 75,
        Sections = new[]
        {
          Strings.ViewRecentPaymentsProcessingHeader,
          Strings.ViewRecentPaymentsScheduledHeader,
          Strings.ViewRecentPaymentsOtherHeader
        },
        SectionCallback = (payment) =>
        {
          // Any status other than Processing or Scheduled falls into the Other section. The
          // returned strings match the entries of the Sections array, and that array fixes the
          // order of the sections.
          switch (payment.Status)
          {
            case BillReceiptStatus.Processing:
              return Strings.ViewRecentPaymentsProcessingHeader;

            case BillReceiptStatus.Scheduled:
              return Strings.ViewRecentPaymentsScheduledHeader;

            default:
              return Strings.ViewRecentPaymentsOtherHeader;
          }
        }
      };

      AddControlView(table);

      // Items are bound only after the table has been added to the controller.
      table.ItemsBinding = new Binding(model, "Items");
    }

    /// <summary>
    /// Lays out the empty state as a vertical stack: a centered image, a 25-unit gap, a centered
    /// description, a 10-unit gap, then a centered pay button.
    /// </summary>
    private TableViewEmpty InitializeEmptyContent()
    {
      ViewRecentPaymentsViewModel model = GetViewModel<ViewRecentPaymentsViewModel>();

      TableViewEmpty emptyView = new TableViewEmpty
      {
        IsVisibleBinding = new Binding(model, "IsEmpty")
      };

      VerticalGrid emptyContent = new VerticalGrid();
      emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_payments"));
      emptyContent.Add(MBGridSizing.Fixed, 25f);

      emptyContent.Add(MBGridSizing.Auto, new Label
      {
        Font = Fonts.FontNormal,
        Text = Strings.ViewRecentPaymentsEmptyDescription,
        TextAlignment = MBTextAlignment.Center
      });

      emptyContent.Add(MBGridSizing.Fixed, 10f);
      emptyContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton
      {
        Command = model.PayWithPrismCommand,
        Font = Fonts.FontNormalBold,
        Text = Strings.CommandPayWithPrism
      });

      emptyView.AddControlView(emptyContent);

      return emptyView;
    }
  }
}
