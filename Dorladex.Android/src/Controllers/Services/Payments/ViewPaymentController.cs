/*
 * Shows one payment on a portrait Android screen, driven by a ViewPaymentViewModel. OnInitialized
 * sets the title and builds two commands that open action sheets. It adds two navigation bar
 * buttons that run those commands and builds a BillView whose fields are bound to the model's
 * properties. AddDetails then fills the bill with its detail rows before the bill is added to the
 * screen. Both methods fetch the model through GetViewModel<ViewPaymentViewModel>(), and every
 * binding and command is wired to that instance.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Payments;

namespace Dorladex.Controllers.Services
{
    namespace Payments
    {
        /// <summary>
        /// View payment controller.
        /// </summary>
        [Activity(Name = "com.dorladex.android.services.ViewPaymentActivity", ScreenOrientation = ScreenOrientation.Portrait)]
        class ViewPaymentController : DorladexController
        {
            /// <summary>
            /// A new ViewPaymentController instance.
            /// </summary>
            public ViewPaymentController() : base(new ViewPaymentViewModel())
            {
            }

            /// <summary>
            /// Builds the whole screen: the title, two action-sheet commands, two bar buttons, and
            /// the bill view with its detail rows.
            /// </summary>
            protected override void OnInitialized()
            {
                Title = Strings.ViewPaymentTitle;
                var model = GetViewModel<ViewPaymentViewModel>();
                // Gear command: fills the base ActionSheet with an image and a title, then shows
                // it with a single item that runs the model's ReportCommand.
                Command actionCommand = new Command(() =>
                {
                    var actionSheet = base.ActionSheet;
                    actionSheet.Image = new MBImage("Images/action_title_gear");
                    actionSheet.Title = Strings.ActionSheetOptions;
                    actionSheet.Show(new ActionSheetItem[]
                    {
                        new ActionSheetTextItem
                        {
                            Command = model.ReportCommand,
                            Image = new MBImage("Images/action_item_problem"),
                            Text = Strings.CommandReportAProblem,
                        },
                    });
                });
                // Statements command: the guards run in order, so the sheet only appears when the
                // model both allows selection and is enrolled in statements.
                Command documentsCommand = new Command(() =>
                {
                    // This repeats the CanSelect check that also drives the button's enabled
                    // binding, so a call that arrives while selection is off does nothing.
                    if (!model.CanSelect)
                    {
                        return;
                    }
                    // When the model is not enrolled, tapping starts enrollment instead of listing
                    // documents, and no sheet is shown.
                    if (!model.IsEnrolledInStatements)
                    {
                        model.EnrollStatementsCommand.Execute(null);
                        return;
                    }
                    // Take(3) caps the list at the first three documents. With five documents the
                    // sheet gets three document items plus the view-all item, four in total. With
                    // no documents it gets only the view-all item. Each item passes its own
                    // document to ViewDocumentCommand as the parameter. The query is lazy and runs
                    // only when ToArray is called below.
                    IEnumerable<ActionSheetTextItem> source = from d in model.Documents.Take(3)
                        select new ActionSheetTextItem
                        {
                            Text = d.Name,
                            Image = new MBImage("Images/command_pdf"),
                            Command = model.ViewDocumentCommand,
                            CommandParameter = d
                        };
                    // Append puts the view-all item last, after the document entries, so it is
                    // present whatever the document count.
                    source = source.Append(new ActionSheetTextItem
                    {
                        Text = Strings.CommandViewAllStatements,
                        Image = new MBImage("Images/action_item_bills"),
                        Command = model.ViewAllDocumentsCommand
                    });
                    var actionSheet = base.ActionSheet;
                    actionSheet.Image = new MBImage("Images/command_pdf");
                    actionSheet.Title = Strings.StatementsHeader;
                    // ToArray runs the lazy query over model.Documents here. The resulting
                    // ActionSheetTextItem array fits ActionSheetItem[] through array covariance.
                    ActionSheetItem[] items = source.ToArray<ActionSheetTextItem>();
                    actionSheet.Show(items);
                });
                // Statements button: enabled by CanSelect, shown only while
                // IsDocumentButtonVisible is true, and tapping it runs documentsCommand.
                AddRightBarButton(new NavigationBarImageButton
                {
                    Command = documentsCommand,
                    Image = new MBImage("Images/command_pdf"),
                    IsEnabledBinding = new Binding(model, "CanSelect"),
                    IsVisibleBinding = new Binding(model, "IsDocumentButtonVisible"),
                });
                // Gear button: it has no enabled binding, so it is usable whenever IsReady makes
                // it visible.
                AddRightBarButton(new NavigationBarImageButton
                {
                    Command = actionCommand,
                    Image = new MBImage("Images/command_gear"),
                    IsVisibleBinding = new Binding(model, "IsReady"),
                });
                // Used below for the total amount colour; IsReversePayment picks one of the two
                // colours passed here.
                var colorConverter = new BooleanToColorConverter(Colors.BillAmountReverse, Colors.BillAmount);
                // Each field of the bill header is bound to a model property by name; the logo and
                // stamp go through converters that turn model values into images.
                var bill = new Dorladex.Controls.Specialized.BillView
                {
                    BillerDisplayNameBinding = new Binding(model, "BillerDisplayName"),
                    BillerLogoBinding = new Binding(model, "BillerLogo", new LogoToImageConverter()),
                    BillDisplayNameBinding = new Binding(model, "BillDisplayName"),
                    IsStampImageVisibleBinding = new Binding(model, "IsPaid"),
                    TotalAmountBinding = new Binding(model, "TotalAmount"),
                    TotalAmountColorBinding = new Binding(model, "IsReversePayment", colorConverter),
                    TotalAmountTextBinding = new Binding(model, "AmountText"),
                    StampImageBinding = new Binding(model, "BillStampType", new BillStampToImageConverter()),
                };
                // The detail rows are added to the bill first; its IsReady binding is set and the
                // bill is added to the screen afterwards.
                AddDetails(bill);
                bill.IsReadyBinding = new Binding(model, "IsReady");
                AddControlView(bill);
            }

            /// <summary>
            /// Adds eight rows to the bill, each bound by property name to the same model: notice,
            /// amount paid, fees, paid date, paid-with account, confirmation number, virtual card
            /// and virtual bank.
            /// </summary>
            private void AddDetails(Dorladex.Controls.Specialized.BillView bill)
            {
                var model = GetViewModel<ViewPaymentViewModel>();
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        Image = new MBImage("Images/bill_notice"),
                        TextBinding = new Binding(model, "Notice"),
                        TextFlow = MBTextFlow.WordWrap,
                    }
                );
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        Image = new MBImage("Images/bill_amount"),
                        TextBinding = new Binding(model, "AmountPaidText"),
                    }
                );
                // The fees row shows an inline "what's this" action that always appears and runs
                // ViewFeesPaidCommand.
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        ActionPosition = Dorladex.Controls.Specialized.MBBillViewItemActionPosition.Inline,
                        Image = new MBImage("Images/bill_fees_amount"),
                        IsPrimaryActionVisible = true,
                        PrimaryActionCommand = model.ViewFeesPaidCommand,
                        PrimaryActionText = Strings.CommandWhatsThis,
                        TextBinding = new Binding(model, "FeesPaidText"),
                        TextFlow = MBTextFlow.WordWrap,
                    }
                );
                // Unlike the other rows, the date row gets its image from PaidDate through this
                // converter instead of a fixed image.
                DateTimeToImageConverter converter = new DateTimeToImageConverter();
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        ImageBinding = new Binding(model, "PaidDate", converter),
                        TextBinding = new Binding(model, "PaidDateText"),
                    }
                );
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        Image = new MBImage("Images/bill_account"),
                        TextBinding = new Binding(model, "PaidWithText"),
                    }
                );
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        Image = new MBImage("Images/bill_code"),
                        TextBinding = new Binding(model, "ConfirmationNumberText"),
                        TextFlow = MBTextFlow.WordWrap,
                    }
                );
                // This converter is created with a 39 by 24 size for the card logo, unlike the
                // header's LogoToImageConverter, which takes no size.
                LogoToImageConverter virtualCardLogoConverter = new LogoToImageConverter(new MBSizeF(39f, 24f));
                // Boxed row shown only when IsVirtualCardUsed is true. Its learn-more action is
                // always visible. Its detailed-receipt action appears only when
                // IsDetailedReceiptAvailable is true, and the logo image comes from
                // VirtualCardLogo through the sized converter.
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        ActionTextColor = Colors.BillItemBoxedButton,
                        ActionTextPressColor = Colors.BillItemBoxedButtonPress,
                        ImageBinding = new Binding(model, "VirtualCardLogo", virtualCardLogoConverter),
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
                        TextFlow = MBTextFlow.WordWrap,
                    }
                );
                // Same boxed layout for the virtual bank case, but with a fixed image tinted
                // black. It shares DetailedReceiptCommand and the IsDetailedReceiptAvailable
                // binding with the card row, so the receipt action in both rows shows or hides
                // together.
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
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
                        TextFlow = MBTextFlow.WordWrap,
                    }
                );
            }
        }
    }
}
