using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Dorladex.Data;

namespace Dorladex.Controls
{
    /// <summary>
    /// Provides the Graph with data to display. You can also use custom implementations for special graphs.
    /// </summary>
    /// <typeparam name="T">The root type.</typeparam>
    internal class GraphSource<T>
        : MBGraphSource
    {
        /// <summary>
        /// Maps each input list to an MBGraphSeries through Graph.SeriesCallback and passes the
        /// results to the view. seriesMapped is null until Series is first set, and Count reports
        /// that as 0.
        /// </summary>
        Graph<T> graph;
        List<List<T>> series;
        List<MBGraphSeries> seriesMapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphSource{T}"/> class.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public GraphSource(Graph<T> graph)
        {
            this.graph = graph;
        }

        /// <summary>
        /// Gets the number of series in the graph.
        /// </summary>
        public override int Count
        {
            get
            {
                return seriesMapped != null ? seriesMapped.Count : 0;
            }
        }

        /// <summary>
        /// Gets or sets the DataSet.
        /// </summary>
        public List<List<T>> Series
        {
            get
            {
                return series;
            }

            set
            {
                // This compares by reference. Only assigning a different list object remaps and
                // redraws; changing the current list in place leaves the screen as it was.
                if (series != value)
                {
                    series = value;
                    // This must run before OnSourceChanged, which reads Count and GetSeries from
                    // the newly mapped list.
                    PopulateSeries();
                    graph.View.OnSourceChanged();
                }
            }
        }

        /// <summary>
        /// Gets the graph.
        /// </summary>
        protected Graph<T> Graph
        {
            get
            {
                return graph;
            }
        }

        /// <summary>
        /// Gets the series at the index specified.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The series object for the index specified.</returns>
        public override MBGraphSeries GetSeries(int index)
        {
            return seriesMapped[index];
        }

        /// <summary>
        /// Gets the X axis label for the value specified. It will return the result of the callback
        /// provided to <see cref="Graph{T}.XAxisLabelCallback">XAxisLabelCallback</see> if it exists,
        /// otherwise an empty string.
        /// </summary>
        /// <param name="x">The X value.</param>
        /// <returns>The X axis label.</returns>
        public override string GetXAxisLabel(float x)
        {
            var expr = graph.XAxisLabelCallback;
            return expr != null ? expr(x) : string.Empty;
        }

        /// <summary>
        /// Gets the X axis values to display in the graph.
        /// </summary>
        /// <param name="minX">The minimum X value.</param>
        /// <param name="maxX">The maximum X value.</param>
        /// <returns>An array of values to use on the X axis.</returns>
        /// <remarks>The range from <paramref name="minX"/> to <paramref name="maxX"/> is divided
        /// evenly into 10 values.</remarks>
        public override float[] GetXAxisValues(float minX, float maxX)
        {
            // Ten evenly spaced values from minX to maxX; for example, 0 and 90 give 0, 10, 20 …
            // 90. Each step is added to the previous value, so float rounding can leave the last
            // value slightly off maxX.
            float[] result = new float[10];

            result[0] = minX;
            for (int i = 1; i < result.Length; i++)
            {
                result[i] = result[i - 1] + (maxX - minX) / (result.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// Gets the Y axis label for the value specified. It will return the result of the callback
        /// provided to <see cref="Graph{T}.YAxisLabelCallback">YAxisLabelCallback</see> if it exists,
        /// otherwise an empty string.
        /// </summary>
        /// <param name="y">The Y value.</param>
        /// <returns>The Y axis label.</returns>
        public override string GetYAxisLabel(float y)
        {
            var expr = graph.YAxisLabelCallback;
            return expr != null ? expr(y) : string.Empty;
        }

        /// <summary>
        /// Gets the Y axis values to display in the graph.
        /// </summary>
        /// <param name="minY">The minimum Y value.</param>
        /// <param name="maxY">The maximum Y value.</param>
        /// <returns>An array of values to use on the Y axis.</returns>
        /// <remarks>The range from <paramref name="minY"/> to <paramref name="maxY"/> is divided
        /// evenly into 5 values.</remarks>
        public override float[] GetYAxisValues(float minY, float maxY)
        {
            // Five evenly spaced values; for example, 0 and 100 give 0, 25, 50, 75, 100. The first
            // and last values become the axis Min and Max that points are mapped against.
            float[] result = new float[5];

            result[0] = minY;
            for (int i = 1; i < result.Length; i++)
            {
                result[i] = result[i - 1] + (maxY - minY) / (result.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// Gets an adjusted X value (note, not an axis value.) This allows you to compress time, etc.
        /// You would override this to provide your own implementation. This implementation just
        /// returns the <paramref name="x"/> value passed in.
        /// </summary>
        /// <param name="x">An X value.</param>
        /// <returns>The original X value passed in.</returns>
        public override float GetAdjustedX(float x)
        {
            // OnSourceChanged builds the axis range from raw point values, but drawing maps the
            // adjusted values. An override must keep its results inside that range, or points land
            // outside the axes and are clipped.
            return x;
        }

        /// <summary>
        /// Gets an adjusted Y value (note, not an axis value.) This allows you to compress time, etc.
        /// You would override this to provide your own implementation. This implementation just
        /// returns the <paramref name="y"/> value passed in.
        /// </summary>
        /// <param name="y">A Y value.</param>
        /// <returns>The original Y value passed in.</returns>
        public override float GetAdjustedY(float y)
        {
            return y;
        }

        private void PopulateSeries()
        {
            var result = new List<MBGraphSeries>();
            var callback = graph.SeriesCallback;

            // With no callback the graph shows no series, and with Count at 0 the view drops its
            // axes.
            if (callback == null)
            {
                seriesMapped = result;
                return;
            }

            foreach (var inputSeries in series)
            {
                // Empty lists and null callback results are skipped, so an index in seriesMapped
                // can differ from the same index in Series.
                if (inputSeries.Count > 0)
                {
                    var item = callback(inputSeries);
                    if (item != null)
                    {
                        result.Add(item);
                    }
                }
            }

            seriesMapped = result;
        }
    }

    /// <summary>
    /// Line chart view. Axes are rebuilt from the source's data whenever the source changes.
    /// Drawing needs both axes; without them only the background and border appear.
    /// </summary>
    internal class MBGraph
        : MBView
    {
        // Sizes
        static readonly float DotOuterSize = MBMetrics.Scale((float)10);
        static readonly float DotCenterSize = MBMetrics.Scale((float)7);
        static readonly float DotInnerSize = MBMetrics.Scale((float)4);
        static readonly float HeightXLabels = MBMetrics.Scale((float)35);
        static readonly MBThickness Padding = new MBThickness((float)10, (float)10, (float)10, (float)15);
        static readonly float PaddingAxis = MBMetrics.Scale((float)5);
        static readonly float StrokeWidth = MBMetrics.Scale((float)2);
        static readonly float BorderWidth = MBMetrics.Scale((float).5f);
        static readonly float DefaultGraphHeight = MBMetrics.Scale((float)200);

        MBGraphSource source;
        MBGraphAxis x;
        MBGraphAxis y;

        public MBGraph()
        {
            this.InitializeTheme();
        }

        public MBGraphSource Source
        {
            get
            {
                return source;
            }

            set
            {
                if (source != value)
                {
                    source = value;
                    OnSourceChanged();
                }
            }
        }

        public void OnSourceChanged()
        {
            // Called by the Source setter and also by GraphSource after its series change. Source
            // must be non-null here.
            int count = source.Count;
            if (count == 0)
            {
                x = null;
                y = null;
            }
            else
            {
                // The max trackers start at 0 and the min trackers at float.MaxValue. So the upper
                // end of each axis is never below 0 (all-negative data still tops out at 0), while
                // the lower end follows the data.
                float maxx = 0;
                float minx = float.MaxValue;
                float maxy = 0;
                float miny = float.MaxValue;

                for (int i = 0; i < count; i++)
                {
                    var s = source.GetSeries(i);

                    // Min and Max throw on an empty sequence, so every mapped series needs at
                    // least one point.
                    minx = Math.Min(minx, s.Points.Min((p) => p.X));
                    maxx = Math.Max(maxx, s.Points.Max((p) => p.X));
                    miny = Math.Min(miny, s.Points.Min((p) => p.Y));
                    maxy = Math.Max(maxy, s.Points.Max((p) => p.Y));
                }

                var axisX = source.GetXAxisValues(minx, maxx);
                var axisY = source.GetYAxisValues(miny, maxy);

                x = new MBGraphAxis(axisX);
                y = new MBGraphAxis(axisY);
           }

            SetNeedsDisplay();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Takes all the offered width and a fixed scaled height.
            return new MBSizeF(size.Width, DefaultGraphHeight);
        }

        protected override void OnDraw(MBCanvas canvas)
        {
            var frame = GetRelativeFrame();
            var layout = new MBGraphLayout();

            DrawBackground(frame, canvas);
            DrawBorder(frame, canvas);

            // Padding applies only to the plotting area; the background and border cover the whole
            // frame.
            if (x != null && y != null)
            {
                frame = frame.Adjust(Padding);
                // Order matters. The Y axis labels record their rects and YAxisWidth, which the X
                // axis uses. The Y axis lines record YAxisTop and YAxisHeight, and the X axis
                // lines record XAxisLeft and XAxisWidth. Series mapping needs all of these.
                DrawYAxis(frame, canvas, layout);
                DrawXAxis(frame, canvas, layout);
                DrawSeries(frame, canvas, layout);
            }

            base.OnDraw(canvas);
        }

        void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(Colors.White);
            canvas.FillRect(rect);
        }

        void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SetFillColor(Colors.GraphBorder);
            // Only top and bottom hairlines are drawn; the sides get no border.
            canvas.FillRect(new MBRectangleF(0, 0, rect.Width, BorderWidth));
            canvas.FillRect(new MBRectangleF(0, rect.Height - BorderWidth, rect.Width, BorderWidth));
        }

        void DrawYAxis(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            DrawYAxisLabels(rect, canvas, layout);
            DrawYAxisLines(rect, canvas, layout);
        }

        void DrawYAxisLabels(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            int ycount = y.Values.Length;
            string[] ylabels = new string[ycount];
            MBTextSizeF[] ysizes = new MBTextSizeF[ycount];
            MBRectangleF[] rects = new MBRectangleF[ycount];

            PopulateLabels(y.Values, ylabels, ysizes, source.GetYAxisLabel);

            // Vertical measurements
            float graphHeight = rect.Height - HeightXLabels;
            // Spacing between Y labels; for example, a graph height of 160 with 5 values gives 40.
            float ch = (graphHeight / (ycount - 1));

            // Horizontal measurements
            float sizeYLabel = ysizes.Max((s) => s.Width);
            float lbx = rect.X;
            // Labels are laid out from the bottom up. Index 0, the minimum, sits lowest, and each
            // following label sits ch higher.
            float lby = rect.Y + graphHeight + ysizes[0].Height / 2;

            for (int i = 0; i < ycount; i++)
            {
                rects[i] = new MBRectangleF(lbx, lby, sizeYLabel, ysizes[i].Height);
                DrawText(canvas, ylabels[i], Fonts.FontExtraExtraSmall, Colors.GraphLabel, rects[i], MBTextAlignment.Right, MBTextFlow.None);
                lby -= ch;
            }

            layout.YAxisLabels = rects;
            // The plot area starts to the right of the widest Y label plus PaddingAxis.
            layout.YAxisWidth = (float)(sizeYLabel + PaddingAxis);
        }

        void DrawYAxisLines(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            int ycount = layout.YAxisLabels.Length;
            var last = layout.YAxisLabels[ycount - 1];
            var first = layout.YAxisLabels[0];

            float lineStartX = rect.X + layout.YAxisWidth;
            float lineWidth = rect.Width - layout.YAxisWidth;

            canvas.SetFillColor(Colors.GraphGrid);
            // Draws grid lines for every label except index 0, because the X axis line is drawn at
            // that lowest label.
            for (int i = ycount - 1; i >= 1; i--)
            {
                var current = layout.YAxisLabels[i];
                // Rounding puts the half-unit-high line on a whole coordinate.
                canvas.FillRect(new MBRectangleF(lineStartX, (float)Math.Round((current.Y + current.Height / 2)), lineWidth, MBMetrics.Scale((float).5f)));
            }

            canvas.SetFillColor(Colors.GraphAxis);
            // The vertical axis is 1 unit wide. It starts at the middle of the top label and runs
            // down by first.Y - last.Y, which ends at the middle of the bottom label when the
            // labels share a height.
            canvas.FillRect(new MBRectangleF(lineStartX, last.Y + last.Height / 2, (float)1, first.Y - last.Y));

            // YAxisTop is the screen Y of the maximum value, and YAxisTop + YAxisHeight is the
            // screen Y of the minimum. DrawSerie maps values between these two.
            layout.YAxisTop = last.Y + last.Height / 2;
            layout.YAxisHeight = first.Y - last.Y;
        }

        void DrawXAxis(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            DrawXAxisLabels(rect, canvas, layout);
            DrawXAxisLines(rect, canvas, layout);
        }

        void DrawXAxisLabels(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            int xcount = x.Values.Length;
            string[] xlabels = new string[xcount];
            MBTextSizeF[] xsizes = new MBTextSizeF[xcount];
            MBRectangleF[] rects = new MBRectangleF[xcount];

            PopulateLabels(x.Values, xlabels, xsizes, source.GetXAxisLabel);

            // Horizontal measurements
            float graphWidth = rect.Width - layout.YAxisWidth;
            float cw = graphWidth / (xcount - 1);
            // The first label is centred on the Y axis line, and each following label is cw
            // further right.
            float lbx = rect.X + layout.YAxisWidth - xsizes[0].Width / 2;

            // Vertical measurements
            float yCenter = layout.YAxisLabels[0].Bottom;
            float hw = xsizes[0].Width;

            for (int i = 0; i < xcount; i++)
            {
                // This resizes the content around it so it doesn't look weird...
                if (xsizes[i].Width > hw)
                {
                    // Shifts the left edge by half the width difference so each label stays
                    // centred on its tick. For example, a 30-wide label after a 20-wide one moves
                    // 5 to the left.
                    lbx -= (xsizes[i].Width / 2) - (hw / 2);
                    hw = xsizes[i].Width;
                }
                else if (xsizes[i].Width < hw)
                {
                    lbx += (hw / 2) - (xsizes[i].Width / 2);
                    hw = xsizes[i].Width;
                }

                rects[i] = new MBRectangleF(lbx, yCenter, xsizes[i].Width, xsizes[i].Height);
                DrawText(canvas, xlabels[i], Fonts.FontExtraExtraSmall, Colors.GraphLabel, rects[i], MBTextAlignment.Right, MBTextFlow.None);
                lbx += cw;
            }

            layout.XAxisLabels = rects;
        }

        void DrawXAxisLines(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            var first = layout.YAxisLabels[0];

            float lineWidth = rect.Width - layout.YAxisWidth;
            float lineStartX = rect.X + layout.YAxisWidth;
            // The X axis runs through the middle of the lowest Y label, which is the minimum Y
            // value.
            float lineStartY = first.Y + first.Height / 2;

            canvas.SetFillColor(Colors.GraphAxis);
            canvas.FillRect(new MBRectangleF(lineStartX, lineStartY, lineWidth, 1));

            layout.XAxisLeft = lineStartX;
            layout.XAxisWidth = lineWidth;
        }

        void DrawSeries(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout)
        {
            int count = source.Count;

            for (int i = 0; i < count; i++)
            {
                DrawSerie(rect, canvas, layout, source.GetSeries(i));
            }
        }

        void DrawSerie(MBRectangleF rect, MBCanvas canvas, MBGraphLayout layout, MBGraphSeries serie)
        {
            var points = serie.Points;
            var mapped = new MBPointF[points.Length];
            float x0 = layout.XAxisLeft;
            float y0 = layout.YAxisTop + layout.YAxisHeight;
            float yheight = layout.YAxisHeight;
            float xwidth = layout.XAxisWidth;
            // Axis Min and Max are the first and last axis values, not the data extremes.
            float xrange = this.x.Max - this.x.Min;
            float yrange = this.y.Max - this.y.Min;
            // A zero-width range, for example a single point, maps every value to the axis start.
            xrange = xrange != 0 ? xrange : 1;
            yrange = yrange != 0 ? yrange : 1;

            // Avoids overdraw
            canvas.SaveState();
            // The clip starts 1 unit right of the Y axis so strokes don't cover it. It extends
            // through the top padding above the highest value so dots there aren't cut off.
            canvas.ClipToRect(new MBRectangleF(x0 + 1, y0 - yheight - Padding.ScaledTop, xwidth + Padding.ScaledWidth, yheight + Padding.ScaledTop));
            canvas.SetStrokeWidth(StrokeWidth);

            for (int i = 0, max = points.Length; i < max; i++)
            {
                var point = points[i];
                // Linear mapping into the plot area: with an axis from 0 to 90 and an X axis 180
                // wide, X 45 lands at x0 + 90. Y is subtracted because screen Y grows downward.
                float cx = x0 + (xwidth * ((source.GetAdjustedX(point.X) - this.x.Min) / xrange));
                float cy = y0 - (yheight * ((source.GetAdjustedY(point.Y) - this.y.Min) / yrange));
                mapped[i] = new MBPointF(cx, cy);

                if (i > 0)
                {
                    // A segment takes the negative colour if either end is below 0. The sign comes
                    // from the raw Y, not the adjusted one.
                    canvas.SetStrokeColor(points[i - 1].Y < 0 || point.Y < 0 ? serie.NegativeColor : serie.PositiveColor);
                    // Points are joined in array order, so Points must be ordered by X for a
                    // left-to-right line.
                    canvas.DrawStroke(mapped[i - 1], mapped[i]);
                }
            }

            // Dots are drawn in a second pass so every dot sits on top of all line segments.
            for (int i = 0, max = points.Length; i < max; i++)
            {
                if (points[i].Y < 0)
                {
                    DrawPoint(mapped[i], serie.NegativeColor, canvas);
                }
                else
                {
                    DrawPoint(mapped[i], serie.PositiveColor, canvas);
                }
            }

            // Undoes the clip and stroke width set above.
            canvas.RestoreState();
        }

        void DrawPoint(MBPointF p, MBColor color, MBCanvas canvas)
        {
            // Three stacked circles, largest first: a white halo, a coloured ring and a white
            // centre. Reordering them would hide the smaller ones.
            canvas.SetFillColor(Colors.White);
            canvas.FillEllipseInRect(new MBRectangleF(p.X - DotOuterSize / 2, p.Y - DotOuterSize / 2, DotOuterSize, DotOuterSize));
            canvas.SetFillColor(color);
            canvas.FillEllipseInRect(new MBRectangleF(p.X - DotCenterSize / 2, p.Y - DotCenterSize / 2, DotCenterSize, DotCenterSize));
            canvas.SetFillColor(Colors.White);
            canvas.FillEllipseInRect(new MBRectangleF(p.X - DotInnerSize / 2, p.Y - DotInnerSize / 2, DotInnerSize, DotInnerSize));
        }

        void PopulateLabels(float[] values, string[] labels, MBTextSizeF[] labelSizes, Func<float, string> callback)
        {
            for (int i = 0, max = values.Length; i < max; i++)
            {
                labels[i] = callback(values[i]);
                labelSizes[i] = this.MeasureText(labels[i], Fonts.FontExtraExtraSmall);
            }
        }

        void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            this.SetDrawingEnabled(true);
        }

        class MBGraphAxis
        {
            public readonly float[] Values;

            public MBGraphAxis(float[] values)
            {
                Values = values;
            }

            /// <summary>
            /// Assumes Values is non-empty and ascending, as the GraphSource generators produce it.
            /// </summary>
            public float Min
            {
                get
                {
                    return Values[0];
                }
            }

            public float Max
            {
                get
                {
                    return Values[Values.Length - 1];
                }
            }
        }

        /// <summary>
        /// Filled in by the draw steps in OnDraw order; each field is valid only after the step
        /// that sets it.
        /// </summary>
        class MBGraphLayout
        {
            public MBRectangleF[] XAxisLabels;
            public float XAxisLeft;
            public float XAxisWidth;

            public MBRectangleF[] YAxisLabels;
            public float YAxisHeight;
            public float YAxisTop;
            public float YAxisWidth;
        }
    }

    internal class MBGraphPoint
    {
        public readonly float X;
        public readonly float Y;

        public MBGraphPoint(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    internal class MBGraphSeries
    {
        /// <summary>
        /// The order of Points is the order in which the line is drawn.
        /// </summary>
        public readonly MBGraphPoint[] Points;
        public readonly MBColor PositiveColor;
        public readonly MBColor NegativeColor;

        public MBGraphSeries(MBColor positiveColor, MBColor negativeColor, MBGraphPoint[] points)
        {
            NegativeColor = negativeColor;
            Points = points;
            PositiveColor = positiveColor;
        }
    }

    internal abstract class MBGraphSource
    {
        /// <summary>
        /// Gets the number of series in the graph.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Gets the series at the index specified.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The series object for the index specified.</returns>
        public abstract MBGraphSeries GetSeries(int index);

        /// <summary>
        /// Gets the X axis values to display in the graph.
        /// </summary>
        /// <param name="minX">The minimum X value.</param>
        /// <param name="maxX">The maximum X value.</param>
        /// <returns>An array of values to use on the X axis.</returns>
        public abstract float[] GetXAxisValues(float minX, float maxX);

        /// <summary>
        /// Gets the X axis label for the value specified.
        /// </summary>
        /// <param name="x">The X value.</param>
        /// <returns>The X axis label.</returns>
        public abstract string GetXAxisLabel(float x);

        /// <summary>
        /// Gets the Y axis values to display in the graph.
        /// </summary>
        /// <param name="minY">The minimum Y value.</param>
        /// <param name="maxY">The maximum Y value.</param>
        /// <returns>An array of values to use on the Y axis.</returns>
        public abstract float[] GetYAxisValues(float minY, float maxY);

        /// <summary>
        /// Gets the Y axis label for the value specified.
        /// </summary>
        /// <param name="y">The Y value.</param>
        /// <returns>The Y axis label.</returns>
        public abstract string GetYAxisLabel(float y);

        /// <summary>
        /// Gets an adjusted X value (note, not an axis value.) This allows you to compress time, etc.
        /// </summary>
        /// <param name="x">An X value.</param>
        /// <returns>The adjusted X value.</returns>
        public abstract float GetAdjustedX(float x);

        /// <summary>
        /// Gets an adjusted Y value (note, not an axis value.) This allows you to compress time, etc.
        /// </summary>
        /// <param name="y">A Y value.</param>
        /// <returns>The adjusted Y value.</returns>
        public abstract float GetAdjustedY(float y);
    }
}
