/*
 * Builds the bill trend section: a bold heading and a chart of the model's bills stepped by month,
 * with a gap below, all hidden together when IsSectionVisible is false. The chart takes its data
 * through the IndividualSeries binding and plots it through SeriesCallback, with the same layout
 * as the balance trend section.
 */
using System.Linq;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.SubServices;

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
                    // A bill is plotted only if its DueDate lies between MinDate and MaxDate
                    // inclusive, at its due date in display time against AmountDue cast to float.
                    var points = series
                        .Where(p => p.DueDate >= model.MinDate && p.DueDate <= model.MaxDate)
                        .Select(p => new MBGraphPoint(p.DueDate.ToDisplayTime().GetTimestamp(), (float)p.AmountDue))
                        .ToArray();
                    // With no bill in range the callback returns null rather than an empty series.
                    if (points.Length == 0) return null;
                    // Unlike the balance chart, both colours are fixed, positive then negative,
                    // whatever the model holds.
                    return new MBGraphSeries(Colors.GraphPositiveColor, Colors.GraphNegativeColor, points);
                },
                SeriesBinding = new Binding(model, "IndividualSeries"),
            });
        }
    }
}
