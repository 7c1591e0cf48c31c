/*
 * Hosts the month grid under the calendar header and switches between months. When the view is
 * off-window, it swaps grids directly. When it is on-window, it slides a new grid in from below
 * for a later month or from above for an earlier one, cross-fading over 250 ms, and ignores
 * further moves until that ends. Date taps from the grid are passed up first, then followed by
 * MoveToDate, which either switches month or refreshes the highlighted cells of the shown one.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Andrd = Android.Views;
using Android.Views.Animations;
using Java.Lang;
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class MBCalendarMonthContainer : MBView
    {
        public event EventHandler<MBCalendarDateEventArgs> SelectedDateChanged;
        protected override void OnDisposed()
        {
            if (month != null)
            {
                month.SelectedDateChanged -= OnSelectedDateChanged;
                month.RemoveFromSuperview();
                month.Dispose();
                month = null;
            }
            calendar = null;
            base.OnDisposed();
        }
        public MBCalendarMonthContainer(MBCalendar calendar) : base()
        {
            this.calendar = calendar;
            InitializeTheme();
        }

        public MBCalendarMonthContainer(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        private MBCalendar calendar;
        private MBCalendarMonth month;
        private bool isAnimating;
        public bool IsAnimating
        {
            get
            {
                return isAnimating;
            }
        }

        protected MBCalendar Calendar
        {
            get
            {
                return calendar;
            }
        }

        public void MoveToMonth(DateTime month)
        {
            MBRectangleF rect = GetRelativeFrame();
            MBSizeF size = rect.Size;
            // Without a window there is nothing to animate, so the current grid is replaced at
            // once at the full size.
            if (!IsAttachedToWindow)
            {
                this.month.SelectedDateChanged -= OnSelectedDateChanged;
                this.month.RemoveFromSuperview();
                this.month.Dispose();
                this.month = CreateMonthView(month);
                this.month.SelectedDateChanged += OnSelectedDateChanged;
                this.month.SetFrame(new MBRectangleF(0, 0, size.Width, size.Height), false);
                AddSubview(this.month);
            }
            else if (!isAnimating && this.month.Month != month)
            {
                MBCalendarMonth next = CreateMonthView(month);
                // The new grid starts invisible and fades in as the old one fades out.
                next.Opacity = 0;
                next.SelectedDateChanged += OnSelectedDateChanged;
                AddSubview(next);
                // A later month starts two thirds of the height below the top, an earlier one two
                // thirds above; with height 300 it starts at 200 or -200, and the shared offset of
                // -200 or +200 brings it to 0 while the old grid leaves by the same distance.
                float y = this.month.Month < month ? size.Height - size.Height/3 : -size.Height/3*2;
                next.SetFrame(new MBRectangleF(0, y, size.Width, size.Height), false);
                isAnimating = true;
                TimeSpan duration = TimeSpan.FromMilliseconds(250);
                MBPointF offset = new MBPointF(0, this.month.Month < month ? -size.Height/3*2 : size.Height/3*2);
                MBAnimationSet set = new MBAnimationSet(new IMBExecutable[] {
                    MBAnimation.MoveViews(this, new Andrd.View[] { this.month, next }, offset, duration),
                    MBAnimation.FadeInView(next, duration),
                    MBAnimation.FadeOutView(this.month, duration) });
                // The old grid is disposed only after the animation, and isAnimating stays true
                // until then, so layout does not jump the views and new moves are dropped; the grid
                // then catches up with a month or date the calendar took meanwhile.
                set.Execute(() => {
                    isAnimating = false;
                    this.month.SelectedDateChanged -= OnSelectedDateChanged;
                    this.month.RemoveFromSuperview();
                    this.month.Dispose();
                    this.month = next;
                    MoveToDate(calendar.SelectedMonth);
                }, null);
            }
        }

        public void MoveToDate(DateTime date)
        {
            DateTime dt = date.GetMonthOf();
            // The grid's Month is compared against GetMonthOf of the date, so any day in the shown
            // month only refreshes the cells.
            if (month.Month != dt)
            {
                MoveToMonth(dt);
            }
            else
            {
                UpdateMonthDays();
            }
        }

        public void UpdateMonthDays()
        {
            month.UpdateDays();
        }

        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            return size;
        }

        protected override void OnLayout(bool changed)
        {
            // Outside animation the grid fills the whole frame with TranslationY cleared, so the
            // frame alone decides its position.
            if (!isAnimating && month != null)
            {
                MBRectangleF rect = GetRelativeFrame();
                month.TranslationY = 0;
                month.SetFrame(rect, false);
            }
        }

        protected virtual MBCalendarMonth CreateMonthView(DateTime month)
        {
            return new MBCalendarMonth(calendar, month);
        }

        private void OnSelectedDateChanged(object sender, MBCalendarDateEventArgs e)
        {
            // The calendar, as subscriber, records the date before MoveToDate runs, so a
            // same-month refresh already highlights the tapped day.
            EventHandler<MBCalendarDateEventArgs> onDateChanged = SelectedDateChanged;
            if (onDateChanged != null)
            {
                onDateChanged(this, e);
            }
            MoveToDate(e.Date);
        }

        private void InitializeTheme()
        {
            this.SetBackground(Colors.Transparent);
            // Relies on the calendar's SelectedMonth being set before this constructor runs.
            DateTime selectedMonth = calendar.SelectedMonth;
            month = CreateMonthView(selectedMonth);
            month.SelectedDateChanged += OnSelectedDateChanged;
            AddSubview(month);
        }
    }
}
