/*
 * Builds the balance trend section: a bold heading and a chart of the model's balance points
 * stepped by day, with a gap below, all hidden together when IsSectionVisible is false. The chart
 * gets its data through the IndividualSeries binding and turns it into a plotted series through
 * SeriesCallback.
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
                    // Only points whose Synced time lies between MinDate and MaxDate, both ends
                    // included, are plotted; each becomes its display-time timestamp against its
                    // amount cast to float.
                    var points = series
                        .Where(p => p.Synced >= model.MinDate && p.Synced <= model.MaxDate)
                        .Select(p => new MBGraphPoint(p.Synced.ToDisplayTime().GetTimestamp(), (float)p.Amount))
                        .ToArray();
                    // With no point in range the callback returns null rather than an empty
                    // series.
                    if (points.Length == 0) return null;
                    // The first colour is always the positive one; the second is positive when
                    // HasOutstanding is true and negative otherwise.
                    return new MBGraphSeries(Colors.GraphPositiveColor, model.HasOutstanding ? Colors.GraphPositiveColor : Colors.GraphNegativeColor, points);
                },
                SeriesBinding = new Binding(model, "IndividualSeries"),
            });
        }
    }
}
