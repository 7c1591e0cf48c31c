/*
 * Lays out one month as 42 square day cells, six weeks starting on the Sunday on or before Month.
 * Each cell's flags come from the owning calendar's MinDate, MaxDate and SelectedDate through
 * UpdateDay, both at creation and whenever UpdateDays is called. A click on a cell is passed up as
 * SelectedDateChanged with that cell's date; this view does not change the selection itself.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Dorladex.Controls
{
    internal class MBCalendarMonth : MBView
    {
        public event EventHandler<MBCalendarDateEventArgs> SelectedDateChanged;
        protected override void OnDisposed()
        {
            if (days != null)
            {
                for (int i = 0, sz = days.Length; i < sz; i++)
                {
                    MBCalendarDay dayView = days[i];
                    dayView.Clicked -= OnDayClicked;
                    dayView.RemoveFromSuperview();
                    dayView.Dispose();
                }
                days = null;
            }
            calendar = null;
            base.OnDisposed();
        }
        public MBCalendarMonth(MBCalendar calendar, DateTime month) : base()
        {
            this.calendar = calendar;
            this.month = month;
            InitializeTheme();
        }

        public MBCalendarMonth(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        private static readonly float GridLineSize = MBMetrics.Scale(1);
        private MBCalendarDay[] days;
        private MBCalendar calendar;
        private DateTime month;
        public DateTime Month
        {
            get
            {
                return month;
            }
        }

        protected MBCalendar Calendar
        {
            get
            {
                return calendar;
            }
        }

        public void UpdateDays()
        {
            for (int i = 0, sz = days.Length; i < sz; i++)
            {
                UpdateDay(days[i]);
            }
        }

        protected virtual MBCalendarDay CreateDayView(DateTime dt)
        {
            return new MBCalendarDay(dt);
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            MBRectangleF rect = GetRelativeFrame();
            // Cells are square at a floored seventh of the width, and the seventh column takes the
            // leftover width plus GridLineSize; with width 352 and iw 50, the last column starts
            // at x 300 and is 52 plus GridLineSize wide.
            float iw = MBMetrics.FloorScreenPixel(rect.Width / 7);
            float x = 0, y = 0;
            for (int i = 0, sz = days.Length; i < sz; i++)
            {
                float w = iw;
                float h = iw;
                if (i % 7 == 6) w = rect.Width - x + GridLineSize;
                MBRectangleF dayRect = new MBRectangleF(x, y, w, h);
                days[i].SetFrame(dayRect, false);
                // After the seventh cell of a row, the next row starts at x 0, one cell height
                // lower.
                if (i % 7 == 6)
                {
                    x = 0;
                    y += h;
                }
                else
                {
                    x += w;
                }
            }
        }

        private void UpdateDay(MBCalendarDay day)
        {
            // A missing bound becomes DateTime.MinValue or MaxValue, so it never disables a day;
            // both bounds are inclusive.
            DateTime minDate = calendar.MinDate.GetValueOrDefault(DateTime.MinValue);
            DateTime maxDate = calendar.MaxDate.GetValueOrDefault(DateTime.MaxValue);
            DateTime selectedDate = calendar.SelectedDate;
            DateTime dayDate = day.Date;
            // Only the month number is compared, so cells from the neighbouring months get the
            // out-of-month look.
            day.IsAvailable = dayDate.Month == month.Month;
            day.IsDisabled = dayDate < minDate || dayDate > maxDate;
            // The time of day in SelectedDate is ignored; the cell's date is compared as stored.
            day.IsSelected = dayDate == selectedDate.Date;
            day.Update();
        }

        private void OnDayClicked(object sender, EventArgs e)
        {
            EventHandler<MBCalendarDateEventArgs> onSelectedDateChanged = SelectedDateChanged;
            if (onSelectedDateChanged != null)
            {
                // The sender is the clicked cell, because only day cells subscribe to this
                // handler.
                MBCalendarDay day = (MBCalendarDay)sender;
                onSelectedDateChanged(this, new MBCalendarDateEventArgs(day.Date));
            }
        }

        private void InitializeTheme()
        {
            days = new MBCalendarDay[42];
            // DayOfWeek counts Sunday as 0, so a Month that falls on a Wednesday backs up three
            // days to the preceding Sunday.
            DateTime start = month.AddDays(-(int)month.DayOfWeek);
            for (int i = 0, sz = days.Length; i < sz; i++)
            {
                MBCalendarDay day = CreateDayView(start.AddDays(i));
                day.Clicked += OnDayClicked;
                // Flags are set before the cell is added, which relies on the calendar passed to
                // the constructor.
                UpdateDay(day);
                AddSubview(day);
                days[i] = day;
            }
        }
    }
}
