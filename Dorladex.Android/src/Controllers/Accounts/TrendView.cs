/*
 * Builds a hideable section that shows an account trend heading above a 200-unit line chart of
 * balance points. OnInitialized stacks the header, the chart and a trailing spacer in one vertical
 * grid, and binds the grid's visibility to the view model. The chart pulls its series through a
 * binding, and a callback turns each series into graph points.
 */
using System.Linq;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels.Accounts;

namespace Dorladex.Controllers.Accounts
{
    internal class TrendView : DorladexView<TrendViewModel>
    {
        public TrendView()
        {
        }

        protected override void OnInitialized()
        {
            var model = ViewModel;

            var content = new VerticalGrid();
            // The whole section, header and chart included, shows or hides with the model's
            // IsSectionVisible value.
            content.IsVisibleBinding = new Binding(model, "IsSectionVisible");

            AddHeader(content);
            AddChart(content);
            // A fixed 25-unit row with no control, leaving space below the chart.
            content.Add(MBGridSizing.Fixed, 25f);

            View = content;
        }

        private void AddHeader(VerticalGrid content)
        {
            content.Add(MBGridSizing.Auto, new Label
            {
                Font = Fonts.FontNormalBold,
                Padding = new MBThickness(0, 13, 0, 0),
                Text = Strings.AccountTrend,
                TextColor = Colors.DarkGrayText
            });
            content.Add(MBGridSizing.Fixed, 10f);
        }

        private void AddChart(VerticalGrid content)
        {
            var model = ViewModel;
            content.Add(MBGridSizing.Fixed, 200f, new GraphMoneyTime<BalancePoint>()
            {
                Step = GraphMoneyTimeStep.Days,
                SeriesCallback = (series) =>
                {
                    // Keeps points whose Synced time falls within MinDate and MaxDate, both ends
                    // inclusive, and reads the model at call time; x is the display-time
                    // timestamp, y the amount as a float.
                    var points = (from p in series
                                  where p.Synced >= model.MinDate && p.Synced <= model.MaxDate
                                  select new MBGraphPoint(p.Synced.ToDisplayTime().GetTimestamp(), (float)p.Amount)).ToArray();

                    // Returning null when no point is in range, for example when every sync
                    // predates MinDate, means no series is drawn.
                    if (points.Length == 0)
                        return null;

                    // The first colour is always positive; the second depends on HasOutstanding.
                    return new MBGraphSeries(Colors.GraphPositiveColor, model.HasOutstanding ? Colors.GraphPositiveColor : Colors.GraphNegativeColor, points);
                },
                SeriesBinding = new Binding(model, "IndividualSeries")
            });
        }
    }
}
