/*
 * Date picker view that draws the selected date as a centered title above three stacked pivots for
 * month, day and year. The selectedDate field is the shared state. Each pivot's selection handler
 * rebuilds the date from the other two parts, clamps the day to the month's length, raises
 * SelectedDateChanged and redraws; month and year changes also rebuild the day list. Setting
 * SelectedDate from outside rebuilds the day list and moves the month and year pivots instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dorladex.Models;

namespace Dorladex.Controls
{
	internal class MBDatePicker : MBView
	{
		#region Constants

		private static readonly float PickerHeight = MBMetrics.Scale(240.0f);
		private static readonly float BorderHeight = MBMetrics.Scale(0.5f);
		private static readonly float TitleOffset = MBMetrics.Scale(15.0f);
		private static readonly float PivotOffset = MBMetrics.Scale(60.0f);
		private static readonly float PivotSpacing = MBMetrics.Scale(5.0f);

		#endregion

		#region Events

		public event EventHandler SelectedDateChanged;

		#endregion

		#region Variables

		private DateTime selectedDate;
		private MBDatePickerPivot pivotMonth, pivotDate, pivotYear;

		#endregion

		#region Constructors

		public MBDatePicker()
		{
			this.InitializeTheme();
		}

		#endregion

		#region Properties

		public DateTime SelectedDate
		{
			get { return this.selectedDate; }
			set
			{
				// The field is updated before the pivots are touched, so any selection handler
				// these assignments reach reads the new date; the day pivot is not assigned
				// because the rebuilt day items already flag the selected day.
				if (this.selectedDate != value)
				{
					this.selectedDate = value;
					this.UpdateDatePivotItems();
					this.pivotMonth.SelectedItem = this.selectedDate.Month;
					this.pivotYear.SelectedItem = this.selectedDate.Year;
				}
			}
		}

		#endregion

		#region Methods

		protected override MBSizeF OnMeasure(MBSizeF size)
		{
			// return preferred view size
			return new MBSizeF(size.Width, PickerHeight);
		}

		protected override void OnLayout(bool changed)
		{
			// retrieve effective frame and size
			var frame = GetRelativeFrame();
			var contentSize = frame.Size;

			// layout pivots
			var size = this.pivotYear.Measure(contentSize);
			var core = new MBRectangleF(0, PivotOffset, size.Width, size.Height);
			this.pivotMonth.SetFrame(core, false);
			core.Y += size.Height;
			core.Y += PivotSpacing;
			this.pivotDate.SetFrame(core, false);
			core.Y += size.Height;
			core.Y += PivotSpacing;
			this.pivotYear.SetFrame(core, false);

			// call base method
			base.OnLayout(changed);
		}

		protected override void OnDraw(MBCanvas canvas)
		{
			// draw background
			var frame = GetRelativeFrame();
			canvas.SetFillColor(Colors.DatePickerBackground);
			canvas.FillRect(frame);

			// draw top and bottom borders
			canvas.SetFillColor(Colors.DatePickerBorder);
			canvas.FillRect(new MBRectangleF(0, 0, frame.Width, BorderHeight));
			canvas.FillRect(new MBRectangleF(0, frame.Height - BorderHeight, frame.Width, BorderHeight));

			// draw title
			var text = this.selectedDate.ToMonthDateOrdinalString();
			// The title is centered horizontally in a rect that starts TitleOffset below the top
			// of the view.
			var titleRect = new MBRectangleF(0, TitleOffset, frame.Width, frame.Height);
			DrawText(canvas, text, Fonts.FontMediumLargeNarrowBold, Colors.BlackText, titleRect, MBTextAlignment.Center, MBTextFlow.None);

			// draw default implementation (subviews)
			base.OnDraw(canvas);
		}

		private void UpdateYearPivotItems()
		{
			// Years 1900 through 2100 inclusive give 201 items.
			var items = new List<MBDatePickerPivot.MBDatePickerPivotItem>(400);
			var selectedYear = this.selectedDate.Year;
			var yearFrom = 1900;
			var yearTo = 2100;

			for (var i = yearFrom; i <= yearTo; ++i)
			{
				items.Add(new MBDatePickerPivot.MBDatePickerPivotItem(i, i.ToString(), i == selectedYear));
			}

			this.pivotYear.SetItems(items);
		}

		private void UpdateMonthPivotItems()
		{
			var items = new List<MBDatePickerPivot.MBDatePickerPivotItem>(12);
			var selectedMonth = this.selectedDate.Month;
			// Month labels come from the current culture's date format, while the item values stay
			// 1 to 12.
			var format = CultureInfo.CurrentCulture.DateTimeFormat;

			for (var i = 1; i <= 12; ++i)
			{
				items.Add(new MBDatePickerPivot.MBDatePickerPivotItem(i, format.GetMonthName(i), i == selectedMonth));
			}

			this.pivotMonth.SetItems(items);
		}

		private void UpdateDatePivotItems()
		{
			var items = new List<MBDatePickerPivot.MBDatePickerPivotItem>(31);
			var selectedDay = this.selectedDate.Day;
			// The day count follows the selected year and month, so February yields 28 or 29 items
			// and this list must be rebuilt whenever either changes.
			var dayCount = DateTime.DaysInMonth(this.selectedDate.Year, this.selectedDate.Month);

			for (var i = 1; i <= dayCount; ++i)
			{
				items.Add(new MBDatePickerPivot.MBDatePickerPivotItem(i, i.ToString(), i == selectedDay));
			}

			this.pivotDate.SetItems(items);
		}

		private void OnSelectedDateChanged()
		{
			var handler = this.SelectedDateChanged;
			if (handler != null) handler(this, EventArgs.Empty);

			// Redraw so the title shows the new date.
			this.SetNeedsDisplay();
		}

		private void OnPivotYearSelectedItemChanged(Object sender, EventArgs e)
		{
			var year = pivotYear.SelectedItem;
			var month = this.selectedDate.Month;
			var day = this.selectedDate.Day;

			// Clamps the day for leap-year changes: day 29 of February moving to a year without
			// that day becomes 28, which keeps the DateTime constructor from throwing.
			var maxDayCount = DateTime.DaysInMonth(year, month);
			if (maxDayCount < day) day = maxDayCount;

			this.selectedDate = new DateTime(year, month, day);
			this.OnSelectedDateChanged();
			// The day list is rebuilt after the date is stored because UpdateDatePivotItems reads
			// the new year and month.
			this.UpdateDatePivotItems();
		}

		private void OnPivotMonthSelectedItemChanged(Object sender, EventArgs e)
		{
			var year = this.selectedDate.Year;
			var month = pivotMonth.SelectedItem;
			var day = this.selectedDate.Day;

			// Same clamp for month changes, for example day 31 moving into a 30-day month becomes
			// 30.
			var maxDayCount = DateTime.DaysInMonth(year, month);
			if (maxDayCount < day) day = maxDayCount;

			this.selectedDate = new DateTime(year, month, day);
			this.OnSelectedDateChanged();
			this.UpdateDatePivotItems();
		}

		private void OnPivotDateSelectedItemChanged(Object sender, EventArgs e)
		{
			var year = this.selectedDate.Year;
			var month = this.selectedDate.Month;
			// No clamp is needed here because the day pivot only holds days that exist in the
			// current month.
			var day = pivotDate.SelectedItem;

			this.selectedDate = new DateTime(year, month, day);
			this.OnSelectedDateChanged();
		}

		private void InitializeTheme()
		{
			this.SetBackground(Colors.Transparent);
			this.SetDrawingEnabled(true);
			// The date must be set before the Update*Items calls, which read it to flag each
			// pivot's selected item.
			this.selectedDate = DateTime.Today;
			this.pivotYear = new MBDatePickerPivot();
			this.pivotYear.SelectedItemChanged += this.OnPivotYearSelectedItemChanged;
			this.UpdateYearPivotItems();
			this.pivotMonth = new MBDatePickerPivot();
			this.pivotMonth.SelectedItemChanged += this.OnPivotMonthSelectedItemChanged;
			this.UpdateMonthPivotItems();
			this.pivotDate = new MBDatePickerPivot();
			this.pivotDate.SelectedItemChanged += this.OnPivotDateSelectedItemChanged;
			this.UpdateDatePivotItems();

			this.AddSubviews(this.pivotMonth, this.pivotDate, this.pivotYear);
		}

		#endregion
	}
}
