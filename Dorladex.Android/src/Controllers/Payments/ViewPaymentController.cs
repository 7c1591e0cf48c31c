/*
 * Builds the portrait screen that shows a single service payment, binding every control to the
 * ViewPaymentViewModel returned by GetViewModel. OnInitialized sets the title and adds two
 * navigation bar buttons, one for statements and one for help. It then adds a follow-up overlay
 * and a BillView, fills the bill through AddLearnMore and AddDetails, and binds the bill's
 * readiness before attaching it. Each helper fetches the view model again with GetViewModel
 * instead of taking it as a parameter. The controller keeps no state of its own, so visibility,
 * text, colors and actions all come from the view model's properties and commands.
 */
using System.Collections.Generic;
using System.Linq;
using Dorladex.Controls;
using Dorladex.Controls.Specialized;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Payments;

using AppActivity = Android.App.ActivityAttribute;
using ConfigurationChanges = Android.Content.PM.ConfigChanges;
using Orientation = Android.Content.PM.ScreenOrientation;

namespace Dorladex.Controllers.Payments
{
  /// <summary>
  /// Registers the controller as an Android activity under a fixed Java name and locks it to
  /// portrait orientation.
  /// </summary>
  [AppActivity(Name = "com.dorladex.android.payments.ViewPaymentActivity", ScreenOrientation = Orientation.Portrait)]
  internal class ViewPaymentController : DorladexController
  {
    /// <summary>
    /// Hands a new view model to the base class; OnInitialized and the helpers later read it back
    /// through GetViewModel.
    /// </summary>
    public ViewPaymentController()
      : base(new ViewPaymentViewModel())
    {
    }

    protected override void OnInitialized()
    {
      ViewPaymentViewModel model = GetViewModel<ViewPaymentViewModel>();

      Title = Strings.ServicePayment;

      // The statements button has two outcomes: it starts enrollment, or it lists statement
      // documents, depending on IsEnrolledInStatements.
      Command documentsCommand = new Command(() =>
      {
        // The button is already disabled through its CanSelect binding below, and this check keeps
        // the command from doing anything if it runs anyway.
        if (model.CanSelect == false)
          return;

        if (model.IsEnrolledInStatements == false)
        {
          // If the user is not enrolled, no sheet is shown and the enrollment command runs with a
          // null parameter.
          model.EnrollStatementsCommand.Execute(null);
        }
        else
        {
          // At most three documents get their own entry, and each entry passes its document as the
          // parameter to ViewDocumentCommand. With five documents the sheet shows three of them
          // plus the view-all entry, four in all. With no documents it shows only the view-all
          // entry.
          IEnumerable<ActionSheetItem> items = model.Documents.Take(3).Select(d => new ActionSheetTextItem
          {
            Text = d.Name,
            Image = new MBImage("Images/command_pdf"),
            Command = model.ViewDocumentCommand,
            CommandParameter = d
          });

          // Append places the view-all entry after the document entries, so it is always the last
          // item in the sheet.
          items = items.Append(new ActionSheetTextItem
          {
            Text = Strings.CommandViewAllStatements,
            Image = new MBImage("Images/action_item_bills"),
            Command = model.ViewAllDocumentsCommand
          });

          // Both commands in this method configure the sheet obtained from ActionSheet, and each
          // one sets its own image and title right before calling Show.
          ActionSheet sheet = ActionSheet;
          sheet.Image = new MBImage("Images/command_pdf");
          sheet.Title = Strings.StatementsHeader;
          // The query is lazy, so ToArray is where the items are actually built, from the
          // Documents list as it is at the moment the sheet opens.
          sheet.Show(items.ToArray());
        }
      });

      // Enabled state follows CanSelect and visibility follows IsDocumentButtonVisible, so the
      // button can be visible yet inactive.
      AddRightBarButton(new NavigationBarImageButton
      {
        Command = documentsCommand,
        Image = new MBImage("Images/command_pdf"),
        IsEnabledBinding = new Binding(model, "CanSelect"),
        IsVisibleBinding = new Binding(model, "IsDocumentButtonVisible")
      });

      // The help button opens a sheet with one entry, and unlike the statements button it has no
      // enabled or visibility binding.
      AddRightBarButton(new NavigationBarImageButton
      {
        Command = new Command(() =>
        {
          ActionSheet sheet = ActionSheet;
          sheet.Image = new MBImage("Images/action_title_help");
          sheet.Title = Strings.ActionSheetHelp;
          sheet.Show(new ActionSheetItem[]
          {
            new ActionSheetTextItem
            {
              // Narrow devices get the shorter question text, and both texts lead to the same
              // ViewHelpCommand.
              Command = model.ViewHelpCommand,
              Text = DeviceInfo.IsNarrow ? Strings.CommandIHaveAQuestionPaymentShort : Strings.CommandIHaveAQuestionPayment
            }
          });
        }),
        Image = new MBImage("Images/command_gear")
      });

      // The overlay reads the same IsOperationPending and IsOperationCompleted flags that the bill
      // view binds, along with the FollowUp value and the pending and completed texts.
      FollowUpOverlay followUpOverlay = new FollowUpOverlay
      {
        FollowUpBinding = new Binding(model, "FollowUp"),
        IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
        IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
        OperationCompletedImage = new MBImage("Images/bill_complete"),
        OperationCompletedTextBinding = new Binding(model, "OperationCompletedText"),
        OperationCompletedTooltipBinding = new Binding(model, "OperationCompletedTooltip"),
        OperationPendingTextBinding = new Binding(model, "OperationPendingText")
      };
      AddOverlay(followUpOverlay);

      // Converters derive the total amount color from Status and the stamp image from
      // BillStampType; the biller logo uses a converter with no size, unlike the virtual card logo
      // in AddDetails.
      BillView bill = new BillView
      {
        BillDisplayNameBinding = new Binding(model, "BillDisplayName"),
        BillerDisplayNameBinding = new Binding(model, "BillerDisplayName"),
        BillerLogoBinding = new Binding(model, "Logo", new LogoToImageConverter()),
        IsOperationCompletedBinding = new Binding(model, "IsOperationCompleted"),
        IsOperationPendingBinding = new Binding(model, "IsOperationPending"),
        IsStampImageVisibleBinding = new Binding(model, "IsBillStampVisible"),
        TotalAmountBinding = new Binding(model, "TotalAmountText"),
        TotalAmountColorBinding = new Binding(model, "Status", new BillReceiptStatusToColorConverter()),
        StampImageBinding = new Binding(model, "BillStampType", new BillStampToImageConverter())
      };

      // The learn-more block is added to the bill before any detail rows are appended.
      AddLearnMore(bill);
      AddDetails(bill);

      // Readiness is bound only after the learn-more block and every detail row exist, and the
      // bill is attached to the controller as the last step.
      bill.IsReadyBinding = new Binding(model, "IsReady");
      AddControlView(bill);
    }

    /// <summary>
    /// Appends the detail rows to the bill in the order listed, each row taking its text from one
    /// view model property. Only the notice row binds action visibility, to IsNoticeCancelVisible.
    /// The notice and scheduled-date rows share CancelCommand. The tip upsell, virtual card and
    /// virtual bank rows bind their item visibility to view model flags; the other rows have no
    /// visibility binding.
    /// </summary>
    private void AddDetails(BillView bill)
    {
      // The view model is fetched again here instead of being passed in from OnInitialized.
      ViewPaymentViewModel model = GetViewModel<ViewPaymentViewModel>();
      // Three converters each turn IsNoticeError into one of two colors, and together they color
      // the notice row's image, text and action text.
      BooleanToColorConverter colorNoticeImageConverter = new BooleanToColorConverter(Colors.ErrorText, Colors.GrayText);
      BooleanToColorConverter colorNoticePressConverter = new BooleanToColorConverter(Colors.ErrorDarkText, Colors.Theme);
      BooleanToColorConverter colorNoticeTextConverter = new BooleanToColorConverter(Colors.ErrorText, Colors.ThemeDark);

      // Notice...
      bill.AddItem(new BillViewItem
      {
        ActionTextColorBinding = new Binding(model, "IsNoticeError", colorNoticePressConverter),
        ActionTextPressColorBinding = new Binding(model, "IsNoticeError", colorNoticeTextConverter),
        Image = new MBImage("Images/bill_notice"),
        ImageColorBinding = new Binding(model, "IsNoticeError", colorNoticeImageConverter),
        IsPrimaryActionVisibleBinding = new Binding(model, "IsNoticeCancelVisible"),
        PrimaryActionCommand = model.CancelCommand,
        PrimaryActionText = Strings.CommandCancelPayment,
        TextBinding = new Binding(model, "Notice"),
        TextColorBinding = new Binding(model, "IsNoticeError", colorNoticeImageConverter),
        TextFlow = MBTextFlow.WordWrap
      });

      // Minimum due...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_amount"),
        TextBinding = new Binding(model, "MinimumDueText")
      });

      // Amount due...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_amount"),
        TextBinding = new Binding(model, "AmountDueText")
      });

      // Minimum remaining...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_amount"),
        TextBinding = new Binding(model, "MinimumRemainingText")
      });

      // Amount remaining...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_amount"),
        TextBinding = new Binding(model, "AmountRemainingText")
      });

      // Amount paid...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_amount"),
        TextBinding = new Binding(model, "AmountPaidText")
      });

      // Fees paid...
      bill.AddItem(new BillViewItem
      {
        ActionPosition = MBBillViewItemActionPosition.Inline,
        Image = new MBImage("Images/bill_fees_amount"),
        IsPrimaryActionVisible = true,
        PrimaryActionCommand = model.ViewFeesPaidCommand,
        PrimaryActionText = Strings.CommandWhatsThis,
        TextBinding = new Binding(model, "FeesPaidText"),
        TextFlow = MBTextFlow.WordWrap
      });

      // A single converter instance serves the due, paid and scheduled date rows, picking each
      // row's calendar image from that row's date value.
      DateTimeToImageConverter calendarConverter = new DateTimeToImageConverter();

      // Due date...
      bill.AddItem(new BillViewItem
      {
        ImageBinding = new Binding(model, "DueDate", calendarConverter),
        TextBinding = new Binding(model, "DueDateText")
      });

      // Paid date...
      bill.AddItem(new BillViewItem
      {
        ImageBinding = new Binding(model, "PaidDate", calendarConverter),
        TextBinding = new Binding(model, "PaidDateText"),
        TextFlow = MBTextFlow.WordWrap
      });

      // Scheduled date...
      bill.AddItem(new BillViewItem
      {
        ImageBinding = new Binding(model, "ScheduledDate", calendarConverter),
        IsPrimaryActionVisible = true,
        PrimaryActionCommand = model.CancelCommand,
        PrimaryActionText = Strings.CommandCancelPayment,
        TextBinding = new Binding(model, "ScheduledDateText"),
        TextFlow = MBTextFlow.WordWrap
      });

      // Paid with...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_account"),
        TextBinding = new Binding(model, "PaidWithText")
      });

      // Confirmation number...
      bill.AddItem(new BillViewItem
      {
        Image = new MBImage("Images/bill_code"),
        TextBinding = new Binding(model, "ConfirmationNumberText"),
        TextFlow = MBTextFlow.WordWrap
      });

      // Tipping upsell...
      bill.AddItem(new BillViewItem
      {
        ActionPosition = MBBillViewItemActionPosition.Inline,
        Image = new MBImage("Images/bill_rocket"),
        IsPrimaryActionVisible = true,
        PrimaryActionCommand = model.TipCommand,
        PrimaryActionText = Strings.CommandSendTipLong,
        Text = Strings.TippingBillUpsell,
        TextFormat = MBTextFormat.Markdown,
        TextColor = Colors.Black,
        ImageColor = Colors.Transparent,
        IsItemVisibleBinding = new Binding(model, "IsTipUpsellVisible")
      });

      // This converter is created with a fixed 39 by 24 size and is used only by the virtual card
      // row's logo.
      LogoToImageConverter logoConverter = new LogoToImageConverter(new MBSizeF(39f, 24f));

      // Virtual debit card...
      bill.AddItem(new BillViewItem
      {
        ActionTextColor = Colors.BillItemBoxedButton,
        ActionTextPressColor = Colors.BillItemBoxedButtonPress,
        ImageBinding = new Binding(model, "VirtualCardLogo", logoConverter),
        ImageColor = Colors.Transparent,
        IsItemBoxed = true,
        BoxBackgroundColor = Colors.BillItemBoxedBackground,
        BoxBorderColor = Colors.BillItemBoxedBorder,
        IsItemVisibleBinding = new Binding(model, "IsVirtualCardUsed"),
        IsPrimaryActionVisible = true,
        IsSecondaryActionVisibleBinding = new Binding(model, "IsDetailedReceiptAvailable"),
        PrimaryActionCommand = model.LearnMoreVirtualCardCommand,
        PrimaryActionText = Strings.CommandLearnMore,
        SecondaryActionCommand = model.DetailedReceiptCommand,
        SecondaryActionText = Strings.CommandViewDetailedReceipt,
        TextBinding = new Binding(model, "VirtualCardText"),
        TextColor = Colors.BlackText,
        TextFlow = MBTextFlow.WordWrap
      });

      // Virtual bank...
      bill.AddItem(new BillViewItem
      {
        ActionTextColor = Colors.BillItemBoxedButton,
        ActionTextPressColor = Colors.BillItemBoxedButtonPress,
        Image = new MBImage("Images/bill_payments"),
        ImageColor = Colors.BlackText,
        IsItemBoxed = true,
        BoxBackgroundColor = Colors.BillItemBoxedBackground,
        BoxBorderColor = Colors.BillItemBoxedBorder,
        IsItemVisibleBinding = new Binding(model, "IsVirtualBankUsed"),
        IsPrimaryActionVisible = true,
        IsSecondaryActionVisibleBinding = new Binding(model, "IsDetailedReceiptAvailable"),
        PrimaryActionCommand = model.LearnMoreVirtualBankCommand,
        PrimaryActionText = Strings.CommandLearnMore,
        SecondaryActionCommand = model.DetailedReceiptCommand,
        SecondaryActionText = Strings.CommandViewDetailedReceipt,
        TextBinding = new Binding(model, "VirtualBankText"),
        TextColor = Colors.BlackText,
        TextFlow = MBTextFlow.WordWrap
      });
    }

    /// <summary>
    /// Builds a boxed learn-more prompt with a lock image and question text, wired to
    /// LearnMoreCommand.
    /// </summary>
    private void AddLearnMore(BillView bill)
    {
      ViewPaymentViewModel model = GetViewModel<ViewPaymentViewModel>();

      BillViewLearnMore learnMore = new BillViewLearnMore
      {
        Command = model.LearnMoreCommand,
        CommandText = Strings.CommandLearnMore,
        Font = Fonts.FontSmall,
        Image = new MBImage("Images/lock"),
        Message = Strings.ViewBillPaymentQuestion,
        IsBoxed = true,
      };

      // The prompt is handed to the bill first and then made visible; there is no binding, so
      // nothing on this screen hides it again.
      bill.AddLearnMore(learnMore);
      learnMore.IsVisible = true;
    }
  }
}
