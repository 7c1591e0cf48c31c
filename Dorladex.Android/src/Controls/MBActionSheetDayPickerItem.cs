namespace Dorladex.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Content;
    using Dorladex;

    /// <summary>Day picker item for MBActionSheet.</summary>
    internal class MBActionSheetDayPickerItem : MBActionSheetItem, IMBGestureDetectorListener
    {
        /// <summary>Height of a single day row.</summary>
        private static readonly float DayHeight = MBMetrics.Scale(50);

        /// <summary>Measured days.</summary>
        private Dictionary<int, MBTextSizeF> days;
        /// <summary>Measured days with selected attributes.</summary>
        private Dictionary<int, MBTextSizeF> daysSelected;

        /// <summary>Gesture detector for touches.</summary>
        private MBGestureDetector detector;
        /// <summary>Whether a touch is pressing the control.</summary>
        private bool pressed;
        /// <summary>Press location on the x- axis.</summary>
        private int pressX;
        /// <summary>Press location on the y- axis.</summary>
        private int pressY;
        /// <summary>Index of the date to set if selecting more than one day.</summary>
        private int selectedDayIndex;
        /// <summary>Days selected by the user.</summary>
        private List<int> selectedDays;

        /// <summary>Backing field for DaySelectedBackgroundColor.</summary>
        private MBColor daySelectedBackgroundColor;
        /// <summary>Backing field for DayPressedBackgroundColor.</summary>
        private MBColor dayPressedBackgroundColor;
        /// <summary>Backing field for MaximumNumberOfDays.</summary>
        private int maximumNumberOfDays;
        /// <summary>Backing field for DismissesOnMaximumPicked.</summary>
        private bool dismissesOnMaximumPicked;

        /// <summary>Initializes a new instance of the MBActionSheetDayPickerItem class.</summary>
        public MBActionSheetDayPickerItem()
        {
            // Colors, limit, detector, selection list and text sizes are built here only; the JNI
            // constructor skips them, so touches, drawing and DaysSelected need this path.
            InitializeTheme();
        }

        /// <summary>Initializes a new instance of the MBActionSheetDayPickerItem class.</summary>
        /// <param name="ptr">Android runtime state.</param>
        /// <param name="ownership">Ownership state.</param>
        public MBActionSheetDayPickerItem(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>Event that occurs when the days selected change.</summary>
        public event EventHandler DaysSelectedChanged;

        /// <summary>Gets or sets a value indicating whether to dismiss upon picking the maximum days.</summary>
        /// <value>True if upon picking the maximum number of days the items dismiss, false otherwise.</value>
        public bool DismissesOnMaximumPicked
        {
            get
            {
                return dismissesOnMaximumPicked;
            }
            set
            {
                dismissesOnMaximumPicked = value;
            }
        }

        /// <summary>Gets or sets the color of days' selected background.</summary>
        public MBColor DaySelectedBackgroundColor
        {
            get
            {
                return daySelectedBackgroundColor;
            }
            set
            {
                if (!MBColor.Equals(daySelectedBackgroundColor, value))
                {
                    daySelectedBackgroundColor = value;

                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>Gets or sets the color of days' pressed background.</summary>
        public MBColor DayPressedBackgroundColor
        {
            get
            {
                return dayPressedBackgroundColor;
            }
            set
            {
                if (!MBColor.Equals(dayPressedBackgroundColor, value))
                {
                    dayPressedBackgroundColor = value;

                    SetNeedsDisplay();
                }
            }
        }

        /// <summary>Gets or sets the selected days.</summary>
        public int[] DaysSelected
        {
            get
            {
                // A copy is returned, so changes to the array never reach the selection.
                return selectedDays.ToArray();
            }
            set
            {
                // The list is replaced rather than merged, and values are stored without checking
                // range or the maximum count.
                selectedDays.Clear();

                if (value != null)
                {
                    selectedDays.AddRange(value);
                }

                // Resetting the index makes the next tap past the limit overwrite the first entry
                // again.
                selectedDayIndex = 0;

                SetNeedsDisplay();
            }
        }

        /// <summary>Gets or sets the maximum number of days.</summary>
        public int MaximumNumberOfDays
        {
            get
            {
                return maximumNumberOfDays;
            }
            set
            {
                // The value is not checked; with 0, a tap on an unselected day takes the overwrite
                // branch and the modulo divides by zero.
                maximumNumberOfDays = value;
            }
        }

        /// <summary>Invoked when a user action is canceled.</summary>
        /// <param name="x">Touch location on the x- axis.</param>
        /// <param name="y">Touch location on the y- axis.</param>
        /// <returns>True if the action was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
        {
            return false;
        }

        /// <summary>Invoked when a user action is confirmed.</summary>
        /// <param name="x">Press location on the x- axis.</param>
        /// <param name="y">Press location on the y- axis.</param>
        /// <returns>True if the action was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
        {
            if (pressed)
            {
                pressed = false;
                SetNeedsDisplay();
            }

            // The touch is claimed even if no press was active, so the gesture stays with this
            // view.
            return true;
        }

        /// <summary>Invoked when a user action is started.</summary>
        /// <param name="x">Press location on the x- axis.</param>
        /// <param name="y">Press location on the y- axis.</param>
        /// <returns>True if the action was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
        {
            pressed = true;
            pressX = (int)x;
            // The press point is stored truncated to whole pixels and used by drawing to shade the
            // pressed cell.
            pressY = (int)y;

            SetNeedsDisplay();

            return true;
        }

        /// <summary>Invoked when a user taps.</summary>
        /// <param name="x1">Touch location on the x- axis.</param>
        /// <param name="y1">Touch location on the y- axis.</param>
        /// <returns>True if the action was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchTap(float x1, float y1)
        {
            if (pressed)
            {
                // The press is cleared before handling so a repeated tap without a new touch-down
                // does nothing.
                pressed = false;

                var relativeFrame = GetRelativeFrame();
                var dayHeight = DayHeight;
                var dayWidth = relativeFrame.Width / 7;
                // Ceiling gives a one-based column; with width 350, each cell is 50 and x 120
                // gives column 3.
                var column = (int)Math.Ceiling(x1 / dayWidth);
                // Rows are counted from zero, so y 110 with a height of 50 gives row 2 and day 2 *
                // 7 + 3 = 17; an x of exactly 0 gives column 0 and lands on the previous row's
                // last day.
                var location = ((int)Math.Floor(y1 / dayHeight) * 7) + column;

                // Cells beyond day 31 in the last row and taps outside the grid are ignored but
                // still redraw.
                if (location >= 1 && location <= 31)
                {
                    if (selectedDays.Contains(location))
                    {
                        selectedDays.Remove(location);
                        OnDaysSelectedChanged();
                    }
                    else
                    {
                        if (selectedDays.Count < maximumNumberOfDays)
                        {
                            selectedDays.Add(location);
                            OnDaysSelectedChanged();
                        }
                        else
                        {
                            // When full, a new day replaces an earlier one in round-robin order;
                            // with a limit of 2, the third pick overwrites slot 0 and the fourth
                            // slot 1.
                            selectedDays[selectedDayIndex % maximumNumberOfDays] = location;
                            OnDaysSelectedChanged();
                        }

                        // The index only advances when a day is added, not when one is deselected.
                        selectedDayIndex++;
                    }
                }

                SetNeedsDisplay();
            }

            return true;
        }

        /// <summary>Invoked when a user fling is detected.</summary>
        /// <param name="velocityX">Horizontal velocity of the fling.</param>
        /// <param name="velocityY">Vertical velocity of the fling.</param>
        /// <returns>True if the fling was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
        {
            return false;
        }

        /// <summary>Invoked when a user scroll is detected.</summary>
        /// <param name="x">Press location on the x- axis.</param>
        /// <param name="y">Press location on the y- axis.</param>
        /// <param name="distanceX">Change in location since the last touch on the x- axis.</param>
        /// <param name="distanceY">Change in location since the last touch on the y- axis.</param>
        /// <returns>True if the scroll was handled, false otherwise.</returns>
        bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
        {
            return false;
        }

        /// <summary>Invoked when the view is disposed.</summary>
        protected override void OnDisposed()
        {
            if (detector != null)
            {
                detector.Dispose();
                detector = null;
            }

            base.OnDisposed();
        }

        /// <summary>Invoked when the view receives a touch event.</summary>
        /// <param name="e">Event.</param>
        /// <returns>True if handled. False otherwise.</returns>
        protected override bool OnTouchEvent(MBTouchEvent e)
        {
            // Touches are ignored once the detector is disposed or when it was never created.
            return detector != null && detector.OnTouchEvent(e);
        }

        /// <summary>Invoked when the actionsheet should measure its size.</summary>
        /// <param name="size">Suggested size.</param>
        /// <returns>Measured size.</returns>
        protected override MBSizeF OnMeasure(MBSizeF size)
        {
            // Five rows of seven cells hold all 31 days; the height ignores the suggested size.
            return new MBSizeF(size.Width, DayHeight * 5);
        }

        /// <summary>Invoked to draw.</summary>
        /// <param name="canvas">Canvas to draw with.</param>
        protected override void OnDraw(MBCanvas canvas)
        {
            DrawDays(canvas);

            base.OnDraw(canvas);
        }

        private void DrawDays(MBCanvas canvas)
        {
            var relativeFrame = GetRelativeFrame();

            // Cells are one seventh of the width, matching the tap math so a drawn cell and its
            // hit test agree.
            var dayBounds = new MBRectangleF(0, 0, relativeFrame.Width / 7, DayHeight);
            var dayTextBounds = new MBRectangleF(0, 0, relativeFrame.Width / 7, 0);

            float x = 0, y = 0;

            for (var a = 1; a <= 31; a++)
            {
                dayBounds.X = x;
                dayBounds.Y = y;

                var text = a.ToString();
                var textColor = Colors.BlackText;
                var textFont = Fonts.FontNormal;
                // Sizes come from MeasureDays; drawing before it runs would fail the dictionary
                // lookup.
                var textSize = days[a];

                // Pressed shading takes priority, so a selected day under the finger shows the
                // pressed color with normal text.
                if (pressed && dayBounds.Contains(pressX, pressY))
                {
                    canvas.SetFillColor(dayPressedBackgroundColor);
                    canvas.FillRect(dayBounds);
                }
                else if (selectedDays.Contains(a))
                {
                    canvas.SetFillColor(daySelectedBackgroundColor);
                    canvas.FillRect(dayBounds);

                    textColor = Colors.WhiteText;
                    textFont = Fonts.FontNormalBold;
                    textSize = daysSelected[a];
                }

                dayTextBounds.Height = textSize.Height;
                dayTextBounds.X = x;
                // Text is centered in the cell and nudged half a scaled unit down.
                dayTextBounds.Y = y + DayHeight.Center(textSize.Height) + MBMetrics.Scale(0.5f);
                DrawText(canvas, text, textFont, textColor, dayTextBounds, MBTextAlignment.Center, MBTextFlow.None);

                // After every seventh day, drawing moves to the start of the next row.
                if (a % 7 == 0)
                {
                    x = 0;
                    y += DayHeight;
                }
                else
                {
                    x += dayBounds.Width;
                }
            }
        }

        private void MeasureDays()
        {
            // Both fonts are measured once for days 1 to 31 so drawing only looks the sizes up.
            days = new Dictionary<int, MBTextSizeF>();
            daysSelected = new Dictionary<int, MBTextSizeF>();

            for (var a = 1; a <= 31; a++)
            {
                days[a] = MeasureText(a.ToString(), Fonts.FontNormal);
                daysSelected[a] = MeasureText(a.ToString(), Fonts.FontNormalBold);
            }
        }

        private void OnDaysSelectedChanged()
        {
            EventHandler handler = DaysSelectedChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Reaching the limit with dismissal on fires a click; this also happens when a pick
            // replaces an earlier day, since the count stays at the limit.
            if (selectedDays != null
                && selectedDays.Count == maximumNumberOfDays
                && dismissesOnMaximumPicked)
            {
                OnClicked();
            }
        }

        /// <summary>Initializes the theme.</summary>
        private void InitializeTheme()
        {
            SetDrawingEnabled(true);

            dayPressedBackgroundColor = Colors.DayOfMonthPickerPressBackground;
            daySelectedBackgroundColor = Colors.DayOfMonthPickerSelectedBackground;
            // A limit of 1 makes the default picker single choice, with each new tap replacing the
            // previous day.
            maximumNumberOfDays = 1;

            // The detector reports to this view's gesture methods, which exist only after this
            // point.
            detector = new MBGestureDetector(this);
            selectedDays = new List<int>();

            // Measuring must follow creation of the selection list and happen before the first
            // draw.
            MeasureDays();
        }
    }
}
