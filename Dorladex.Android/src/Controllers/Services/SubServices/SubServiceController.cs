/*
 * Runs the Android activity for one sub-service: it binds the title bar and buttons to a
 * SubServiceViewModel, draws a logo header, and stacks the page's sections into one scrollable
 * RootGrid. Sections are built only once the view model reports IsReady, either during
 * OnInitialized or later from the PropertyChanged handler, and a flag keeps that from happening
 * twice. Most sections are child views that get the controller's Parameters and are registered
 * through AddView, while the issue block and the three statement states are built here. The gear
 * button opens an action sheet whose items are chosen at tap time.
 */
namespace Dorladex.Controllers.Services.SubServices
{
   using Android.App;
   using Android.Content.PM;
   using Dorladex.Controls;
   using Dorladex.Data;
   using Dorladex.Models;
   using Dorladex.Resources;
   using Dorladex.ViewModels;
   using Dorladex.ViewModels.Services.SubServices;
   using System.Collections.Generic;
   using System.ComponentModel;

   [Activity(Name = "com.dorladex.android.services.SubServiceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
   class SubServiceController : DorladexController
   {
      /// <summary>
      /// Every section is appended to this grid, and rows stack in the order of the Add calls, so
      /// the call order in AddChildViews sets the vertical order of the sections.
      /// </summary>
      RootGrid content;
      /// <summary>
      /// Set once the sections have been added, so later IsReady notifications don't append a
      /// second copy; it is reset on disposal.
      /// </summary>
      bool contentInitialized;

      /// <summary>
      /// Each activity instance creates its own SubServiceViewModel and hands it to the base
      /// controller.
      /// </summary>
      public SubServiceController() : base(new SubServiceViewModel()) { }

      protected override void OnInitialized()
      {
         var model = this.GetViewModel<SubServiceViewModel>();
         // Subscribed before the layout is built so that a later IsReady change can still add the
         // sections; OnDisposed removes this handler.
         model.PropertyChanged += OnViewModelPropertyChanged;
         TitleBinding = new Binding(model, "Title");
         SubtitleBinding = new Binding(model, "LastUpdated");
         // configure navigation bar
         Command settingsCommand = new Command(() =>
         {
            // While the view model can't submit, tapping the gear does nothing and no sheet opens.
            if (!model.CanSubmit)
            {
               return;
            }
            // The list is rebuilt on each tap, so the hide/unhide, archive and delete flags are
            // read at that moment. Nickname, advanced settings and report a problem are always
            // present, and delete comes last and is marked destructive.
            var actionItems = new List<ActionSheetTextItem>();
            actionItems.Add(new ActionSheetTextItem() { Command = model.NicknameCommand, Image = new MBImage("Images/action_item_edit"), Text = model.NicknameCommandText });
            if (model.IsUnhideBillCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.UnhideBillCommand, Image = new MBImage("Images/action_item_bills"), Text = Strings.CommandUnhideSubServiceBill });
            }
            if (model.IsHideBillCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.HideBillCommand, Image = new MBImage("Images/action_item_bills"), Text = Strings.CommandHideSubServiceBill });
            }
            if (model.IsUnhideBalanceCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.UnhideBalanceCommand, Image = new MBImage("Images/action_item_balance"), Text = Strings.CommandUnhideSubServiceBalance });
            }
            if (model.IsHideBalanceCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.HideBalanceCommand, Image = new MBImage("Images/action_item_balance"), Text = Strings.CommandHideSubServiceBalance });
            }
            if (model.IsArchiveCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.ArchiveCommand, Image = new MBImage("Images/action_item_archive"), Text = Strings.CommandArchiveBiller });
            }
            actionItems.Add(new ActionSheetTextItem() { Command = model.AdvancedCommand, Image = new MBImage("Images/action_item_gear"), Text = Strings.CommandAdvancedSettings });
            actionItems.Add(new ActionSheetTextItem() { Command = model.ReportCommand, Image = new MBImage("Images/action_item_problem"), Text = Strings.CommandReportAProblem });
            if (model.IsDeleteCommandVisible)
            {
               actionItems.Add(new ActionSheetTextItem() { Command = model.DeleteCommand, Image = new MBImage("Images/action_item_delete"), IsDestructive = true, Text = Strings.CommandDeleteService });
            }
            // The shared ActionSheet gets its gear image and title set on every tap, before Show
            // receives the items as an array.
            var options = this.ActionSheet;
            options.Image = new MBImage("Images/action_title_gear");
            options.Title = Strings.ActionSheetOptions;
            options.Show(actionItems.ToArray());
         });
       // The plain sync button shows only when IsSyncCommandVisible is true and IsSyncing is
       // false, while the NavigationBarSyncButton shows while IsSyncing is true. At most one of
       // the two appears at a time, and the gear appears once IsReady is true.
       SetRightBarButtons(
        new NavigationBarImageButton()
        {
                Command = settingsCommand,
                Image = new MBImage("Images/command_gear"),
                IsVisibleBinding = new Binding(model, "IsReady"),
        },
        new NavigationBarImageButton()
        {
                Command = model.SyncCommand,
                Image = new MBImage("Images/progress_sync"),
                IsVisibleBinding = new MultiBinding(
                    new Binding[]
                    {
                        new Binding(model, "IsSyncCommandVisible"),
                        new Binding(model, "IsSyncing", new InvertBooleanConverter())
                    },
                    new MultiBooleanAndToBooleanConverter())
        },
        new NavigationBarSyncButton() { IsVisibleBinding = new Binding( model, "IsSyncing" ) }
       );

      
         // layout
         this.content = new RootGrid();
         this.content.Padding = new MBThickness(20, 0, 0, 0);
         // The header is added before the sections, so it stays at the top even when the sections
         // are appended later.
         this.AddHeader();
         // This may add nothing yet if the view model is not ready; the PropertyChanged handler
         // calls it again.
         this.AddChildViews();
         this.AddScrollableRootGrid(this.content, true);
      }

      protected override void OnDisposed()
      {
         // Unhooks the handler so the view model no longer calls back into this controller, then
         // clears the grid reference and the flag before the base cleanup runs.
         ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
         content = null;
         contentInitialized = false;
         base.OnDisposed();
      }

      private void AddHeader()
      {
         var viewModel = this.GetViewModel<SubServiceViewModel>();
         this.content.Add(MBGridSizing.Auto, MBGridAlignment.Stretch, new LogoHeader()
         {
            DetailsBinding = new Binding(viewModel, "AccountName"),
            IsVisibleBinding = new Binding(viewModel, "IsReady"),
            LogoBinding = new Binding(viewModel, "Logo", new LogoToImageConverter()),
            NameBinding = new Binding(viewModel, "Name"),
         });
      }

      private void AddChildViews()
      {
         var viewModel = this.GetViewModel<SubServiceViewModel>();
         // Runs only while the view model is ready and the sections have not yet been added, so
         // repeated IsReady or empty-name notifications add them just once. The calls below fix
         // the top-to-bottom order of the sections.
         if (viewModel.IsReady && !contentInitialized)
         {
            contentInitialized = true;
            this.AddIssue();
            this.AddSummary();
            this.AddBalanceTrend();
            this.AddBills();
            // AddDocuments appends several grid rows rather than one, and they sit between the
            // bills and the bill trend.
            this.AddDocuments();
            this.AddBillTrend();
            this.AddPayments();
            this.AddContact();
         }
      }

      private void AddIssue()
      {
         var viewModel = this.GetViewModel<SubServiceViewModel>();
         var grid = new Border() { BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0), Corners = MBCorners.None, Padding = new MBThickness(20, 15, 20, 15) };
         var issue = new HorizontalGrid();
         // Row layout: a fixed 25 icon column, a 15 gap, a star column holding the summary text
         // and the Learn More button, then a 10 trailing gap.
         issue.Add(MBGridSizing.Fixed, MBGridAlignment.Start, 25, new ImageView("Images/header_error") { MaxWidth = MBMetrics.Scale(25), Scaling = MBImageScaling.Contain });
         issue.Add(MBGridSizing.Fixed, 15);
         var summary = new VerticalGrid();
         summary.Add(MBGridSizing.Auto, MBGridAlignment.Start, new Label() { Font = Fonts.FontSmall, TextBinding = new Binding(viewModel, "IssueSummary") });
         summary.Add(MBGridSizing.Fixed, 10);
         summary.Add(MBGridSizing.Auto, MBGridAlignment.Start, new TextButton() { Command = viewModel.ViewIssueCommand, Font = Fonts.FontSmallBold, Text = Strings.CommandLearnMore });
         issue.Add(MBGridSizing.Star, MBGridAlignment.Start, 1, summary);
         issue.Add(MBGridSizing.Fixed, 10);
         grid.AddControlView(issue);

         // This local content shadows the field, and the finished block is appended through
         // this.content at the end. The whole issue block, header included, stays hidden unless
         // HasIssue is true.
         var content = new VerticalGrid() { IsVisibleBinding = new Binding(viewModel, "HasIssue") };
         // The issue title takes the star column, and the What's this button, which runs
         // ViewIssueHelpCommand, takes an auto column.
         var header = new HorizontalGrid() { Padding = new MBThickness(0, 13, 0, 13) };
         header.Add(MBGridSizing.Star, 1, new Label() { Font = Fonts.FontNormalBold, Text = Strings.BillerIssueTitle, TextColor = Colors.DarkGrayText });
         header.Add(MBGridSizing.Auto, new TextButton() { Font = Fonts.FontNormalBold, Text = Strings.CommandWhatsThis, Command = viewModel.ViewIssueHelpCommand });
         content.Add(MBGridSizing.Auto, header);
         content.Add(MBGridSizing.Fixed, 10);
         content.Add(MBGridSizing.Auto, grid);
         content.Add(MBGridSizing.Fixed, 25);
         this.content.Add(MBGridSizing.Auto, content);
      }

      private void AddSummary()
      {
         var child = new SubServiceSummaryView();
         // Each child view gets the controller's Parameters through Initialize before its View is
         // read and placed in the grid; AddView then registers the child with the controller.
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      private void AddBalanceTrend()
      {
         var child = new SubServiceBalanceTrendView();
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      private void AddBills()
      {
         var child = new SubServiceBillsView();
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      private void AddDocuments()
      {
         var model = this.GetViewModel<SubServiceViewModel>();
         
         // The documents child view is wrapped in its own grid, so its visibility follows
         // IsDocumentListVisible without changing the child itself.
         var content = new VerticalGrid() { IsVisibleBinding = new Binding(model, "IsDocumentListVisible") };
         var child = new SubServiceDocumentsView();
         child.Initialize(this.Parameters);
         content.Add(MBGridSizing.Auto, child.View);
         this.content.Add(MBGridSizing.Auto, content);
         AddView(child);

         // The enrollment, syncing and empty sections follow the list, and each one shows or hides
         // by its own flag.
         var createControl = CreateDocumentEnrollmentControl();
         this.content.Add(MBGridSizing.Auto, createControl);

         var syncControl = CreateDocumentSyncingControl();
         this.content.Add(MBGridSizing.Auto, syncControl);

         var emptyControl = CreateDocumentEmptyControl();
         this.content.Add(MBGridSizing.Auto, emptyControl);

         // The 25 gap under the statements area is visible when any of the four flags is true,
         // through the OR converter. For example, with only IsSyncingStatements true, the syncing
         // section and this gap both show.
         this.content.Add(MBGridSizing.Fixed, 25, new View()
         {
            IsVisibleBinding = new MultiBinding(
                new Binding[]
                {
                    new Binding(model, "IsDocumentListVisible"),
                    new Binding(model, "IsStatementEnrollmentVisible"),
                    new Binding(model, "IsDocumentsEmpty"),
                    new Binding(model, "IsSyncingStatements")
                },
                new MultiBooleanOrToBooleanConverter())
         });
      }

      /// <summary>
      /// This section shows when IsDocumentsEmpty is true, with an empty-statement image above a
      /// centered title and message.
      /// </summary>
      private Control CreateDocumentEmptyControl()
      {
         var model = this.GetViewModel<SubServiceViewModel>();
         var section = new Section() { Title = Strings.StatementsHeader, IsContentBoxed = true, IsVisibleBinding = new Binding(model, "IsDocumentsEmpty"), TitleColor = Colors.DarkGrayText };
         var sectionContent = new VerticalGrid() { Padding = new MBThickness(0, 20, 0, Paddings.PageRight) };
         sectionContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_empty_pdf") { ImageColor = Colors.SectionImageColor });
         sectionContent.Add(MBGridSizing.Fixed, 20);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, Text = Strings.StatementsNotFoundHeader, TextAlignment = MBTextAlignment.Center, TextColor = Colors.BlackText });
         sectionContent.Add(MBGridSizing.Fixed, 10);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontSmall, Text = Strings.StatementsNotFoundMessage, TextAlignment = MBTextAlignment.Center, TextColor = Colors.GrayText });
         section.AddControlView(sectionContent);
         return section;
      }

      /// <summary>
      /// This section shows while IsSyncingStatements is true, with a large sync progress circle in
      /// place of the image.
      /// </summary>
      private Control CreateDocumentSyncingControl()
      {
         var model = this.GetViewModel<SubServiceViewModel>();
         var section = new Section() { Title = Strings.StatementsHeader, IsContentBoxed = true, IsVisibleBinding = new Binding(model, "IsSyncingStatements"), TitleColor = Colors.DarkGrayText };
         var sectionContent = new VerticalGrid() { Padding = new MBThickness(0, 20, 0, Paddings.PageRight) };
         sectionContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ProgressCircle() { Style = MBProgressCircleStyle.SyncLarge, IsVisible = true, SquareSize = MBMetrics.Scale(90), ColorSync = Colors.SectionImageColor });
         sectionContent.Add(MBGridSizing.Fixed, 20);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, Text = Strings.StatementsSyncingHeader, TextAlignment = MBTextAlignment.Center, TextColor = Colors.BlackText });
         sectionContent.Add(MBGridSizing.Fixed, 10);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontSmall, Text = Strings.StatementsSyncingMessage, TextAlignment = MBTextAlignment.Center, TextColor = Colors.GrayText });
         section.AddControlView(sectionContent);
         return section;
      }

      /// <summary>
      /// This section offers statement enrollment when IsStatementEnrollmentVisible is true. Its
      /// button runs EnrollCommand, is enabled only while CanSubmit is true, and shows progress
      /// while IsEnrolling is true.
      /// </summary>
      private Control CreateDocumentEnrollmentControl()
      {
         var model = this.GetViewModel<SubServiceViewModel>();
         var section = new Section() { Title = Strings.StatementsHeader, IsContentBoxed = true, IsVisibleBinding = new Binding(model, "IsStatementEnrollmentVisible"), TitleColor = Colors.DarkGrayText };
         var sectionContent = new VerticalGrid() { Padding = new MBThickness(0, 20, 0, Paddings.PageRight) };
         sectionContent.Add(MBGridSizing.Fixed, 10);
         sectionContent.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_pdf") { ImageColor = Colors.SectionImageColor });
         sectionContent.Add(MBGridSizing.Fixed, 20);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontMedium, Text = Strings.StatementsEnrollMainText, TextAlignment = MBTextAlignment.Center, TextColor = Colors.BlackText });
         sectionContent.Add(MBGridSizing.Fixed, 10);
         sectionContent.Add(MBGridSizing.Auto, new Label() { Font = Fonts.FontSmall, Text = Strings.StatementsEnrollSubText, TextAlignment = MBTextAlignment.Center, TextColor = Colors.GrayText });
         sectionContent.Add(MBGridSizing.Fixed, 20);
         sectionContent.Add(MBGridSizing.Auto, new Button(MBButtonStyle.Theme)
         {
            Command = model.EnrollCommand,
            IsEnabledBinding = new Binding(model, "CanSubmit"),
            Text = Strings.StatementsEnrollButtonText,
            IsProgressVisibleBinding = new Binding(model, "IsEnrolling"),
         });
         sectionContent.Add(MBGridSizing.Fixed, 10);
         section.AddControlView(sectionContent);
         return section;
      }

      private void AddBillTrend()
      {
         var child = new SubServiceBillTrendView();
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      private void AddPayments()
      {
         var child = new SubServicePaymentsView();
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      private void AddContact()
      {
         var child = new SubServiceContactView();
         child.Initialize(this.Parameters);
         this.content.Add(MBGridSizing.Auto, child.View);
         AddView(child);
      }

      /// <summary>
      /// By the INotifyPropertyChanged convention, an empty property name means all properties may
      /// have changed, so it is treated like an IsReady change. AddChildViews then checks readiness
      /// and the flag itself.
      /// </summary>
      private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case "IsReady":
            case "":
               this.AddChildViews();
               break;
         }
      }
   }
}
