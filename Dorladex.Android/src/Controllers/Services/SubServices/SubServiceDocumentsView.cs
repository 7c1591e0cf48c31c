/*
 * Builds the statements section shown inside a sub-service screen as one vertical grid. The grid
 * stacks a header row, a table of statement documents and a trailing 25-unit spacer. The header
 * pairs a bold title with a "view all" button that runs the model's ViewAllCommand. The table
 * passes the model's Items through a LimitedDataSourceConverter with parameter 2, and tapping a
 * row runs SelectCommand.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.SubServices;

namespace Dorladex.Controllers.Services.SubServices
{
    /// <summary>
    /// Documents section.
    /// </summary>
    class SubServiceDocumentsView : DorladexView<SubServiceStatementsViewModel>
    {
        protected override void OnInitialized()
        {
            var page = new VerticalGrid();
            // Binding visibility on the outer grid hides the header, table and spacer together
            // when the model reports no visible section.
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
            // Equal 13-unit fixed columns pad both edges of the header. The star-sized label takes
            // the remaining width, which pushes the auto-sized button to the right edge.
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
            // Scrolling is turned off because the table sits in an auto-sized row of the enclosing
            // page grid and grows with its rows instead of scrolling on its own.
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
