/*
 * Presents one calendar date as a button labelled with its day number. Three flags decide its look
 * in priority order: disabled, then selected, then available, then the plain style used for days
 * outside the shown month. Each setter re-themes only when its flag changes. Update re-themes
 * unconditionally, calls the OnUpdated hook and asks for a redraw.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Dorladex.Controls
{
    internal class MBCalendarDay : MBButton
    {
        public MBCalendarDay(DateTime dt) : base()
        {
            date = dt;
            InitializeTheme();
        }
        /// <summary>
        /// Runtime handle constructor: the date keeps its default value and no theme is applied.
        /// </summary>
        public MBCalendarDay(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }
        private DateTime date;
        private bool disabled;
        private bool selected;
        private bool available;
        public DateTime Date
        {
            get
            {
                return date;
            }
        }
        public bool IsAvailable
        {
            get
            {
                return available;
            }
            set
            {
                if (available != value)
                {
                    available = value;
                    UpdateTheme();
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    UpdateTheme();
                }
            }
        }

        public bool IsDisabled
        {
            get
            {
                return disabled;
            }
            set
            {
                if (disabled != value)
                {
                    disabled = value;
                    UpdateTheme();
                }
            }
        }

        /// <summary>
        /// Re-applies the theme even when no flag changed, then lets subclasses add their own
        /// changes through OnUpdated.
        /// </summary>
        public void Update()
        {
            UpdateTheme();
            OnUpdated();
            SetNeedsDisplay();
        }

        protected virtual void OnUpdated()
        {
        }

        private void UpdateTheme()
        {
            // Enabling first means a cell whose disabled flag was cleared becomes tappable again;
            // only the disabled branch turns it off.
            SetEnabled(true);
            if (disabled)
            {
                // Press colours are not set here, since the cell is disabled just below.
                BackgroundColor = Colors.CalendarDayBackground;
                TextColor = Colors.LightGrayText;
                SetEnabled(false);
            }
            else if (selected)
            {
                BackgroundColor = Colors.CalendarDaySelectedBackground;
                BackgroundPressColor = Colors.CalendarDayPressBackground;
                TextColor = Colors.WhiteText;
                TextPressColor = Colors.WhiteText;
            }
            else if (available)
            {
                BackgroundColor = Colors.CalendarDayBackground;
                BackgroundPressColor = Colors.CalendarDayPressBackground;
                TextColor = Colors.BlackText;
                TextPressColor = Colors.WhiteText;
            }
            else
            {
                // Cells not flagged available still accept presses but use gray text.
                BackgroundColor = Colors.CalendarDayBackground;
                BackgroundPressColor = Colors.CalendarDayPressBackground;
                TextColor = Colors.GrayText;
                TextPressColor = Colors.WhiteText;
            }
        }
        private void InitializeTheme()
        {
            // Set through the field rather than the setter, because UpdateTheme runs once at the
            // end anyway.
            available = true;
            BorderThickness = new MBThickness(1, 0, 0, 1);
            BorderColor = Colors.CalendarGridLine;
            BorderPressColor = Colors.CalendarGridLine;
            Corners = MBCorners.None;
            TextFont = Fonts.FontNormal;
            // The label is only the day of the month, fixed at construction.
            Text = date.Day.ToString();
            UpdateTheme();
        }
    }
}
