/*
 * Draws a month calendar: a header with the month title, weekday labels and two arrow buttons,
 * above a month container that shows six rows of seven day cells. The view keeps selectedDate and
 * selectedMonth. Arrow clicks step selectedMonth and ask the container to switch grids, which is
 * ignored while the container is animating. A tap on a day travels from the month grid through the
 * container to OnSelectedDateChanged, which updates both fields, redraws the header and raises
 * SelectedDateChanged. The month grid reads MinDate and MaxDate back when it flags its cells, so
 * changing either only needs a refresh of the current grid.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Java.Lang;
using Dorladex.Models;
using Math = System.Math;

namespace Dorladex.Controls
{
    internal class MBCalendar : MBView
    {
        public event EventHandler SelectedDateChanged;
        /// <summary>
        /// Each child is unhooked, detached and disposed, and its field is nulled so a repeated
        /// call skips it; the null checks also cover the handle constructor, which builds no
        /// children.
        /// </summary>
        protected override void OnDisposed()
        {
            if (buttonLeft != null)
            {
                buttonLeft.Clicked -= OnLeftButtonClicked;
                buttonLeft.RemoveFromSuperview();
                buttonLeft.Dispose();
                buttonLeft = null;
            }
            if (buttonRight != null)
            {
                buttonRight.Clicked -= OnRightButtonClicked;
                buttonRight.RemoveFromSuperview();
                buttonRight.Dispose();
                buttonRight = null;
            }
            if (monthContainer != null)
            {
                monthContainer.SelectedDateChanged -= OnSelectedDateChanged;
                monthContainer.RemoveFromSuperview();
                monthContainer.Dispose();
                monthContainer = null;
            }
            base.OnDisposed();
        }
        public MBCalendar() : base()
        {
            InitializeTheme();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it skips InitializeTheme, so no
        /// buttons or month container are created.
        /// </summary>
        public MBCalendar(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        private DateTime? maxDate = null;
        private DateTime? minDate = null;
        private DateTime selectedDate;
        private DateTime selectedMonth;
        private MBCalendarArrowButton buttonLeft;
        private MBCalendarArrowButton buttonRight;
        private MBCalendarMonthContainer monthContainer;
        private static readonly float ArrowButtonMargin = MBMetrics.Scale(15);
        private static readonly float ArrowButtonSize = MBMetrics.Scale(40);
        private static readonly float BorderHeight = MBMetrics.Scale(2);
        private static readonly float HeaderHeight = MBMetrics.Scale(58);
        private static readonly float TitleOffset = MBMetrics.Scale(10);
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                // Only the date part is kept, so values that differ just by time of day count as
                // the same selection.
                DateTime dt = value.Date;
                if (dt != selectedDate) MoveToDate(dt);
            }
        }

        public DateTime SelectedMonth
        {
            get
            {
                return selectedMonth;
            }
            set
            {
                // The value is normalised with GetMonthOf before the comparison, so two values
                // with the same result do not trigger a move.
                DateTime dt = value.GetMonthOf();
                if (dt != selectedMonth) MoveToMonth(dt);
            }
        }

        public DateTime? MinDate
        {
            get
            {
                return minDate;
            }
            set
            {
                if (minDate != value)
                {
                    minDate = value;
                    // Re-flags the cells of the shown grid, which reads the new bound when it
                    // decides which days are disabled.
                    UpdateMonthDays();
                }
            }
        }

        public DateTime? MaxDate
        {
            get
            {
                return maxDate;
            }
            set
            {
                if (maxDate != value)
                {
                    maxDate = value;
                    UpdateMonthDays();
                }
            }
        }

        /// <summary>
        /// Sets both fields before the container moves, because the grid reads SelectedDate back
        /// when it highlights a cell; no SelectedDateChanged is raised here.
        /// </summary>
        public void MoveToDate(DateTime date)
        {
            selectedDate = date;
            selectedMonth = date.GetMonthOf();
            monthContainer.MoveToDate(date);
            SetNeedsDisplay();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Cells are square at a seventh of the width, six rows of them; for a width of 350
            // with dh 50, the height is HeaderHeight + 300 + BorderHeight.
            float dh = MBMetrics.FloorScreenPixel(size.Width / 7);
            float h = HeaderHeight;
            h += dh * 6;
            h += BorderHeight;
            return new MBSizeF(size.Width, h);
        }

        protected override void OnLayout(bool changed)
        {
            MBRectangleF f = GetRelativeFrame();

            buttonLeft.SetFrame(new MBRectangleF(ArrowButtonMargin, 0, ArrowButtonSize, ArrowButtonSize), false);
            buttonRight.SetFrame(new MBRectangleF(f.Width - ArrowButtonSize - ArrowButtonMargin, 0,
                ArrowButtonSize, ArrowButtonSize), false);
            // The container fills the space between the header and the bottom border strip.
            monthContainer.SetFrame(new MBRectangleF(0, HeaderHeight, f.Width, f.Height - HeaderHeight - BorderHeight), false);
        }
        protected override void OnDraw(MBCanvas canvas)
        {
            MBRectangleF rect = GetRelativeFrame();
            DrawBackground(rect, canvas);
            DrawBorder(rect, canvas);
            DrawHeader(rect, canvas);

            base.OnDraw(canvas);
        }

        protected void UpdateMonthDays()
        {
            monthContainer.UpdateMonthDays();
        }

        protected virtual MBCalendarMonthContainer CreateMonthContainer()
        {
            return new MBCalendarMonthContainer(this);
        }

        private void MoveToNextMonth()
        {
            MoveToMonth(selectedMonth.AddMonths(1));
        }

        private void MoveToPreviousMonth()
        {
            MoveToMonth(selectedMonth.AddMonths(-1));
        }

        private void MoveToMonth(DateTime month)
        {
            // While the container animates, the request is dropped and selectedMonth is left as it
            // was, so the header title and the grid stay on the same month.
            if (!monthContainer.IsAnimating)
            {
                selectedMonth = month;
                monthContainer.MoveToMonth(month);
                SetNeedsDisplay();
            }
        }

        private void DrawBackground(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();
            canvas.SetFillColor(Colors.CalendarBackground);
            canvas.FillRect(rect);
            canvas.RestoreState();
        }

        private void DrawBorder(MBRectangleF rect, MBCanvas canvas)
        {
            canvas.SaveState();
            // Reduces the frame to a BorderHeight strip along its bottom edge.
            rect.Y = rect.Bottom - BorderHeight;
            rect.Height = BorderHeight;
            canvas.SetFillColor(Colors.CalendarBorder);
            canvas.FillRect(rect);
            canvas.RestoreState();
        }

        private void DrawHeader(MBRectangleF rect, MBCanvas canvas)
        {
            DrawHeaderTitle(rect, canvas);
            DrawHeaderDays(rect, canvas);
        }

        private void DrawHeaderTitle(MBRectangleF rect, MBCanvas canvas)
        {
            // The month name and year come from the current culture's formatting of selectedMonth,
            // and the title is drawn TitleOffset from the top.
            string s = selectedMonth.ToString("MMMM yyyy");
            MBTextSizeF size = MeasureText(s, Fonts.FontMediumLargeNarrowBold, rect.Size.Width);
            rect.X = rect.Width.Center(size.Width);
            rect.Y = TitleOffset;
            DrawText(canvas, s, Fonts.FontMediumLargeNarrowBold, Colors.BlackText, rect);
        }

        private void DrawHeaderDays(MBRectangleF rect, MBCanvas canvas)
        {
            // DayOfWeek names run from Sunday to Saturday, the same order as the grid columns, and
            // each is cut to its first three letters.
            string[] days = System.Enum.GetNames(typeof(DayOfWeek));
            MBTextSizeF[] sizes = new MBTextSizeF[days.Length];
            float height = 0;
            float wvalue = rect.Width / sizes.Length;
            for (int i = 0; i < sizes.Length; i++)
            {
                sizes[i] = MeasureText(days[i].Substring(0, 3), Fonts.FontExtraExtraSmallBold, rect.Width);
                height = Math.Max(sizes[i].Height, height);
            }
            for (int i = 0; i < sizes.Length; i++)
            {
                // Each label sits in column i, whose width is Width/7, at the X that Center gives
                // for its own width; every label's top is HeaderHeight minus the tallest label
                // height, just above the grid.
                MBRectangleF dayRect = new MBRectangleF(wvalue.Center(sizes[i].Width) + wvalue * i, HeaderHeight - height, (float) sizes[i].Width, (float) sizes[i].Height);
                DrawText(canvas, days[i].Substring(0, 3), Fonts.FontExtraExtraSmallBold, Colors.GrayText, dayRect);
            }
        }

        private void OnLeftButtonClicked(object sender, EventArgs e)
        {
            MoveToPreviousMonth();
        }

        private void OnRightButtonClicked(object sender, EventArgs e)
        {
            MoveToNextMonth();
        }

        private void OnSelectedDateChanged(object sender, MBCalendarDateEventArgs e)
        {
            // This runs before the container moves to the tapped date, so the fields already hold
            // that date when the grid re-reads SelectedDate, and subscribers see the new value.
            DateTime dt = e.Date;
            selectedDate = dt;
            selectedMonth = dt.GetMonthOf();
            SetNeedsDisplay();
            SelectedDateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            SetDrawingEnabled(true);
            // The container built below reads SelectedMonth during its own setup, so both fields
            // are set to today before it is created.
            selectedMonth = DateTime.Now.GetMonthOf();
            selectedDate = DateTime.Now.GetDateOf();

            buttonLeft = new MBCalendarArrowButton(MBCalendarArrowButtonDirection.Left);
            buttonLeft.Clicked += OnLeftButtonClicked;
            AddSubview(buttonLeft);

            buttonRight = new MBCalendarArrowButton(MBCalendarArrowButtonDirection.Right);
            buttonRight.Clicked += OnRightButtonClicked;
            AddSubview(buttonRight);

            // CreateMonthContainer is virtual and called during construction, so an override runs
            // before any subclass constructor body.
            monthContainer = CreateMonthContainer();
            monthContainer.SelectedDateChanged += OnSelectedDateChanged;
            AddSubview(monthContainer);
        }
    }
}
