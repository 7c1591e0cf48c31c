/*
 * Draws a week-by-week day grid, RowCount rows tall, that scrolls vertically through the weeks
 * around SelectedMonth. Each day can carry small colored squares and a payday glyph. PopulateDays
 * turns the month into a flat list of day cells, seven per row, and sets the initial scroll
 * offset; setting MinDate, MaxDate or SelectedMonth, or unfreezing, calls it again. Gestures from
 * MBGestureDetector drive the shared state: panningY for scrolling and snapping, and the pressed
 * and selected flags on each cell for taps. OnDraw paints the cells from that state plus the shard
 * and payday maps delivered through SetShards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
	internal class MBBillShardCalendar : MBView, IMBGestureDetectorListener
	{
		public static readonly float CalendarHeight = MBMetrics.Scale(211f);
		private static readonly float BorderHeight = MBMetrics.Scale(2f);
		/// <summary>
		/// Number of week rows visible at once; any further weeks are reached by scrolling.
		/// </summary>
		private static readonly int RowCount = 6;
		private static readonly float RowHeight = MBMetrics.Scale(35f);
		private static readonly float LineHeight = MBMetrics.Scale(.5f);
		private static readonly float ItemSize = MBMetrics.Scale(3f);
		private static readonly float ItemSpacing = MBMetrics.Scale(1f);

		private DateTime maxDate;
		private DateTime minDate;
		private DateTime selectedDate;
		private DateTime selectedMonth;
		/// <summary>
		/// Consecutive dates from GetStartOfCalendar to GetEndOfCalendar, starting on a Sunday. The
		/// cell at row r and column c is days[r * 7 + c], and days.Count is a multiple of seven.
		/// </summary>
		private List<MBBillShardCalendarDay> days;
        /// <summary>
        /// Set by SetShards. Keys are compared with each cell's Date, so they must match the cell
        /// dates exactly, including the time of day.
        /// </summary>
        private Dictionary<DateTime, List<MBColor>> shards;
        private Dictionary<DateTime, bool> paydays;
		private MBGestureDetector detector;
		/// <summary>
		/// Vertical offset applied to every row and separator; -RowHeight means the grid is
		/// scrolled up by one week.
		/// </summary>
		private float panningY;
		/// <summary>
		/// Set by the first scroll, after which OnInterceptTouchEvent claims touch events for this
		/// view.
		/// </summary>
		private bool isTouchOwner;
		/// <summary>
		/// True between a touch-down on a cell and the matching up or scroll. It also tells
		/// OnTouchUp whether to snap the scroll position.
		/// </summary>
		private bool isPressed;
	    /// <summary>
	    /// While set, PopulateDays returns without rebuilding, so several property changes collapse
	    /// into the one rebuild that runs when the flag is cleared.
	    /// </summary>
	    private bool isFrozen;

		public MBBillShardCalendar()
		{
			InitializeTheme();
		}

        public MBBillShardCalendar(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

		public event EventHandler SelectedDateChanged;

		public DateTime MaxDate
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
					PopulateDays();
				}
			}
		}

		public DateTime MinDate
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
					PopulateDays();
				}
			}
		}

		public DateTime SelectedDate
		{
			get
			{
				return selectedDate;
			}
			set
			{
				if (selectedDate != value)
				{
					selectedDate = value;
					// Only the selection flags change; the days list and scroll offset stay as
					// they are, and no SelectedDateChanged is raised, since only taps raise it.
					days.ForEach(d => d.IsSelected = d.Date == value);
					SetNeedsDisplay();
				}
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
				if (selectedMonth != value)
				{
					selectedMonth = value;
					PopulateDays();
				}
			}
		}

        public bool IsFrozen
        {
            get
            {
                return isFrozen;
            }
            set
            {
                if (isFrozen != value)
                {
                    isFrozen = value;
                    // Clearing the flag rebuilds once to catch up on changes skipped while frozen;
                    // setting it does nothing by itself.
                    if (!isFrozen)
                    {
                        PopulateDays();
                    }
                }
            }
        }

        bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			if (isPressed)
			{
				days.ForEach(d => d.IsPressed = false);
				SetNeedsDisplay();
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			// A touch outside every cell leaves isPressed false, which later makes OnTouchUp treat
			// the gesture as the end of a scroll.
			var day = GetDayAt(x, y);
			if (day != null)
			{
				day.IsPressed = true;
				isPressed = true;
			}
			SetNeedsDisplay();
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchTap(float x, float y)
		{
			// Selects only when the gesture began on a cell and was not turned into a scroll,
			// which would have cleared isPressed. The cell is looked up again at the tap point.
			if (isPressed)
			{
				var day = GetDayAt(x, y);
				if (day != null)
				{
					OnSelectedDateChanged(day.Date);
				}
			}
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			isTouchOwner = true;
			if (isPressed)
			{
				isPressed = false;
				days.ForEach(d => d.IsPressed = false);
			}
			// Allowed travel is the number of weeks beyond RowCount, in rows. Seven weeks give (7
			// - 6) * RowHeight, one row, so panningY is clamped to [-RowHeight, 0]; with exactly
			// six weeks it stays at 0.
			var scrollLimit = ((days.Count / 7) - RowCount) * RowHeight;
			panningY -= distanceY;
			panningY = Math.Min(0, Math.Max(-scrollLimit, panningY));
			SetNeedsDisplay();
			return true;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			if (isPressed)
			{
				days.ForEach(d => d.IsPressed = false);
				SetNeedsDisplay();
				isPressed = false;
			}
			else
			{
				var rowHeight = RowHeight;
				// After a scroll the grid is snapped to a whole row. With RowHeight 35 and
				// panningY -50, -50 % 35 is -15, and the remainder 15 is below half a row, so
				// scrollTo is 15; a remainder of 25 gives 25 - 35 = -10.
				var remainder = Math.Abs(panningY % rowHeight);
				if (remainder != 0)
				{
					var scrollTo = remainder < rowHeight / 2 ? remainder : remainder - rowHeight;
                    // Each animation step writes its value back into panningY and redraws.
                    MBAnimation.Scroll(this, panningY, scrollTo, value => 
                    {
                        panningY = value;
                        SetNeedsDisplay();
                    }, TimeSpan.FromMilliseconds(50)).Execute();
				}
			}
			return true;
		}

        public void SetShards(Dictionary<DateTime, List<MBColor>> shards, Dictionary<DateTime, bool> paydays)
		{
			// Both maps are kept by reference and read on every draw.
			this.paydays = paydays;
			this.shards = shards;
			SetNeedsDisplay();
		}

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// The width is whatever the parent offers; the height is fixed.
			return new MBSizeF(size.Width, CalendarHeight);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			var rect = GetRelativeFrame();
			// Lines are drawn after the days so the separators stay on top of the cell
			// backgrounds.
			DrawDays(rect, canvas);
			DrawLines(rect, canvas);
			base.OnDraw(canvas);
		}

		protected override void OnDisposed()
		{
			if (detector != null)
			{
				detector.Dispose();
				detector = null;
			}
			base.OnDisposed();
		}

		protected override bool OnTouchEvent(MBTouchEvent e)
		{
			// Asks that parents not intercept this gesture, so vertical drags reach the detector.
			RequestDisallowInterceptTouchEvent(true);
			return detector != null && detector.OnTouchEvent(e);
		}

		protected override bool OnInterceptTouchEvent(MBTouchEvent e)
		{
			return isTouchOwner;
		}

		private MBBillShardCalendarDay GetDayAt(float x, float y)
		{
			var rect = GetRelativeFrame();
			// The row is the on-screen row plus the rows scrolled off the top, rounded to whole
			// rows. With panningY -35 and RowHeight 35, a touch at y 10 gives 0 - (-1) = 1, the
			// second week. Rounding fits the row-aligned offsets left by snapping.
			var row = (int)Math.Floor(y / RowHeight) - (int)Math.Round(panningY / RowHeight);
			// The column uses the unrounded cell width, unlike DrawDays, which rounds the width
			// up.
			var column = (int)(x / (rect.Width / 7));
			var index = (row * 7) + column;
			// Touches past the last cell, or above the first, return null.
			if (index >= 0 && index < days.Count)
			{
				return days[index];
			}
			return null;
		}

		private void DrawDays(MBRectangleF rect, MBCanvas canvas)
		{
			var dayX = 0f;
			var dayY = panningY;
			// Rounded up so that seven cells cover the full width without a gap.
			var dayWidth = (float)Math.Ceiling(rect.Width / 7);
			var dayHeight = RowHeight;
			for (int i = 0, c = days.Count; i < c; i++)
			{
				DrawDay(new MBRectangleF(dayX, dayY, dayWidth, dayHeight), canvas, days[i]);
				// After every seventh cell, the next one starts a new row at the left edge.
				if ((i + 1) % 7 == 0)
				{
					dayX = 0;
					dayY += dayHeight;
				}
				else
				{
					dayX += dayWidth;
				}
			}
		}

		private void DrawDay(MBRectangleF rect, MBCanvas canvas, MBBillShardCalendarDay day)
		{
			DrawDayBackground(rect, canvas, day);
			DrawDayText(rect, canvas, day);
			DrawDayShards(rect, canvas, day);
			DrawDayPaydays(rect, canvas, day);
		}

		private void DrawDayBackground(MBRectangleF rect, MBCanvas canvas, MBBillShardCalendarDay day)
		{
			// Pressed wins over selected, which wins over weekend; the first two also get a bottom
			// bar BorderHeight tall.
			if (day.IsPressed)
			{
				canvas.SetFillColor(Colors.ShardCalendarBackgroundPressed);
				canvas.FillRect(rect);
				canvas.SetFillColor(Colors.ShardCalendarBorderPressed);
				canvas.FillRect(new MBRectangleF(rect.X, rect.Bottom - BorderHeight, rect.Width, BorderHeight));
			}
			else if (day.IsSelected)
			{
				canvas.SetFillColor(Colors.ShardCalendarBackgroundSelected);
				canvas.FillRect(rect);
				canvas.SetFillColor(Colors.ShardCalendarBorderSelected);
				canvas.FillRect(new MBRectangleF(rect.X, rect.Bottom - BorderHeight, rect.Width, BorderHeight));
			}
			else if (day.IsWeekend)
			{
				canvas.SetFillColor(Colors.ShardCalendarBackgroundWeekend);
				canvas.FillRect(rect);
			}
		}

		private void DrawDayText(MBRectangleF rect, MBCanvas canvas, MBBillShardCalendarDay day)
		{
			var dayTextSize = day.DaySize;
			var textColor = Colors.ShardCalendarText;
			if (day.IsPressed)
			{
				textColor = Colors.ShardCalendarTextPressed;
			}
			else if (day.IsSelected || day.Date.IsToday())
			{
				textColor = Colors.ShardCalendarTextSelected;
			}
			else if (day.IsOutOfRange)
			{
				textColor = Colors.ShardCalendarTextOutOfRange;
			}
			// Today uses the bold font, matching the font DaySize was measured with in
			// PopulateDays.
			DrawText(canvas, day.Day, day.Date.IsToday() ? Fonts.FontSmallBold : Fonts.FontSmall, textColor, new MBRectangleF(rect.X, rect.Y + rect.Height.Center(dayTextSize.Height), rect.Width, dayTextSize.Height), MBTextAlignment.Center, MBTextFlow.None);
		}

		private void DrawDayShards(MBRectangleF rect, MBCanvas canvas, MBBillShardCalendarDay day)
		{
			List<MBColor> shardColors = null;
			if (shards.TryGetValue(day.Date, out shardColors))
			{
				// The row width for n squares is n * ItemSize plus n - 1 gaps. Three squares give
				// 3*3 + 2*1 = 11 unscaled units, centered in the cell and shifted half a unit
				// left.
				var shardsWidth = (shardColors.Count * ItemSize) + ((shardColors.Count - 1) * ItemSpacing);
				var shardsX = rect.X + rect.Width.Center(shardsWidth) - MBMetrics.Scale(0.5f);
				var shardsY = rect.Bottom - BorderHeight - ItemSize * 1.5f;
				// When the row would fill the cell, its width is halved and it starts one line
				// higher, so the loop wraps the squares onto more lines. Ten squares give 39,
				// halved to 19.5, so five squares fit on each line.
				if (shardsWidth >= rect.Width)
				{
					shardsWidth /= 2;
					shardsX = rect.X + rect.Width.Center(shardsWidth);
					shardsY -= ItemSize + ItemSpacing;
				}
				var itemRect = new MBRectangleF(shardsX, shardsY, ItemSize, ItemSize);
				for (int i = 0, c = shardColors.Count; i < c; i++)
				{
					var shardColor = shardColors[i];
					// Days outside the selected month show gray squares.
					if (day.IsOutOfRange)
					{
						shardColor = shardColor.GrayScale();
					}
					canvas.SetFillColor(shardColor);
					canvas.FillRect(itemRect);
					itemRect.X += ItemSize;
					itemRect.X += ItemSpacing;
					// Each square advances by ItemSize plus ItemSpacing; passing the row width
					// wraps to the next line.
					if (itemRect.X > shardsX + shardsWidth)
					{
						itemRect.X = shardsX;
						itemRect.Y = itemRect.Y + ItemSize + ItemSpacing;
					}
				}
			}
		}

		private void DrawDayPaydays(MBRectangleF rect, MBCanvas canvas, MBBillShardCalendarDay day)
		{
			// Only the presence of the key counts; the stored bool is not read.
			if (paydays.ContainsKey(day.Date))
			{
				var textSize = MeasureText("$", Fonts.FontExtraExtraExtraSmall);
				var dayTextSize = day.DaySize;
				// The glyph sits 8 scaled units in from the cell's right edge, vertically centered
				// on the line of the day number.
				var textX = rect.Right - textSize.Width - MBMetrics.Scale(8);
				var textY = rect.Y + rect.Height.Center(dayTextSize.Height) + dayTextSize.Height.Center(textSize.Height) - MBMetrics.Scale(0.5f);
				var textColor = day.IsOutOfRange ? Colors.ShardCalendarPayDayOutOfRange : Colors.ShardCalendarPayDay;
				DrawText(canvas, "$", Fonts.FontExtraExtraExtraSmall, textColor, new MBRectangleF(textX, textY, textSize.Width, textSize.Height));
			}
		}

		private void DrawLines(MBRectangleF rect, MBCanvas canvas)
		{
			canvas.SetFillColor(Colors.ShardCalendarLine);
			// The top and bottom borders stay fixed; the separators drawn below move with
			// panningY.
			canvas.FillRect(new MBRectangleF(0, 0, rect.Width, LineHeight));
			canvas.FillRect(new MBRectangleF(0, rect.Height - LineHeight, rect.Width, LineHeight));
			var y = panningY + RowHeight;
			// One separator between each pair of weeks, so a six-week grid gets five.
			for (int i = 1, c = days.Count / 7; i < c; i++)
			{
				canvas.FillRect(new MBRectangleF(0, y, rect.Width, LineHeight));
				y += RowHeight;
			}
		}

		private void PopulateDays()
		{
		    if (isFrozen)
		    {
		        return;
		    }

			var startOfCalendar = GetStartOfCalendar();
			var endOfCalendar = GetEndOfCalendar();
			days.Clear();

			var date = startOfCalendar;
			// The end date is included, so the last Saturday gets a cell.
			while (date <= endOfCalendar)
			{
				// The text size is measured once here and reused on every draw.
				var dayTextSize = MeasureText(date.Day.ToString(), date.IsToday() ? Fonts.FontSmallBold : Fonts.FontSmall);
				// IsOutOfRange compares only the month number against selectedMonth.
				days.Add(new MBBillShardCalendarDay
				{
					Date = date,
					Day = date.Day.ToString(),
					DaySize = dayTextSize,
					IsOutOfRange = date.Month != selectedMonth.Month,
					IsSelected = date == selectedDate,
					IsWeekend = date.IsWeekendDay()
				});
				date = date.AddDays(1);
			}

			// This local minDate is separate from the minDate field. The initial scroll puts the
			// week holding the day one week before selectedDate at the top, but never above the
			// first week.
			var minDate = selectedDate.AddDays(-7);
			if (minDate < startOfCalendar)
            {
                minDate = startOfCalendar;
            }
            var difference = minDate - startOfCalendar;
            // For example, a selectedDate 20 days after the first Sunday gives a minDate 13 days
            // in; 13 / 7 floored is 1, so the target offset is -RowHeight.
            var differenceDays = (int)Math.Floor(difference.TotalDays / 7);
            // Clamped so the last week stays at the bottom: with seven weeks the lowest offset is
            // -RowHeight, so a selected date near the end cannot push the final row off screen.
            var minValue = -RowHeight * ((days.Count / 7f) - RowCount);
            panningY = Math.Max(minValue, -RowHeight * differenceDays);
            SetNeedsDisplay();
		}

		private DateTime GetStartOfCalendar()
		{
			var startOfCalendar = selectedMonth;
			// When selectedMonth falls on Sunday to Wednesday (DayOfWeek 0 to 3), a whole extra
			// week is added before rewinding to Sunday. A first day on Tuesday therefore starts
			// the grid 9 days early, and one on Thursday starts it 4 days early.
			if ((int)startOfCalendar.DayOfWeek < 4)
            {
                startOfCalendar = startOfCalendar.AddDays(-7);
            }
            return startOfCalendar.AddDays(-(int)startOfCalendar.DayOfWeek);
		}

		private DateTime GetEndOfCalendar()
		{
			var endOfCalendar = selectedMonth.GetEndOfMonth();
			var month = DateTime.DaysInMonth(selectedMonth.Year, selectedMonth.Month);
			// Mirror of GetStartOfCalendar: an end on Thursday to Saturday adds a week before
			// advancing to Saturday. An end on Thursday gets 9 trailing days, and an end on Monday
			// gets 5.
			if ((int)endOfCalendar.DayOfWeek >= 4)
            {
                endOfCalendar = endOfCalendar.AddDays(7);
            }
            else if (month == 28 && endOfCalendar.DayOfWeek == DayOfWeek.Wednesday)
            {
                // If endOfCalendar is the month's last day, a 28-day month starting on Thursday
                // ends on Wednesday and would get 4 + 28 + 3 = 35 days, five rows, fewer than
                // RowCount; the extra week makes it 42.
                endOfCalendar = endOfCalendar.AddDays(7);
            }
			return endOfCalendar.AddDays(6 - (int)endOfCalendar.DayOfWeek);
		}

		private void OnSelectedDateChanged(DateTime date)
		{
			// This is the tap path; unlike the SelectedDate setter, it raises SelectedDateChanged.
			if (selectedDate != date)
			{
				selectedDate = date;
				days.ForEach(d => d.IsSelected = d.Date == date);
				SelectedDateChanged?.Invoke(this, EventArgs.Empty);
				SetNeedsDisplay();
			}
		}

		private void InitializeTheme()
		{
			this.SetBackground(Colors.AppBackground);
			SetDrawingEnabled(true);
			// Defaults are a month on either side of today. days must exist before PopulateDays
			// runs, because PopulateDays clears it.
			maxDate = DateTime.Today.AddMonths(1);
			minDate = DateTime.Today.AddMonths(-1);
			selectedDate = DateTime.Today;
			selectedMonth = DateTime.Today.GetMonthOf();
			days = new List<MBBillShardCalendarDay>();
            PopulateDays();
			// The maps start empty so that drawing works before SetShards is called.
			paydays = new Dictionary<DateTime, bool>();
            shards = new Dictionary<DateTime, List<MBColor>>();
			detector = new MBGestureDetector(this);
		}

		/// <summary>
		/// Per-cell state; DaySize caches the measured day number so drawing does not measure it
		/// again.
		/// </summary>
		private class MBBillShardCalendarDay
		{
			public DateTime Date;
			public string Day;
			public MBTextSizeF DaySize;
			public bool IsPressed;
			public bool IsSelected;
			public bool IsWeekend;
			public bool IsOutOfRange;
		}
	}
}
