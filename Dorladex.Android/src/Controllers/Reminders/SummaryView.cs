/*
 * Builds a read-only reminder summary as one vertical grid holding three Auto-sized sections, each
 * with its own inner grid. Every section reads the view model once and connects its labels, its
 * table and its visibility through Bindings instead of copying values. OnInitialized calls the
 * builders in the order the sections appear on screen. The notice and description sections share
 * one layout: a bold gray heading, a 10-unit gap, a box bordered only at the sides, and a 25-unit
 * trailing gap.
 */
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Reminders;

namespace Dorladex.Controllers.Reminders
{
    /// <summary>
    /// Summary of a reminder, stacked as notice, unpaid bills, then the description shown when
    /// no bill is open; each section hides itself through its own binding.
    /// </summary>
    internal class SummaryView : DorladexView<SummaryViewModel>
    {
        protected override void OnInitialized()
        {
            var content = new VerticalGrid();
            AddNotice(content);
            AddUnpaidBills(content);
            AddDescription(content);
            // View is assigned last, once the grid already holds every section.
            View = content;
        }

        private void AddNotice(VerticalGrid content)
        {
            // ViewModel is read once into a local, which is then the source of every binding in
            // this section.
            var viewModel = ViewModel;

            // The border draws only the left and right edges, 0.5 each, with zero top and bottom
            // and square corners.
            var border = new Border
            {
                BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
                Corners = MBCorners.None,
                Padding = new MBThickness(20, 15, 20, 15)
            };
            border.AddControlView(new Label
            {
                Font = Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Notice"),
                TextFlow = MBTextFlow.WordWrap
            });

            // The whole section, heading included, is shown or hidden by HasNotice rather than by
            // whether the Notice text is empty.
            var grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasNotice")
            };
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.ServiceNotice,
                TextColor = Colors.DarkGrayText
            });
            // The fixed rows are spacing: 10 between the heading and the box, and 25 after the box
            // before the next section.
            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, border);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddUnpaidBills(VerticalGrid content)
        {
            var viewModel = ViewModel;

            // HasUnpaidBills alone decides visibility; the UnpaidBills list is not consulted for
            // it.
            var grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "HasUnpaidBills")
            };
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                TextBinding = new Binding(viewModel, "UnpaidBillsTitle"),
                TextColor = Colors.DarkGrayText
            });
            grid.Add(MBGridSizing.Fixed, 10);

            // Taps go to the summary's SelectCommand, which opens the bill; the row image is drawn
            // from the bill's date.
            grid.Add(MBGridSizing.Auto, new TableView<UnpaidBillViewModel>
            {
                Command = viewModel.SelectCommand,
                IsScrollEnabled = false,
                IsStandalone = false,
                ItemsBinding = new Binding(viewModel, "UnpaidBills"),
                RowHeight = 85,
                RenderedCallback = (cell, bill) =>
                {
                    // Each rendered cell gets small text that wraps and truncates its last line,
                    // so a long bill text stays within the fixed 85-unit row height.
                    cell.TextFont = Fonts.FontSmall;
                    cell.TextFlow = MBTextFlow.WordWrapAndTruncateLastLine;
                    cell.UpdateImageBinding(bill, "Date", new DateTimeToImageConverter());
                    cell.UpdateTextBinding(bill, "Text");
                }
            });
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }

        private void AddDescription(VerticalGrid content)
        {
            var viewModel = ViewModel;

            // The header stacks a centred image, a 20-unit gap and the Description label, and is
            // then wrapped in the same side-bordered box that the notice section uses.
            var headerGrid = new VerticalGrid();
            headerGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_done"));
            headerGrid.Add(MBGridSizing.Fixed, 20);
            headerGrid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormal,
                TextAlignment = MBTextAlignment.Center,
                TextBinding = new Binding(viewModel, "Description")
            });

            var border = new Border
            {
                BorderThickness = new MBThickness(0.5f, 0, 0.5f, 0),
                Corners = MBCorners.None,
                Padding = new MBThickness(20, 15, 20, 15)
            };
            border.AddControlView(headerGrid);

            // Visibility comes from Description through EmptyToHiddenConverter, so one property
            // drives both the label text and whether the section shows.
            var grid = new VerticalGrid
            {
                IsVisibleBinding = new Binding(viewModel, "Description", new EmptyToHiddenConverter())
            };
            // Unlike the bound unpaid-bills title, this heading is a fixed resource string.
            grid.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.SummaryUpcomingBills,
                TextColor = Colors.DarkGrayText
            });
            grid.Add(MBGridSizing.Fixed, 10);
            grid.Add(MBGridSizing.Auto, border);
            grid.Add(MBGridSizing.Fixed, 25);

            content.Add(MBGridSizing.Auto, grid);
        }
    }
}
