using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Services;
using Dorladex.ViewModels.Services.SubServices;
using Dorladex.ViewModels.Services.Payments;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Services.SubServices
{
    /// <summary>
    /// Bill trend chart view.
    /// </summary>
    class SubServiceBillTrendView : DorladexView<SubServiceBillTrendViewModel>
    {
        protected override void OnInitialized()
        {
            var model = ViewModel;
            var page = new VerticalGrid();
            // The whole section, including its trailing 25-unit spacer, is hidden when the model
            // reports no visible section.
            page.IsVisibleBinding = new Binding(model, "IsSectionVisible");
            AddHeader(page);
            AddChart(page);
            page.Add(MBGridSizing.Fixed, 25);
            View = page;
        }

        private void AddHeader(VerticalGrid content)
        {
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.BillTrend,
                TextColor = Colors.DarkGrayText,
            });
            content.Add(MBGridSizing.Fixed, 10);
        }

        private void AddChart(VerticalGrid content)
        {
            var model = ViewModel;
            content.Add(MBGridSizing.Fixed, 200, new GraphMoneyTime<Bill>()
            {
                Step = GraphMoneyTimeStep.Months,
                SeriesCallback = series =>
                {
                    // Bills are kept only when their due date lies within the model's
                    // MinDate..MaxDate range, both ends inclusive, and each is plotted at its due
                    // date converted to display time, with the amount due as a float.
                    var points = series
                        .Where(p => p.DueDate >= model.MinDate && p.DueDate <= model.MaxDate)
                        .Select(p => new MBGraphPoint(p.DueDate.ToDisplayTime().GetTimestamp(), (float)p.AmountDue))
                        .ToArray();
                    // A null series lets the graph draw nothing for this entry instead of an empty
                    // series; a series whose bills all fall outside the date range ends up here.
                    if (points.Length == 0) return null;
                    return new MBGraphSeries(Colors.GraphPositiveColor, Colors.GraphNegativeColor, points);
                },
                SeriesBinding = new Binding(model, "IndividualSeries"),
            });
        }
    }

    /// <summary>
    /// Balance trend chart view.
    /// </summary>
    class SubServiceBalanceTrendView : DorladexView<SubServiceBalanceTrendViewModel>
    {
        protected override void OnInitialized()
        {
            var model = ViewModel;
            var page = new VerticalGrid();
            page.IsVisibleBinding = new Binding(model, "IsSectionVisible");
            AddHeader(page);
            AddChart(page);
            page.Add(MBGridSizing.Fixed, 25);
            View = page;
        }

        private void AddHeader(VerticalGrid content)
        {
            content.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.BalanceTrend,
                TextColor = Colors.DarkGrayText,
            });
            content.Add(MBGridSizing.Fixed, 10);
        }

        private void AddChart(VerticalGrid content)
        {
            var model = ViewModel;
            content.Add(MBGridSizing.Fixed, 200, new GraphMoneyTime<BalancePoint>()
            {
                Step = GraphMoneyTimeStep.Days,
                SeriesCallback = series =>
                {
                    // Balance points are filtered on their sync time within MinDate..MaxDate
                    // inclusive, so a point synced exactly on either bound is still drawn.
                    var points = series
                        .Where(p => p.Synced >= model.MinDate && p.Synced <= model.MaxDate)
                        .Select(p => new MBGraphPoint(p.Synced.ToDisplayTime().GetTimestamp(), (float)p.Amount))
                        .ToArray();
                    if (points.Length == 0) return null;
                    // When the model has an outstanding amount, both colors are the positive
                    // color, so the line never switches to the negative color; otherwise positive
                    // and negative colors are used as for bills.
                    return new MBGraphSeries(Colors.GraphPositiveColor, model.HasOutstanding ? Colors.GraphPositiveColor : Colors.GraphNegativeColor, points);
                },
                SeriesBinding = new Binding(model, "IndividualSeries"),
            });
        }
    }

    /// <summary>
    /// Documents section.
    /// </summary>
    class SubServiceDocumentsView : DorladexView<SubServiceStatementsViewModel>
    {
        protected override void OnInitialized()
        {
            var page = new VerticalGrid();
            page.IsVisibleBinding = new Binding(ViewModel, "IsSectionVisible");
            AddHeader(page);
            AddTable(page);
            page.Add(MBGridSizing.Fixed, 25);
            View = page;
        }

        private void AddHeader(VerticalGrid content)
        {
            var model = ViewModel;
            var header = new HorizontalGrid();
            header.Add(MBGridSizing.Fixed, 13);
            header.Add(MBGridSizing.Star, 1, new Label()
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.StatementsHeader,
                TextColor = Colors.DarkGrayText,
            });
            header.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton()
            {
                Command = model.ViewAllCommand,
                Font = Fonts.FontNormalBold,
                Text = Strings.CommandViewAllStatements,
            });
            header.Add(MBGridSizing.Fixed, 13);
            content.Add(MBGridSizing.Auto, header);
            content.Add(MBGridSizing.Fixed, 10);
        }

        private void AddTable(VerticalGrid content)
        {
            var model = ViewModel;
            content.Add(MBGridSizing.Auto, new TableView<SubServiceDocumentViewModel>()
            {
                Command = model.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding()
                {
                    Converter = new LimitedDataSourceConverter<SubServiceDocumentViewModel>(),
                    ConverterParameter = 2,
                    Source = model,
                    SourcePath = "Items",
                },
                RenderedCallback = (cell, document) =>
                {
                    // Each statement row carries a PDF icon and shows the document date as its
                    // text.
                    cell.AnnotationImage = new MBImage("Images/cell_icon_pdf");
                    cell.AnnotationImageColor = Colors.DarkGrayText;
                    cell.UpdateTextBinding(document, "DocumentDate");
                },
            });
        }
    }
}

namespace Dorladex.Controllers.Services.SubServices
{
    /// <summary>
    /// Statements history controller.
    /// </summary>
    [Activity(Name = "com.dorladex.android.services.SubServiceStatementsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class SubServiceStatementsController : DorladexController
    {
        /// <summary>
        /// A new SubServiceStatementsController instance.
        /// </summary>
        public SubServiceStatementsController() : base(new SubServiceStatementsViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<SubServiceStatementsViewModel>();
            this.Title = Strings.StatementsHeader;
            var empty = InitializeEmptyContent();
            var table = new TableView<SubServiceDocumentViewModel>()
            {
                Command = model.SelectCommand,
                IsStandalone = false,
                ItemsBinding = new Binding()
                {
                    Converter = new LimitedDataSourceConverter<SubServiceDocumentViewModel>(),
                    ConverterParameter = 2,
                    Source = model,
                    SourcePath = "Items",
                },
                RenderedCallback = (cell, document) =>
                {
                    cell.AnnotationImage = new MBImage("Images/cell_icon_pdf");
                    cell.AnnotationImageColor = Colors.DarkGrayText;
                    cell.UpdateTextBinding(document, "DocumentDate");
                },
                EmptyView = empty,
            };
            AddControlView(table);
            // This second binding replaces the limited one set in the initializer, so the full
            // statement list is shown here while the embedded documents section keeps its cap of
            // two rows. Removing it leaves this screen showing only two statements.
            table.ItemsBinding = new Binding(model, "Items");
        }

        private TableViewEmpty InitializeEmptyContent()
        {
            var model = GetViewModel<SubServiceStatementsViewModel>();
            var host = new TableViewEmpty();
            host.IsVisibleBinding = new Binding(model, "IsEmpty");
            var activity = new VerticalGrid();
            activity.Padding = new MBThickness(30, 20, 30, Paddings.PageRight);
            activity.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_empty_pdf")
            {
                ImageColor = Colors.SectionImageColor,
            });
            activity.Add(MBGridSizing.Fixed, 25);
            activity.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontMedium,
                Text = Dorladex.Resources.Strings.StatementsEmptyText,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.BlackText,
            });
            activity.Add(MBGridSizing.Fixed, 10);
            activity.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontSmall,
                Text = Dorladex.Resources.Strings.StatementsEmptyMainText,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.GrayText,
            });
            host.AddControlView(activity);
            return host;
        }
    }
}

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

            protected override void OnInitialized()
            {
                Title = Strings.ViewPaymentTitle;
                var model = GetViewModel<ViewPaymentViewModel>();
                Command actionCommand = new Command(() =>
                {
                    var actionSheet = base.ActionSheet;
                    actionSheet.Image = new MBImage("Images/action_title_gear");
                    actionSheet.Title = Strings.ActionSheetOptions;
                    actionSheet.Show(new ActionSheetItem[]
                    {
                        new ActionSheetTextItem
                        {
                            // The options sheet holds a single entry, which reports a problem with
                            // this payment.
                            Command = model.ReportCommand,
                            Image = new MBImage("Images/action_item_problem"),
                            Text = Strings.CommandReportAProblem,
                        },
                    });
                });
                Command documentsCommand = new Command(() =>
                {
                    // The bar button is also disabled through the CanSelect binding; this check
                    // keeps the command a no-op if it is invoked while selection is not allowed.
                    if (!model.CanSelect)
                    {
                        return;
                    }
                    // Without statement enrollment the button starts enrollment instead of opening
                    // the sheet, and nothing further runs on that tap.
                    if (!model.IsEnrolledInStatements)
                    {
                        model.EnrollStatementsCommand.Execute(null);
                        return;
                    }
                    // At most the first three documents get their own entry, so the sheet never
                    // holds more than four items with the "view all" entry appended last. An empty
                    // document list still yields a sheet with only "view all".
                    IEnumerable<ActionSheetTextItem> source = from d in model.Documents.Take(3)
                        select new ActionSheetTextItem
                        {
                            Text = d.Name,
                            Image = new MBImage("Images/command_pdf"),
                            Command = model.ViewDocumentCommand,
                            CommandParameter = d
                        };
                    // Append returns a new sequence, so the result has to be reassigned for the
                    // extra entry to be kept.
                    source = source.Append(new ActionSheetTextItem
                    {
                        Text = Strings.CommandViewAllStatements,
                        Image = new MBImage("Images/action_item_bills"),
                        Command = model.ViewAllDocumentsCommand
                    });
                    var actionSheet = base.ActionSheet;
                    actionSheet.Image = new MBImage("Images/command_pdf");
                    actionSheet.Title = Strings.StatementsHeader;
                    // The query is deferred and is materialized only here, so Documents is read
                    // when the sheet is shown and not when the query is declared.
                    ActionSheetItem[] items = source.ToArray<ActionSheetTextItem>();
                    actionSheet.Show(items);
                });
                // Bar buttons are added in this order, so any reordering changes their placement
                // in the navigation bar.
                AddRightBarButton(new NavigationBarImageButton
                {
                    Command = documentsCommand,
                    Image = new MBImage("Images/command_pdf"),
                    IsEnabledBinding = new Binding(model, "CanSelect"),
                    IsVisibleBinding = new Binding(model, "IsDocumentButtonVisible"),
                });
                AddRightBarButton(new NavigationBarImageButton
                {
                    Command = actionCommand,
                    Image = new MBImage("Images/command_gear"),
                    IsVisibleBinding = new Binding(model, "IsReady"),
                });
                // The first color applies when IsReversePayment is true and the second when it is
                // false, so reversed payments show their total in the reverse color.
                var colorConverter = new BooleanToColorConverter(Colors.BillAmountReverse, Colors.BillAmount);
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
                // Detail rows are added in display order before the readiness binding and before
                // the view is attached.
                AddDetails(bill);
                bill.IsReadyBinding = new Binding(model, "IsReady");
                AddControlView(bill);
            }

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
                // The virtual card logo is scaled into a 39 by 24 box so it fits the boxed row,
                // unlike the biller logo, which uses the converter's default size.
                LogoToImageConverter converter2 = new LogoToImageConverter(new MBSizeF(39f, 24f));
                bill.AddItem(
                    new Dorladex.Controls.Specialized.BillViewItem
                    {
                        ActionTextColor = Colors.BillItemBoxedButton,
                        ActionTextPressColor = Colors.BillItemBoxedButtonPress,
                        ImageBinding = new Binding(model, "VirtualCardLogo", converter2),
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

namespace Dorladex.Controllers.Paydays
{
    /// <summary>
    /// Controller for payday updating.
    /// </summary>
    [Activity(Name = "com.dorladex.android.paydays.UpdatePaydayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    class UpdatePaydayController : DorladexController, IInputController
    {
        /// <summary>
        /// A new UpdatePaydayController instance.
        /// </summary>
        public UpdatePaydayController() : base(new UpdatePaydayViewModel())
        {
        }

        protected override void OnInitialized()
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            // The busy indicator shows whenever the model is not ready, which is the inverse of
            // IsReady.
            IsBusyIndicatorEnabledBinding = new Binding(model, "IsReady", new InvertBooleanConverter());
            Title = Strings.UpdatePaydayTitle;
            var page = new RootGrid();
            AddHeader(page);
            page.Add(MBGridSizing.Auto, new Label()
            {
                Font = Fonts.FontNormal,
                Text = Strings.UpdatePaydayDescription,
                TextAlignment = MBTextAlignment.Center,
            });
            page.Add(MBGridSizing.Fixed, 20);
            AddNickname(page);
            page.Add(MBGridSizing.Fixed, 20);
            AddNotifications(page);
            page.Add(MBGridSizing.Fixed, 30);
            AddSubmit(page);
            // The page is wrapped in a scrollable root so the form can still be reached when the
            // keyboard takes part of the screen.
            AddScrollableRootGrid(page, true, null);
        }

        private void AddHeader(VerticalGrid content)
        {
            var host = new VerticalGrid();
            host.ClipsToBounds = true;
            // The header image hides while the keyboard is open, which leaves more room for the
            // nickname field; ClipsToBounds keeps its content from spilling as it collapses.
            host.IsVisibleBinding = new Binding(this, "IsKeyboardVisible", new InvertBooleanConverter());
            host.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_paydays"));
            host.Add(MBGridSizing.Fixed, 20);
            content.Add(MBGridSizing.Auto, host);
        }

        private void AddSubmit(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new Button(MBButtonStyle.Theme)
            {
                Command = model.SubmitCommand,
                IsEnabledBinding = new Binding(model, "CanSubmit"),
                IsProgressVisibleBinding = new Binding(model, "IsBusy"),
                Text = Strings.CommandUpdatePayday,
            });
        }

        private void AddNickname(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            content.Add(MBGridSizing.Auto, new FormInputField()
            {
                TabIndex = 1,
                MaxLength = model.MaxNicknameLength,
                PlaceholderText = Strings.PaydayNickname,
                TextBinding = new Binding(model, "Nickname", BindingMode.TwoWay),
            });
        }

        private void AddNotifications(VerticalGrid content)
        {
            var model = GetViewModel<UpdatePaydayViewModel>();
            var options = new HorizontalGrid();
            // The whole notifications row, including its margins, is hidden when notifications are
            // unavailable.
            options.IsVisibleBinding = new Binding(model, "AreNotificationsAvailable");
            options.Add(MBGridSizing.Fixed, 10);
            options.Add(MBGridSizing.Star, MBGridAlignment.Center, 1, new Label()
            {
                Font = Fonts.FontNormalBold,
                Text = Strings.PaydayNotificationsOptionName,
            });
            options.Add(MBGridSizing.Auto, new ToggleSwitch()
            {
                IsCheckedBinding = new Binding(model, "NotificationsDisabled", BindingMode.TwoWay, new InvertBooleanConverter()),
            });
            options.Add(MBGridSizing.Fixed, 10);
            content.Add(MBGridSizing.Auto, options);
        }
    }
}
