/*
 * Shows days 1 to 31 as a grid of seven columns and five rows, lets the user pick one by tapping,
 * and raises SelectedDayChanged when a tap selects a new, enabled day. The parameterless
 * constructor measures every day label in both fonts once and creates the gesture detector.
 * OnTouchEvent forwards touches to that detector, which calls back the explicit listener methods.
 * Touch down records the press point and the pressed flag, OnDraw reads them to highlight the
 * pressed cell, and a tap turns the point into a day number. Setting SelectedDay or DisabledDays
 * from code only redraws and raises no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorladex.Controls
{
	class MBDayOfMonthPicker
		: MBView, IMBGestureDetectorListener
	{
		/// <summary>
		/// Height of one row; five rows make up the whole control, matching OnMeasure and the drawn
		/// grid.
		/// </summary>
		private static readonly float DayHeight = MBMetrics.Scale(50);

		private int? selectedDay;

		/// <summary>
		/// Text sizes of each day label, keyed by day 1 to 31, in the normal and bold fonts;
		/// MeasureDays fills them once so drawing never measures.
		/// </summary>
		private Dictionary<int, MBTextSizeF> days;
		private Dictionary<int, MBTextSizeF> daysSelected;

		private MBGestureDetector detector;
		private bool pressed;

		private int pressX;
		private int pressY;

		private int[] disabledDays;

		#region Constructors / Destructors

		public MBDayOfMonthPicker()
		{
			InitializeTheme();
		}

		/// <summary>
		/// This handle constructor skips InitializeTheme, so the size tables and the detector stay
		/// unset on this path.
		/// </summary>
		public MBDayOfMonthPicker(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			:
			base(ptr, ownership)
		{
		}

		#endregion

		#region Events

		public event EventHandler SelectedDayChanged;

		#endregion

		#region Fields / Constants

		#endregion

		#region Properties

		public int[] DisabledDays
		{
			get
			{
				return disabledDays;
			}
			set
			{
				if (value != disabledDays)
				{
					disabledDays = value;
	
					SetNeedsDisplay();
				}
			}
		}

		public int? SelectedDay
		{
			get
			{
				return selectedDay;
			}

			set
			{
				if (selectedDay != value)
				{
					selectedDay = value;

					SetNeedsDisplay();
				}
			}
		}

		#endregion

		#region Event handlers

		bool IMBGestureDetectorListener.OnTouchCancel(float x, float y)
		{
			return false;
		}

		bool IMBGestureDetectorListener.OnTouchUp(float x, float y)
		{
			if (pressed)
			{
				pressed = false;

				SetNeedsDisplay();
			}

			return true;
		}

		/// <summary>
		/// Keeps the press point in whole pixels; DrawDays highlights the cell containing it until
		/// touch up or a tap clears pressed.
		/// </summary>
		bool IMBGestureDetectorListener.OnTouchDown(float x, float y)
		{
			pressed = true;

			pressX = (int)x;
			pressY = (int)y;

			SetNeedsDisplay();

			return true;
		}

		/// <summary>
		/// Acts only while pressed is still set; the tap point is in the view's coordinates.
		/// </summary>
		bool IMBGestureDetectorListener.OnTouchTap(float x1, float y1)
		{
			if (pressed)
			{
				pressed = false;
				
				var frame = GetRelativeFrame();
				var height = DayHeight;
				var width = frame.Width / 7;

				// Ceiling gives a 1-based column and Floor a 0-based row, so day = row * 7 +
				// column. For example, a width of 350 gives cells 50 wide, and with rows 100 high
				// a tap at (120, 130) gives column 3, row 1 and day 10.
				var ix = (int)Math.Ceiling(x1 / width);
				var iy = (int)Math.Floor(y1 / height);
				var day = (iy * 7) + ix;

				// Points past day 31 on the last row fall outside 1 to 31 and are ignored, and
				// disabled days are ignored too.
				if (day >= 1 && day <= 31)
				{
					if (disabledDays == null || !disabledDays.Contains((d) => d == day))
					{
						SetSelectedDay(day);
					}
				}

				// The redraw is done here because SetSelectedDay does not invalidate.
				SetNeedsDisplay();
			}

			return true;
		}

		bool IMBGestureDetectorListener.OnTouchFling(float velocityX, float velocityY)
		{
			return false;
		}

		bool IMBGestureDetectorListener.OnTouchScroll(float x, float y, float distanceX, float distanceY)
		{
			return false;
		}

		#endregion

		#region Methods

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
			return detector != null && detector.OnTouchEvent(e);
		}

		/// <summary>
		/// Takes the whole offered width and a fixed height of five rows, whatever height is
		/// offered.
		/// </summary>
		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			return new MBSizeF(
				size.Width,
				DayHeight * 5);
		}

		/// <summary>
		/// Order matters: days paint their cell backgrounds over the white fill, and grid lines go
		/// last so highlighted cells do not cover them.
		/// </summary>
		protected override void OnDraw(MBCanvas canvas)
		{
			DrawBackground(canvas);
			DrawDays(canvas);
			DrawGrid(canvas);

			base.OnDraw(canvas);
		}

		private void DrawBackground(MBCanvas canvas)
		{
			var frame = GetRelativeFrame();

			frame.Height = DayHeight * 5;

			canvas.SetFillColor(Colors.White);
			canvas.FillRect(frame);
		}

		/// <summary>
		/// Six horizontal lines bound the five rows and six vertical lines separate the seven
		/// columns, each half a scaled unit thick.
		/// </summary>
		private void DrawGrid(MBCanvas canvas)
		{
			var frame = GetRelativeFrame();

			frame.Height = DayHeight * 5;

			canvas.SetFillColor(Colors.DayOfMonthPickerGrid);

			var line = frame;

			line.Height = MBMetrics.Scale(0.5f);
	
			for (int i = 0; i < 6; i++)
			{
				canvas.FillRect(line);

				line.Y += DayHeight;
			}
				
			var width = frame.Width / 7;

			line.X = width;
			line.Y = 0;
			line.Height = frame.Height;
			line.Width = MBMetrics.Scale(0.5f); 

			for (int i = 0; i < 6; i++)
			{
				canvas.FillRect(line);

				line.X += width;
			}
		}

		private void DrawDays(MBCanvas canvas)
		{
			var frame = GetRelativeFrame();

			var cell = new MBRectangleF(0, 0, frame.Width / 7, DayHeight);
			var text = new MBRectangleF(0, 0, frame.Width / 7, 0);

			var x = 0f;
			var y = 0f;

			// Walks days 1 to 31 left to right and wraps after every seventh day, so days 29 to 31
			// fill the first three cells of the fifth row.
			for (int i = 1; i <= 31; i++)
			{
				cell.X = x;
				cell.Y = y;

				var day = i.ToString();

				var color = Colors.BlackText;
				var font = Fonts.FontNormal;

				var textSize = days[i];

				// Priority is disabled, then pressed, then selected. A disabled day is only dimmed
				// to half opacity and never highlighted, and a pressed cell hides the selected
				// styling.
				if (disabledDays != null && disabledDays.Contains((d) => d == i))
				{
					color = color.Transparent(0.5f);
				}
				else if (pressed && cell.Contains(pressX, pressY))
				{
					canvas.SetFillColor(Colors.DayOfMonthPickerPressBackground);
					canvas.FillRect(cell);
				}
				else if (selectedDay.HasValue && selectedDay.Value == i)
				{
					canvas.SetFillColor(Colors.DayOfMonthPickerSelectedBackground);
					canvas.FillRect(cell);
					color = Colors.WhiteText;
					font = Fonts.FontNormalBold;
	
					// The bold font needs its own cached size for vertical placement.
					textSize = daysSelected[i];
				}

				text.Height = textSize.Height;
				text.X = x;
				text.Y = y + DayHeight.Center(textSize.Height) + MBMetrics.Scale (0.5f);

				DrawText(canvas, day, font, color, text, MBTextAlignment.Center, MBTextFlow.None);

				if (i % 7 == 0)
				{
					x = 0;
					y += DayHeight;
				}
				else
				{
					x += cell.Width;
				}
			}
		}

		private void MeasureDays()
		{
			days = new Dictionary<int, MBTextSizeF>();
			daysSelected = new Dictionary<int, MBTextSizeF>();
			
			for (int i = 1; i <= 31; i++)
			{
				days[i] = MeasureText(i.ToString(), Fonts.FontNormal);
				daysSelected[i] = MeasureText(i.ToString(), Fonts.FontNormalBold);
			}
		}

		/// <summary>
		/// Raises SelectedDayChanged only when the value changes, so tapping the day that is
		/// already selected fires nothing.
		/// </summary>
		private void SetSelectedDay(int day)
		{
			if (selectedDay != day)
			{
				selectedDay = day;

				var handler = SelectedDayChanged;

				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Initialization

		/// <summary>
		/// MeasureDays must run before the first draw, because DrawDays indexes the size tables for
		/// every day.
		/// </summary>
		private void InitializeTheme()
		{
			SetDrawingEnabled(true);

			MeasureDays();

			detector = new MBGestureDetector(this);
		}

		#endregion
	}
}
