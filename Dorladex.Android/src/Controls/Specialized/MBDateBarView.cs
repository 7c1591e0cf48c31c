/*
 * Draws a horizontal month timeline: a rounded track, a fill up to today's position when the shown
 * month is the current one, one marker per day that has bills or paydays, a boxed marker for today
 * and, optionally, "1" and last-day labels at the ends. Bills arrive through UpdateBills as day
 * numbers with parallel colours, and paydays through UpdatePaydays as day numbers. Every setter
 * and update call only stores state and requests a redraw. OnDraw paints in a fixed order so later
 * layers cover earlier ones. All horizontal positions come from GetTrackRect, scaled by the day
 * divided by the number of days in the month.
 */
namespace Dorladex.Controls.Specialized
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static Dorladex.Controls.IntExtensions;

    internal class MBDateBarView : MBView
    {
        /// <summary>
        /// Sizes pass through MBMetrics.Scale once, at type initialisation. TrackPaddingLeft and
        /// TrackPaddingRight are reserved only while the range labels are shown.
        /// </summary>
        private static readonly float TrackHeight = MBMetrics.Scale(6);
        private static readonly float TrackPaddingLeft = MBMetrics.Scale(22);
        private static readonly float TrackPaddingRight = MBMetrics.Scale(30);
        private static readonly float TrackPointSize = MBMetrics.Scale(18);
        private static readonly float TrackPointTodaySize = MBMetrics.Scale(15);
        private static readonly float TrackTodaySize = MBMetrics.Scale(21);

        private MBColor backgroundColor;
        private MBColor filledColor;
        /// <summary>
        /// Only Year and Month are read when drawing. The setter still compares the full DateTime,
        /// so changing just the day also triggers a redraw.
        /// </summary>
        private DateTime month;
        /// <summary>
        /// bills[i] is a day number whose colour is billColors[i]; paydays holds day numbers.
        /// </summary>
        private List<int> bills;
        private List<MBColor> billColors;
        private List<int> paydays;
        private MBColor textColor;
        private MBThickness padding;
        private bool isRangeLabelsHidden;

        public MBDateBarView()
        {
            this.InitializeTheme();
        }

        public MBDateBarView(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        { }

        #region Properties

        public MBColor TextColor
        {
            get => this.textColor;
            set
            {
                if (!MBColor.Equals(this.textColor, value))
                {
                    this.textColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor BackgroundColor
        {
            get => this.backgroundColor;
            set
            {
                if (!MBColor.Equals(this.backgroundColor, value))
                {
                    this.backgroundColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBColor FilledColor
        {
            get => this.filledColor;
            set
            {
                if (!MBColor.Equals(this.filledColor, value))
                {
                    this.filledColor = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public DateTime Month
        {
            get => this.month;
            set
            {
                if (this.month != value)
                {
                    this.month = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        public MBThickness Padding
        {
            get => this.padding;
            set
            {
                // Unlike the other setters there is no equality check, so every assignment
                // redraws.
                this.padding = value;
                this.SetNeedsDisplay();
            }
        }

        public bool IsRangeLabelsHidden
        {
            get => this.isRangeLabelsHidden;
            set
            {
                if (this.isRangeLabelsHidden != value)
                {
                    this.isRangeLabelsHidden = value;
                    this.SetNeedsDisplay();
                }
            }
        }

        #endregion

        #region Methods

        public void UpdateBills(List<int> bills, List<MBColor> billColors)
        {
            // Both lists are held by reference, so later edits to them appear on the next redraw.
            // Bills are drawn only when both lists are non-null, and billColors needs an entry for
            // every bill index.
            this.bills = bills;
            this.billColors = billColors;
            this.SetNeedsDisplay();
        }

        public void UpdatePaydays(List<int> paydays)
        {
            this.paydays = paydays;
            this.SetNeedsDisplay();
        }

        #endregion

        #region Overrides

        protected override void OnDraw(MBCanvas canvas)
        {
            // Each drawing step below recomputes the track from this frame.
            var rect = this.GetRelativeFrame();

            // The order matters: background, then the today fill over it, then day markers and the
            // today box, then labels.
            this.DrawTrackBackground(canvas, rect);
            this.DrawTrackFill(canvas, rect);
            this.DrawTrackPoints(canvas, rect);
            this.DrawRangeText(canvas, rect);
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Takes the full offered width with a fixed scaled height of 32.
            return new MBSizeF(size.Width, MBMetrics.Scale(32));
        }

        #endregion

        #region Helpers

        private MBRectangleF GetTrackRect(MBRectangleF rect)
        {
            // The track starts after the left padding, and its width loses the horizontal padding.
            // When labels are visible, an extra left and right gutter is reserved and the start
            // shifts past the left one.
            float trackX = this.padding.ScaledLeft;
            // The track's top sits half a today-point below the view's top, offset by Center of
            // the today-box size and track height. DrawGroup places ordinary points with the same
            // formula using TrackPointSize.
            float trackY = (TrackPointTodaySize / 2) + TrackTodaySize.Center(TrackHeight);
            rect.Width -= this.padding.ScaledWidth;

            if (!this.isRangeLabelsHidden)
            {
                trackX += TrackPaddingLeft;
                rect.Width -= TrackPaddingLeft + TrackPaddingRight;
            }

            var trackRect = new MBRectangleF(trackX, trackY, rect.Width, TrackHeight);
            return trackRect;
        }

        private void DrawTrackBackground(MBCanvas canvas, MBRectangleF rect)
        {
            var trackRect = this.GetTrackRect(rect);
            // A corner radius of half the track height gives fully rounded ends.
            var path = canvas.CreateRoundedPath(trackRect, TrackHeight / 2, MBCorners.All);
            canvas.SetFillColor(this.backgroundColor);
            canvas.AddPath(path);
            canvas.FillPath();
        }

        private void DrawTrackFill(MBCanvas canvas, MBRectangleF rect)
        {
            var today = DateTime.Today;
            // Only the current month gets a fill; any other month shows the bare track.
            if (today.Year == this.month.Year && today.Month == this.month.Month)
            {
                var trackRect = this.GetTrackRect(rect);
                var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
                var fillPercent = (float)today.Day / daysInMonth;
                // Example: day 15 of a 30-day month on a 300-wide track gives 0.5 and a 150-wide
                // fill. Floor keeps the edge on a whole unit, like the Floor used for point
                // positions.
                var fillWidth = (float)Math.Floor(trackRect.Width * fillPercent);
                var fillRect = new MBRectangleF(trackRect.X, trackRect.Y, fillWidth, trackRect.Height);
                var path = canvas.CreateRoundedPath(fillRect, TrackHeight / 2, MBCorners.All);
                canvas.SetFillColor(this.filledColor);
                canvas.AddPath(path);
                canvas.FillPath();
            }
        }

        private void DrawTrackPoints(MBCanvas canvas, MBRectangleF rect)
        {
            // Each tuple is (day, index into its source list, true for a bill or false for a
            // payday). DrawGroup uses the index to look up a bill's colour.
            var points = new List<(int, int, bool)>();

            // Bills need both lists, since each colour is looked up by the bill's index.
            if (this.bills != null && this.billColors != null)
            {
                for (int i = 0; i < this.bills.Count; i++)
                {
                    points.Add((this.bills[i], i, true));
                }
            }

            if (this.paydays != null)
            {
                for (int i = 0; i < this.paydays.Count; i++)
                {
                    points.Add((this.paydays[i], i, false));
                }
            }

            var today = DateTime.Today;
            var isCurrentMonth = this.month.Year == today.Year && this.month.Month == today.Month;
            var rectTrack = this.GetTrackRect(rect);

            IGrouping<int, (int, int, bool)> groupOnToday = null;

            if (points.Count > 0)
            {
                // Groups points by day in ascending order, so each day gets one marker that
                // combines all its bills and paydays.
                var groups = from p in points
                             group p by p.Item1 into g
                             orderby g.Key
                             select g;

                foreach (var group in groups)
                {
                    // Today's group is held back and drawn after the today box, so it ends up on
                    // top of it.
                    if (isCurrentMonth && group.Key == today.Day)
                    {
                        groupOnToday = group;
                        continue;
                    }

                    this.DrawGroup(canvas, rectTrack, group);
                }
            }

            // The today box is drawn after the other day groups, covering any of them that overlap
            // it.
            if (isCurrentMonth)
            {
                this.DrawTrackToday(canvas, rect);
            }

            if (groupOnToday != null)
            {
                this.DrawGroup(canvas, rectTrack, groupOnToday);
            }
        }

        /// <summary>
        /// Draws one day's marker. daysInMonth is a float, so the day / daysInMonth division is not
        /// integer division. Example: a 300-wide track in a 30-day month puts day 10 at Floor(300 ×
        /// 10/30) = 100, and subtracting half a point centres the point on track X + 100.
        /// </summary>
        private void DrawGroup(MBCanvas canvas, MBRectangleF rectTrack, IGrouping<int, (int, int, bool)> group)
        {
            var today = DateTime.Today;
            var daysInMonth = (float)DateTime.DaysInMonth(this.month.Year, this.month.Month);
            var isCurrentMonth = this.month.Year == today.Year && this.month.Month == today.Month;
            var pointX = rectTrack.X + (float)Math.Floor(rectTrack.Width * (group.Key / daysInMonth)) - (TrackPointSize / 2);
            var pointY = (TrackPointTodaySize / 2) + TrackTodaySize.Center(TrackPointSize);
            var pointRect = new MBRectangleF(pointX, pointY, TrackPointSize, TrackPointSize);

            // On today the marker uses the smaller TrackPointTodaySize, sits at a fixed Y of
            // Scale(1) and is shifted right by half the today box minus half the point.
            if (isCurrentMonth && group.Key == today.Day)
            {
                pointX = rectTrack.X + (float)Math.Floor(rectTrack.Width * (group.Key / daysInMonth)) + (TrackTodaySize / 2) - (TrackPointTodaySize / 2);
                pointRect = new MBRectangleF(pointX, MBMetrics.Scale(1), TrackPointTodaySize, TrackPointTodaySize);
            }

            // With bills, the circle is split into equal wedges, one per bill in list order, each
            // in that bill's colour. Example: three bills give 120° wedges starting at -30°, then
            // 90° and 210°.
            if (group.Any(g => g.Item3))
            {
                var billIndices = group.Where(g => g.Item3).Select(g => g.Item2).ToArray();
                var angleStep = 360f / billIndices.Length;
                var angle = -90f + (angleStep / 2);

                foreach (var billIndex in billIndices)
                {
                    canvas.SetFillColor(this.billColors[billIndex]);
                    canvas.FillArcInRect(pointRect, angle, angleStep, true);
                    angle += angleStep;
                }
            }
            else
            {
                // A day that has only paydays gets a plain circle in a fixed colour.
                canvas.SetFillColor(MBColor.FromRgb(0x61BF06));
                canvas.FillEllipseInRect(pointRect);
            }

            // Any payday on the day adds a centred "$" over the marker, in a smaller font when the
            // marker is today's smaller point.
            if (group.Any(g => !g.Item3))
            {
                var dollarFont = isCurrentMonth && group.Key == today.Day ? Fonts.FontExtraExtraExtraSmall : Fonts.FontExtraSmall;
                var dollarSize = this.MeasureText("$", dollarFont);
                var dollarX = pointRect.X + pointRect.Width.Center(dollarSize.Width);
                var dollarY = pointRect.Y + pointRect.Height.Center(dollarSize.Height);
                var dollarRect = new MBRectangleF(dollarX, dollarY, dollarSize.Width, dollarSize.Height);
                this.DrawText(canvas, "$", dollarFont, Colors.WhiteText, dollarRect);
            }
        }

        /// <summary>
        /// Draws today's box: a white square, TrackTodaySize wide, centred on today's track
        /// position. It is outlined in the filled colour and holds the day number. Taking
        /// days-in-month from today matches Month, because this method is only called for the
        /// current month.
        /// </summary>
        private void DrawTrackToday(MBCanvas canvas, MBRectangleF rect)
        {
            var today = DateTime.Today;
            var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
            var todayPercent = (float)today.Day / daysInMonth;
            var trackRect = this.GetTrackRect(rect);
            // Unlike the day points, this X is not floored.
            trackRect.X += trackRect.Width * todayPercent;
            trackRect.X -= TrackTodaySize / 2;

            var todayRect = new MBRectangleF(trackRect.X, TrackPointTodaySize / 2, TrackTodaySize, TrackTodaySize);
            canvas.SetFillColor(Colors.White);
            canvas.FillRect(todayRect);
            canvas.SetFillColor(this.filledColor);

            // A Scale(4) top bar, then 1-unit left, right and bottom edges, all drawn over the
            // white square.
            canvas.FillRect(new MBRectangleF(
                todayRect.X,
                todayRect.Y,
                todayRect.Width,
                MBMetrics.Scale(4)));

            canvas.FillRect(new MBRectangleF(
                todayRect.X,
                todayRect.Y,
                MBMetrics.Scale(1),
                todayRect.Height));

            canvas.FillRect(new MBRectangleF(
                todayRect.Right - MBMetrics.Scale(1),
                todayRect.Y,
                MBMetrics.Scale(1),
                todayRect.Height));

            canvas.FillRect(new MBRectangleF(
                todayRect.X,
                todayRect.Bottom - MBMetrics.Scale(1),
                todayRect.Width,
                MBMetrics.Scale(1)));

            var textSize = this.MeasureText(today.Day.ToString(), Fonts.FontExtraSmall);

            // The number is centred in the box and then moved down by Scale(1).
            this.DrawText(
                canvas,
                today.Day.ToString(),
                Fonts.FontExtraSmall,
                Colors.BlackText,
                new MBRectangleF(
                    todayRect.X + todayRect.Width.Center(textSize.Width),
                    todayRect.Y + todayRect.Height.Center(textSize.Height) + MBMetrics.Scale(1),
                    textSize.Width,
                    textSize.Height));
        }

        private void DrawRangeText(MBCanvas canvas, MBRectangleF rect)
        {
            // Labels sit at the view's outer edges: "1" at x = 0 and the month's last day flush
            // with the right edge. Both are centred on the track's vertical middle, and the
            // gutters reserved in GetTrackRect keep the track clear of them.
            if (!this.isRangeLabelsHidden)
            {
                var daysInMonth = DateTime.DaysInMonth(this.month.Year, this.month.Month);

                var labelSize1 = this.MeasureText("1", Fonts.FontExtraSmall);
                var labelSize2 = this.MeasureText(daysInMonth.ToString(), Fonts.FontExtraSmall);

                var trackRect = this.GetTrackRect(rect);
                var labelCenterY = trackRect.Y + (trackRect.Height / 2);

                this.DrawText(
                    canvas,
                    "1",
                    Fonts.FontExtraSmall,
                    this.textColor,
                    new MBRectangleF(0, labelCenterY - (labelSize1.Height / 2), labelSize1.Width, labelSize1.Height));

                this.DrawText(
                    canvas,
                    daysInMonth.ToString(),
                    Fonts.FontExtraSmall,
                    this.textColor,
                    new MBRectangleF(rect.Width - labelSize2.Width, labelCenterY - (labelSize2.Height / 2), labelSize2.Width, labelSize2.Height));
            }
        }

        #endregion

        #region Theme

        private void InitializeTheme()
        {
            // Turns drawing on and gives the range labels a white default. The background and
            // filled colours stay at their default value until assigned.
            this.SetDrawingEnabled(true);
            this.textColor = Colors.WhiteText;
        }

        #endregion
    }
}
