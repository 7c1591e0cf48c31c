/*
 * Runs the full-screen statements history for a sub-service, backed by its own
 * SubServiceStatementsViewModel. OnInitialized builds an empty-state panel first, then a table of
 * documents that uses that panel as its EmptyView, and attaches the table to the page. Each row
 * shows a PDF icon and the document date, and tapping a row runs SelectCommand. The table is first
 * configured like the embedded documents section and then rebound to the unlimited Items list.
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
            // The model is the instance passed to the base constructor, fetched here with its
            // concrete type.
            var model = GetViewModel<SubServiceStatementsViewModel>();
            this.Title = Strings.StatementsHeader;
            // The empty panel has to exist before the table is created, because the table's
            // initializer assigns it as EmptyView.
            var empty = InitializeEmptyContent();
            // Unlike the embedded section's table, this one leaves IsScrollEnabled at its default,
            // because it is the page's main content.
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

        /// <summary>
        /// Returns an unattached panel that the caller assigns as the table's EmptyView. The
        /// panel's visibility follows the model's IsEmpty flag through its own binding, independent
        /// of the table's item count.
        /// </summary>
        private TableViewEmpty InitializeEmptyContent()
        {
            var model = GetViewModel<SubServiceStatementsViewModel>();
            var host = new TableViewEmpty();
            host.IsVisibleBinding = new Binding(model, "IsEmpty");
            var activity = new VerticalGrid();
            activity.Padding = new MBThickness(30, 20, 30, Paddings.PageRight);
            // Content stacks top to bottom: a centered tinted PDF image, a 25-unit gap, a medium
            // black headline, a 10-unit gap, then smaller gray body text, both texts
            // center-aligned.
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
