namespace Dorladex.Models
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using Dorladex.Models.Resources;
	using Dorladex.Utilities;

	/// <summary>
	/// Provides useful extension methods to the <see cref="DateTime"/> class.
	/// </summary>
	public static class DateTimeExtensions
	{
		private static readonly Dictionary<DateTime, bool> Holidays;

		/// <summary>
		/// Static constructor runs once before any member is used. It builds the holiday lookup and
		/// then assigns the Now and Soon sentinel dates that the readonly fields depend on.
		/// </summary>
		static DateTimeExtensions()
			{
			DateTime[] holidays =
					{
						// Holidays Before 2012 Are Not Counted

						// Holidays: 2012
						DateTimeUtility.CreateUtc(2012, 01, 02), 
						DateTimeUtility.CreateUtc(2012, 01, 16), 
						DateTimeUtility.CreateUtc(2012, 02, 20), 
						DateTimeUtility.CreateUtc(2012, 05, 28), 
						DateTimeUtility.CreateUtc(2012, 07, 04), 
						DateTimeUtility.CreateUtc(2012, 09, 03), 
						DateTimeUtility.CreateUtc(2012, 10, 08), 
						DateTimeUtility.CreateUtc(2012, 11, 12), 
						DateTimeUtility.CreateUtc(2012, 11, 22), 
						DateTimeUtility.CreateUtc(2012, 12, 25), 

						// Holidays: 2013
						DateTimeUtility.CreateUtc(2013, 01, 01), 
						DateTimeUtility.CreateUtc(2013, 01, 21), 
						DateTimeUtility.CreateUtc(2013, 02, 18), 
						DateTimeUtility.CreateUtc(2013, 05, 27), 
						DateTimeUtility.CreateUtc(2013, 07, 04), 
						DateTimeUtility.CreateUtc(2013, 09, 02), 
						DateTimeUtility.CreateUtc(2013, 10, 14), 
						DateTimeUtility.CreateUtc(2013, 11, 11), 
						DateTimeUtility.CreateUtc(2013, 11, 28), 
						DateTimeUtility.CreateUtc(2013, 12, 25), 

						// Holidays: 2014
						DateTimeUtility.CreateUtc(2014, 01, 01), 
						DateTimeUtility.CreateUtc(2014, 01, 20), 
						DateTimeUtility.CreateUtc(2014, 02, 17), 
						DateTimeUtility.CreateUtc(2014, 05, 26), 
						DateTimeUtility.CreateUtc(2014, 07, 04), 
						DateTimeUtility.CreateUtc(2014, 09, 01), 
						DateTimeUtility.CreateUtc(2014, 10, 13), 
						DateTimeUtility.CreateUtc(2014, 11, 11), 
						DateTimeUtility.CreateUtc(2014, 11, 27), 
						DateTimeUtility.CreateUtc(2014, 12, 25), 

						// Holidays: 2015
						DateTimeUtility.CreateUtc(2015, 01, 01), 
						DateTimeUtility.CreateUtc(2015, 01, 19), 
						DateTimeUtility.CreateUtc(2015, 02, 16), 
						DateTimeUtility.CreateUtc(2015, 05, 25), 
						DateTimeUtility.CreateUtc(2015, 07, 03), 
						DateTimeUtility.CreateUtc(2015, 09, 07), 
						DateTimeUtility.CreateUtc(2015, 10, 12), 
						DateTimeUtility.CreateUtc(2015, 11, 11), 
						DateTimeUtility.CreateUtc(2015, 11, 26), 
						DateTimeUtility.CreateUtc(2015, 12, 25), 

						// Holidays: 2016
						DateTimeUtility.CreateUtc(2016, 01, 01), 
						DateTimeUtility.CreateUtc(2016, 01, 18), 
						DateTimeUtility.CreateUtc(2016, 02, 15), 
						DateTimeUtility.CreateUtc(2016, 05, 30), 
						DateTimeUtility.CreateUtc(2016, 07, 04), 
						DateTimeUtility.CreateUtc(2016, 09, 05), 
						DateTimeUtility.CreateUtc(2016, 10, 10), 
						DateTimeUtility.CreateUtc(2016, 11, 11), 
						DateTimeUtility.CreateUtc(2016, 11, 24), 
						DateTimeUtility.CreateUtc(2016, 12, 26), 

						// Holidays: 2017
						DateTimeUtility.CreateUtc(2017, 01, 02), 
						DateTimeUtility.CreateUtc(2017, 01, 16), 
						DateTimeUtility.CreateUtc(2017, 02, 20), 
						DateTimeUtility.CreateUtc(2017, 05, 29), 
						DateTimeUtility.CreateUtc(2017, 07, 04), 
						DateTimeUtility.CreateUtc(2017, 09, 04), 
						DateTimeUtility.CreateUtc(2017, 10, 09), 
						DateTimeUtility.CreateUtc(2017, 11, 23), 
						DateTimeUtility.CreateUtc(2017, 12, 25),

						// Holidays: 2018
						DateTimeUtility.CreateUtc(2018, 01, 01), 
						DateTimeUtility.CreateUtc(2018, 01, 15), 
						DateTimeUtility.CreateUtc(2018, 02, 19), 
						DateTimeUtility.CreateUtc(2018, 05, 28), 
						DateTimeUtility.CreateUtc(2018, 07, 04), 
						DateTimeUtility.CreateUtc(2018, 09, 03), 
						DateTimeUtility.CreateUtc(2018, 10, 08), 
						DateTimeUtility.CreateUtc(2018, 11, 12), 
						DateTimeUtility.CreateUtc(2018, 11, 22), 
						DateTimeUtility.CreateUtc(2018, 12, 25),

						// Holidays: 2019
						DateTimeUtility.CreateUtc(2019, 01, 01), 
						DateTimeUtility.CreateUtc(2019, 01, 21), 
						DateTimeUtility.CreateUtc(2019, 02, 18), 
						DateTimeUtility.CreateUtc(2019, 05, 27), 
						DateTimeUtility.CreateUtc(2019, 07, 04), 
						DateTimeUtility.CreateUtc(2019, 09, 02), 
						DateTimeUtility.CreateUtc(2019, 10, 14), 
						DateTimeUtility.CreateUtc(2019, 11, 11), 
						DateTimeUtility.CreateUtc(2019, 11, 28), 
						DateTimeUtility.CreateUtc(2019, 12, 25),

						// Holidays: 2020
						DateTimeUtility.CreateUtc(2020, 01, 01), 
						DateTimeUtility.CreateUtc(2020, 01, 20), 
						DateTimeUtility.CreateUtc(2020, 02, 17), 
						DateTimeUtility.CreateUtc(2020, 05, 25), 
						DateTimeUtility.CreateUtc(2020, 09, 07), 
						DateTimeUtility.CreateUtc(2020, 10, 12), 
						DateTimeUtility.CreateUtc(2020, 11, 11), 
						DateTimeUtility.CreateUtc(2020, 11, 26), 
						DateTimeUtility.CreateUtc(2020, 12, 25),

						// Holidays: 2021
						DateTimeUtility.CreateUtc(2021, 01, 01), 
						DateTimeUtility.CreateUtc(2021, 01, 18), 
						DateTimeUtility.CreateUtc(2021, 02, 15), 
						DateTimeUtility.CreateUtc(2021, 05, 31), 
						DateTimeUtility.CreateUtc(2021, 07, 05), 
						DateTimeUtility.CreateUtc(2021, 09, 06), 
						DateTimeUtility.CreateUtc(2021, 10, 11), 
						DateTimeUtility.CreateUtc(2021, 11, 11), 
						DateTimeUtility.CreateUtc(2021, 11, 25)
					};
			// The lookup is keyed by midnight UTC dates, so callers must compare by the date part
			// only. A date outside the listed years is never a holiday here.
			Holidays = new Dictionary<DateTime, bool>();

			// Populate the Holidays Dictionary
			foreach (DateTime holiday in holidays)
				{
				// Add throws on a duplicate key, so listing the same date twice makes the type
				// initializer fail and every later use of this class throws
				// TypeInitializationException.
				Holidays.Add(holiday, true);
				}

			// Now and Soon are sentinel dates stored in place of a real due date. Every relative
			// check and formatter tests for them first so they are never shown as ordinary dates.
			Now = DateTimeUtility.CreateUtc(1776, 7, 4);
			Soon = DateTimeUtility.CreateUtc(1969, 7, 20);
			}
		#region Properties

		/// <summary>
		/// Azure does not support the min & max date from .NET
		/// </summary>
		public static readonly DateTime DotNetMinValue = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

		/// <summary>
		/// Azure does not support the min & max date from .NET
		/// </summary>
		public static readonly DateTime DotNetMaxValue = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);

		/// <summary>
		/// Azure does not support the min & max date from .NET
		/// </summary>
		public static readonly DateTime AzureMinValue = DateTime.FromFileTimeUtc(0);

		/// <summary>
		/// Azure does not support the min & max date from .NET
		/// </summary>
		public static readonly DateTime AzureMaxValue = DotNetMaxValue;

		/// <summary>
		/// Gets the 'Now' data/time which effectively is a largely unique data/time.
		/// </summary>
		/// <value>The UTC Now.</value>
		public static readonly DateTime Now;

		/// <summary>
		/// Gets the 'Soon' data/time which effectively is a largely unique data/time.
		/// </summary>
		/// <value>The UTC Soon.</value>
		public static readonly DateTime Soon;
		#endregion
		#region Logic Methods
		/// <summary>
		/// Determines whether the specified date/time is today or past.
		/// </summary>
		/// <returns><c>true</c> if date/time is today or past; otherwise, <c>false</c>.</returns>
		public static bool IsTodayOrPast(this DateTime dateTime)
			{
			// Sentinels are neither past nor today, so this returns false for them. As a result
			// IsFuture returns true for them.
			if (dateTime.IsNowOrSoon()) 
				{
				return false;
				}

			// ToDisplayTime converts only values with a time part. A midnight value is treated as
			// a calendar date and compared as is, without a time-zone shift.
			dateTime = dateTime.ToDisplayTime();
			return dateTime.Date <= DateTime.Today;
			}

		/// <summary>
		/// Determines whether this instance is past the specified date/time.
		/// </summary>
		/// <returns><c>true</c> if date/time is past; otherwise, <c>false</c>.</returns>
		public static bool IsPast(this DateTime dateTime)
			{
			if (dateTime.IsNowOrSoon())
				{
				return false;
				}

			dateTime = dateTime.ToDisplayTime();
			return dateTime.Date < DateTime.Today;
			}

		/// <summary>
		/// Determines whether the specified date/time is today or future.
		/// </summary>
		/// <returns><c>true</c> if date/time is today or future; otherwise, <c>false</c>.</returns>
		public static bool IsTodayOrFuture(this DateTime dateTime)
			{
			// Because IsPast is false for sentinels, this returns true for Now and Soon.
			return !dateTime.IsPast();
			}

		/// <summary>
		/// Determines whether this instance is future the specified date/time.
		/// </summary>
		/// <returns><c>true</c> if date/time is future; otherwise, <c>false</c>.</returns>
		public static bool IsFuture(this DateTime dateTime)
			{
			// Because IsTodayOrPast is false for sentinels, this returns true for Now and Soon.
			return !dateTime.IsTodayOrPast();
			}

		/// <summary>
		/// Determines whether the specified date/time is today or tomorrow.
		/// </summary>
		/// <returns><c>true</c> if date/time is today or tomorrow; otherwise, <c>false</c>.</returns>
		public static bool IsTodayOrTomorrow(this DateTime dateTime)
			{
			return dateTime.IsToday() || dateTime.IsTomorrow();
			}

		/// <summary>
		/// Determines whether the specified date/time is today.
		/// </summary>
		/// <returns><c>true</c> if date/time is today; otherwise, <c>false</c>.</returns>
		public static bool IsToday(this DateTime dateTime)
			{
			if (dateTime.IsNowOrSoon())
				{
				return false;
				}

			dateTime = dateTime.ToDisplayTime();
			return dateTime.Date == DateTime.Today;
			}

		/// <summary>
		/// Determines whether the specified date/time is tomorrow.
		/// </summary>
		/// <returns><c>true</c> if date/time is tomorrow; otherwise, <c>false</c>.</returns>
		public static bool IsTomorrow(this DateTime dateTime)
			{
			if (dateTime.IsNowOrSoon())
				{
				return false;
				}

			dateTime = dateTime.ToDisplayTime();
			return dateTime.Date == DateTime.Today.AddDays(1);
			}

		/// <summary>
		/// Determines whether the specified date/time is yesterday.
		/// </summary>
		/// <returns><c>true</c> if date/time is yesterday; otherwise, <c>false</c>.</returns>
		public static bool IsYesterday(this DateTime dateTime)
			{
			if (dateTime.IsNowOrSoon())
				{
				return false;
				}

			// Like the sibling checks, this converts to local time only for values with a time
			// part.
			dateTime = dateTime.ToDisplayTime();
			return dateTime.Date == DateTime.Today.AddDays(-1);
			}

		/// <summary>
		/// Determines whether the specified date/time is the last day of the month.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is the last day of the month; otherwise, <c>false</c></returns>
		public static bool IsLastDayOfMonth(this DateTime dateTime)
			{
			int daysInMonth = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);

			return dateTime.Day == daysInMonth;
			}

		/// <summary>
		/// Determines whether the specified dateTime is a business day.
		/// </summary>
		/// <param name="dateTime">The dateTime.</param>
		/// <returns><c>true</c> if the dateTime is neither a weekend day nor a holiday; otherwise, <c>false</c>.</returns>
		public static bool IsBusinessDay(this DateTime dateTime)
			{
			if (dateTime.IsWeekendDay())
				{
				return false;
				}

			// The time of day is ignored: 2013-07-04 15:30 matches the 2013-07-04 entry because
			// only .Date is looked up.
			return !Holidays.ContainsKey(dateTime.Date);
			}

		/// <summary>
		/// Determines whether the specified dateTime is a weekend.
		/// </summary>
		/// <param name="dateTime">The dateTime.</param>
		/// <returns><c>true</c> if the dateTime is a weekend; otherwise, <c>false</c>.</returns>
		public static bool IsWeekendDay(this DateTime dateTime)
			{
			if (dateTime.DayOfWeek.Equals(DayOfWeek.Saturday) ||
				dateTime.DayOfWeek.Equals(DayOfWeek.Sunday))
				{
				return true;
				}

			return false;
			}

		/// <summary>
		/// The date/time is a weekend day or friday.
		/// </summary>
		/// <param name="dateTime">date to check</param>
		/// <returns>true if the date is a weekend day or friday</returns>
		public static bool IsFridayOrWeekendDay(this DateTime dateTime)
			{
			switch (dateTime.DayOfWeek)
				{
				case DayOfWeek.Friday:
				case DayOfWeek.Saturday:
				case DayOfWeek.Sunday:
					return true;
				}
			return false;
			}

		/// <summary>
		/// The date/time is neither a Friday nor a Saturday.
		/// </summary>
		/// <param name="dateTime">date to check</param>
		/// <returns>false if the date is a Friday or Saturday; otherwise true</returns>
		public static bool IsDailyErrorGenerationDay(this DateTime dateTime)
			{
			// Returns false only for Friday and Saturday; Sunday counts as a generation day.
			if (dateTime.DayOfWeek.Equals(DayOfWeek.Friday) ||
				dateTime.DayOfWeek.Equals(DayOfWeek.Saturday))
				{
				return false;
				}
			else
				{
				return true;
				}
			}

		/// <summary>
		/// Gets the date portion of the specified date/time object.
		/// </summary>
		public static DateTime GetDateOf(this DateTime dateTime)
			{
			return DateTimeUtility.CreateUtc(dateTime.Year, dateTime.Month, dateTime.Day);
			}

		/// <summary>
		/// Gets the month portion of the specified date/time object.
		/// </summary>
		public static DateTime GetMonthOf(this DateTime dateTime)
			{
			return DateTimeUtility.CreateUtc(dateTime.Year, dateTime.Month, 1);
			}

		/// <summary>
		/// Gets an array of business days beginning at the specified start day and working
		/// back the specified number of days.
		/// </summary>
		public static DateTime[] GetLastBusinessDays(this DateTime dateTime, int days, DateTime startDate)
			{
			List<DateTime> businessDays = new List<DateTime>();
			// Walks backward one calendar day at a time and stops at whichever limit comes first:
			// the wanted count or startDate. It may therefore return fewer than days entries.
			// Results are newest first and keep the input's time of day.
			while ((businessDays.Count < days) && (dateTime >= startDate.Date))
				{
				if (dateTime.IsBusinessDay())
					{
					businessDays.Add(dateTime);
					}
				dateTime = dateTime.AddDays(-1);
				}
			return businessDays.ToArray();
			}

		/// <summary>
		/// Gets an array of business days beginning at the specified start day and working
		/// forward the specified number of days.
		/// </summary>
		public static DateTime[] GetAllBusinessDaysAfter(this DateTime dateTime, int days)
			{
			List<DateTime> businessDays = new List<DateTime>();
			// No lower bound stops this loop, so it runs until days business days are found. A
			// days of zero or less returns an empty array. The start date itself is included when
			// it is a business day.
			while (businessDays.Count < days)
				{
				if (dateTime.IsBusinessDay())
					{
					businessDays.Add(dateTime);
					}
				dateTime = dateTime.AddDays(1);
				}
			return businessDays.ToArray();
			}

		/// <summary>
		/// Gets the date that is the specified number of business days before the
		/// specified date.
		/// </summary>
		public static DateTime GetBusinessDaysBefore(this DateTime dateTime, int days)
			{
			// The start date is never counted. Stepping begins on the previous day, so
			// GetBusinessDaysBefore(Monday, 1) skips the weekend and returns the prior Friday,
			// unless that Friday is a holiday.
			if (days <= 0)
				{
				throw new ArgumentOutOfRangeException("days");
				}
			while (days > 0)
				{
				dateTime = dateTime.AddDays(-1);
				if (dateTime.IsBusinessDay())
					{
					--days;
					}
				}
			return dateTime;
			}

		/// <summary>
		/// Gets the date that is the specified number of business days after the
		/// specified date.
		/// </summary>
		public static DateTime GetBusinessDaysAfter(this DateTime dateTime, int days)
			{
			// Stepping begins on the next day. For example, Friday plus 1 gives Monday, or Tuesday
			// when that Monday is a listed holiday.
			if (days <= 0)
				{
				throw new ArgumentOutOfRangeException("days");
				}
			while (days > 0)
				{
				dateTime = dateTime.AddDays(1);
				if (dateTime.IsBusinessDay())
					{
					--days;
					}
				}
			return dateTime;
			}

		/// <summary>
		/// Determines whether the specified future date is after the given number of business days after a past date.
		/// </summary>
		/// <param name="dateTime">Past date.</param>
		/// <param name="dateTimeFuture">Future date.</param>
		/// <param name="days">Number of business days.</param>
		/// <returns></returns>
		public static bool IsBusinessDaysAfter(this DateTime dateTime, DateTime dateTimeFuture, int days)
			{
			if (days < 0)
				{
				throw new ArgumentOutOfRangeException("days");
				}
			// With days of 0, only the same calendar date returns true.
			if (dateTime.Date == dateTimeFuture.Date)
				{
				return true;
				}
			// Non-business days walked over are checked against the target before the count drops.
			// A weekend day just past the last business day in the window still returns false
			// because the loop ends as soon as days reaches zero.
			while (days > 0)
				{
				dateTime = dateTime.AddDays(1);
				if (dateTime.Date == dateTimeFuture.Date)
					{
					return true;
					}
				if (dateTime.IsBusinessDay())
					{
					--days;
					}
				}
			return false;
			}

		/// <summary>
		/// Determines whether the specified dateTime is a holiday.
		/// </summary>
		/// <param name="dateTime">The dateTime.</param>
		/// <returns><c>true</c> if the dateTime is a holiday; otherwise, <c>false</c>.</returns>
		public static bool IsHoliday(this DateTime dateTime)
			{
			return Holidays.ContainsKey(dateTime.Date);
			}

		/// <summary>
		/// Is this 'Now' data/time.
		/// </summary>
		public static bool IsNow(this DateTime dateTime)
			{
			return Now.Equals(dateTime);
			}

		/// <summary>
		/// Is this 'Soon' data/time.
		/// </summary>
		public static bool IsSoon(this DateTime dateTime)
			{
			return Soon.Equals(dateTime);
			}

		/// <summary>
		/// Is this 'Now' ot 'Soon' data/time.
		/// </summary>
		public static bool IsNowOrSoon(this DateTime dateTime)
			{
			return dateTime.IsNow() || dateTime.IsSoon();
			}

		/// <summary>
		/// Returns true if the date/time is less than now by the specified timespan.
		/// </summary>
		public static bool IsWithin(this DateTime dateTime, TimeSpan ts)
			{
			// Compares against UtcNow, so dateTime must be UTC. A future dateTime gives a negative
			// span and always returns true.
			return (DateTime.UtcNow - dateTime) < ts;
			}
		#endregion
		#region Format Conversion Methods

		/// <summary>
		/// Converts the specified date/time to a short date string.
		/// </summary>
		/// <param name="dateTime">The date/time to convert.</param>
		/// <returns>A short date string.</returns>
		public static string ToShortDateString(this DateTime dateTime)
			{
			if (!dateTime.IsEmpty())
				{
				// Empty dates, meaning either the .NET min or the file-time zero min, are shown as
				// an empty string rather than formatted.
				return dateTime.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
				}
			return string.Empty;
			}

		/// <summary>
		/// Converts the specified date/time to a short due date string.
		/// <para>{short date} if not now or soon, else "Now" or "Soon" respectively</para> 
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToShortDueDateString(this DateTime dateTime)
			{
			if (!dateTime.IsEmpty())
				{
				if (dateTime.IsNow())
					{
					return "Now";
					}
				if (dateTime.IsSoon())
					{
					return "Soon";
					}
				return dateTime.ToShortDateString();
				}
			return string.Empty;
			}

		/// <summary>
		/// Values at exact midnight are treated as date-only and left unconverted. Values with any
		/// time part are converted to local time. A UTC timestamp that falls at exactly midnight is
		/// therefore not shifted.
		/// </summary>
		public static DateTime ToDisplayTime(this DateTime dateTime)
			{
			if (dateTime.Date != dateTime)
				{
				dateTime = dateTime.ToLocalTime();
				}
			return dateTime;
			}

		/// <summary>
		/// Converts the specified date/time to a short month/year string. (i.e. 12/12)
		/// </summary>
		/// <param name="dateTime">The date/time to convert.</param>
		/// <returns>A string representation of the short format.</returns>
		public static string ToShortMonthYearString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("MM/yy");
			}

        /// <summary>
        /// Determines whether the date/time is empty (.NET or Azure min value).
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>True if DateTime is empty</returns>
        public static bool IsEmpty(this DateTime dateTime)
            {
            // Equals on DateTime compares ticks only, so a min value of any Kind counts as empty.
            return DotNetMinValue.Equals(dateTime) || AzureMinValue.Equals(dateTime);                              
            }

        /// <summary>
        /// Determines whether the date/time is empty (no value, .NET or Azure min value).
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>True if DateTime has no value or is empty</returns>
        public static bool IsEmpty(this DateTime? dateTime) 
            {
			return !dateTime.HasValue || dateTime.Value.IsEmpty();
			}

        /// <summary>
		/// Converts the specified date/time to a short day string.  
		/// </summary>
		/// <param name="dateTime">The date/time to convert.</param>
		/// <returns>A string representation of the short format.</returns>
		public static string ToShortDayString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("ddd");
			}
		#endregion
		#region Relative Formater Methods

		/// <summary>
		/// Converts the specified date/time into a relative time from now.
		/// </summary>
		/// <param name="dateTime">The date time.</param>
		/// <returns>The relative date/time.</returns>
		public static string ToDaysString(this DateTime dateTime)
			{
			return dateTime.ToDaysString(DateTime.Today);
			}

		/// <summary>
		/// Converts the specified start and end date/time into a relative time string.
		/// </summary>
		/// <param name="start">The start date/time.</param>
		/// <param name="dateTime">The end date/time.</param>
		/// <returns>The relative date/time.</returns>
		public static string ToDaysString(this DateTime dateTime, DateTime start)
			{
			return dateTime.ToDaysStringFormat(start, Strings.DayFormat);
			}

		/// <summary>
		/// Converts the specified date/time into a relative time from now.
		/// </summary>
		/// <param name="dateTime">The date time.</param>
		/// <param name="dayFormat">The day format to use if 
		/// the date/time is relative.</param>
		/// <returns>The relative date/time.</returns>
		public static string ToDaysStringFormat(this DateTime dateTime, string dayFormat)
			{
			return dateTime.ToDaysStringFormat(DateTime.Today, dayFormat);
			}

		/// <summary>
		/// Converts the specified start and end date/time objects into relative time.
		/// </summary>
		/// <param name="start">The start date/time.</param>
		/// <param name="dateTime">The end date/time.</param>
		/// <param name="dayFormat">The day format to use if 
		/// the date/time is relative.</param>
		/// <returns>The relative date/time.</returns>
		public static string ToDaysStringFormat(this DateTime dateTime, DateTime start, string dayFormat)
			{
			// Sentinel checks run on the date part after display conversion. Sentinels are
			// midnight values, so the conversion leaves them unchanged.
			dateTime = dateTime.ToDisplayTime();
			DateTime end = dateTime.Date;
			start = start.Date;

			if (end.IsNow())
				{
				return Strings.Now;
				}
			if (end.IsSoon())
				{
				return Strings.Soon;
				}
			if (start.Equals(end))
				{
				return Strings.Today;
				}
			if ((start.AddDays(1)).Equals(end))
				{
				return Strings.Tomorrow;
				}
			if ((start.AddDays(-1)).Equals(end))
				{
				return Strings.Yesterday;
				}
			// Both sides are midnight, so the span is whole days. Truncation only matters for
			// daylight-saving shifts.
			int days = RoundTowardZero((end - start).TotalDays);

			// Two or three days either way use the day-name format. Four to forty-four days give a
			// day count. For example, end minus start of 10 days gives the DaysUntilFormat text
			// with 10, and minus 10 days gives DaysAgoFormat with 10.
			if (Math.Abs(days) < 4)
				{
				return string.Format(dayFormat, dateTime);
				}
			if (Math.Abs(days) < 45)
				{
				if (days >= 0)
					{
					return string.Format(Strings.DaysUntilFormat, days);
					}
				days *= -1;
				return string.Format(Strings.DaysAgoFormat, days);
				}

			// Beyond 44 days the text switches to months measured from today's month, not from
			// start.
			return dateTime.ToMonthsString();
			}

		/// <summary>
		/// Converts the specified date/time into a relative month.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>The relative month.</returns>
		public static string ToMonthsString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime start = DateTime.Today.GetMonthOf();
			DateTime end = dateTime.GetMonthOf();

			// Checking each case here so that we can send more
			// specific feedback in editors and messages.
			if (start.Equals(end))
				{
				return Strings.ThisMonth;
				}
			DateTime value = start.AddMonths(1);
			if (value.Equals(end))
				{
				return Strings.NextMonth;
				}
			value = start.AddMonths(-1);
			if(value.Equals(end))
				{
				return Strings.LastMonth;
				}
			// Counts calendar months apart, not elapsed time. For example, Today in March 2019 and
			// end in January 2020 gives (1 - 3) + 12 * 1 = 10.
			int months = (end.Month - start.Month) + (12 * (end.Year - start.Year));
			if (months >= 0)
				{
				return string.Format(Strings.MonthsUntilFormat, months);
				}
			months *= -1;
			return string.Format(Strings.MonthsAgoFormat, months);
			}
		#endregion
		#region Format GetDate Methods

		/// <summary>
		/// Gets the last day of current or next month.
		/// </summary>
		/// <param name="dateTime"></param>
		/// <param name="thisOrNext"></param>
		/// <returns></returns>
		public static DateTime GetLastOfMonth(this DateTime dateTime, string thisOrNext)
			{
			// Only the exact strings "Next Month" and "This Month" are accepted, with case and
			// spacing as written. Anything else throws. The result keeps the input's calendar date
			// only, with an unspecified Kind.
			if (thisOrNext == "Next Month")
				{
				DateTime firstOfNextMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
				// Moving from the first of this month by two months and back one day gives the
				// last day of next month. For example, 2019-01-15 goes to 2019-03-01 and then to
				// 2019-02-28.
				firstOfNextMonth = firstOfNextMonth.AddMonths(2);

				return  firstOfNextMonth.AddDays(-1);
				}
			else if (thisOrNext == "This Month")
				{
				DateTime firstOfNextMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
				firstOfNextMonth = firstOfNextMonth.AddMonths(1);

				return firstOfNextMonth.AddDays(-1);
				}
			else
				{
				throw new Exception("Unknown parameter: " + thisOrNext);
				}
			}

		/// <summary>
		/// Gets the first day of current or next month.
		/// </summary>
		/// <param name="dateTime"></param>
		/// <param name="thisOrNext"></param>
		/// <returns></returns>
		public static DateTime GetFirstOfMonth(this DateTime dateTime, string thisOrNext)
			{
			if (thisOrNext == "Next Month")
				{
				return new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1);
				}
			else if (thisOrNext == "This Month")
				{
				return new DateTime(dateTime.Year, dateTime.Month, 1);
				}
			else
				{
				throw new Exception("Unknown parameter: " + thisOrNext);
				}
			}
		#endregion
		#region Format Specific Methods

		/// <summary>
		/// Converts the specified date/time to a time string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToTimeString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("t");
			}

		/// <summary>
		/// Converts the specified date/time into a relative time until now.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToMinutesHoursDateFutureString(this DateTime dateTime)
			{
			return dateTime.ToMinutesHoursDateString(DateTimeDirection.Future);
			}

		/// <summary>
		/// Converts the specified date/time into a relative time past now.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToMinutesHoursDatePastString(this DateTime dateTime)
			{
			return dateTime.ToMinutesHoursDateString(DateTimeDirection.Past);
			}

		/// <summary>
		/// Converts the specified date/time into a relative time past now.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToMinutesHoursLongDatePastString(this DateTime dateTime)
			{
			return dateTime.ToMinutesHoursLongDateString(DateTimeDirection.Past);
			}

		/// <summary>
		/// Converts the specified date/time into a relative time past now.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToMinutesHoursDaysPastString(this DateTime dateTime)
			{
			return dateTime.ToMinutesHoursDaysString(DateTimeDirection.Past);
			}

        /// <summary>
		/// Converts the date/time to DateTime.Min if the date/time is a empty value
		/// else leaves as is
		/// </summary>
		/// <param name="value">The date/time.</param>
		/// <returns></returns>
		public static DateTime ToDateTime(this DateTime value)
			{
			return value.IsEmpty() ? DateTime.MinValue : value;
			}
		#endregion

		#region Getters of Specific Strings

		private static string ToMinutesHoursDaysString(this DateTime dateTime, DateTimeDirection expected)
			{
			dateTime = dateTime.ToDisplayTime();
			var today = DateTime.Today;
			var date = dateTime.Date;

			// (If this fails again, it may just be that a server reception time was passed instead of a client originated time so there was a timezone mismatch)
			if (today.Equals(date) || dateTime.IsNearHours())
				{
				return dateTime.ToMinutesHoursString(expected);
				}
			if ((today.AddDays(-1)).Equals(date))
				{
				return dateTime.ToYesterdayString();
				}

			return dateTime.ToDaysString();
			}

		private static string ToMinutesHoursDateString(this DateTime dateTime, DateTimeDirection expected)
			{
			dateTime = dateTime.ToDisplayTime();
			var today = DateTime.Today;
			var date = dateTime.Date;
			// (If this fails again, it may just be that a server reception time was passed instead of a client originated time so there was a timezone mismatch)
			if (today.Equals(date) || dateTime.IsNearHours())
				{
				return dateTime.ToMinutesHoursString(expected);
				}
			if ((today.AddDays(-1)).Equals(date))
				{
				return dateTime.ToYesterdayString();
				}

			return dateTime.ToDateString();
			}

		private static string ToMinutesHoursLongDateString(this DateTime dateTime, DateTimeDirection expected)
			{
			dateTime = dateTime.ToDisplayTime();
			var today = DateTime.Today;
			var date = dateTime.Date;

			// (If this fails again, it may just be that a server reception time was passed instead of a client originated time so there was a timezone mismatch)
			if (today.Equals(date) || dateTime.IsNearHours())
				{
				return dateTime.ToMinutesHoursString(expected);
				}
			if ((today.AddDays(-1)).Equals(date))
				{
				return dateTime.ToYesterdayString();
				}

			return dateTime.ToFullDateString();
			}

		private static bool IsNearHours(this DateTime dateTime)
			{
			// Compares against local Now, so dateTime is expected to be already converted by
			// ToDisplayTime.
			TimeSpan ts = (DateTime.Now - dateTime);
			return (Math.Abs(ts.TotalHours) <= 6);
			}

		/// <summary>
		/// Converts the specified date/time into a yesterday string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		private static string ToYesterdayString(this DateTime dateTime)
			{
			// The hour is local after ToDisplayTime. 0 to 11 counts as morning, 12 to 17 as
			// afternoon and 18 to 23 as evening.
			if (dateTime.Hour < 12)
				{
				return Strings.YesterdayMorning;
				}
			if (dateTime.Hour < 18)
				{
				return Strings.YesterdayAfternoon;
				}
			return Strings.YesterdayEvening;
			}

		/// <summary>
		/// Converts the specified date/time into a minutes/hours string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		private static string ToMinutesHoursString(this DateTime dateTime, DateTimeDirection expected)
			{
			TimeSpan ts = (dateTime - DateTime.Now);

			int seconds = RoundTowardZero(ts.TotalSeconds);

			// A value on the wrong side of now for the expected direction is shown as a moment
			// rather than a negative count. Zero seconds counts as the wrong side for both
			// directions.
			if ((seconds >= 0) && (expected == DateTimeDirection.Past))
				{
				// trying to show past, but got a future
				return Strings.MomentAgo;
				}
			else if ((seconds <= 0) && (expected == DateTimeDirection.Future))
				{
				// trying to show future, but got a past
				return Strings.MomentUntil;
				}

			if (Math.Abs(ts.TotalSeconds) < 60)
				{
				// less than a minute
				if (RoundTowardZero(ts.TotalSeconds) > 0)
					{
					return Strings.MomentUntil;
					}
				return Strings.MomentAgo;
				}

			if (Math.Abs(ts.TotalMinutes) < 60)
				{
				// Truncation toward zero means 119 seconds shows as one minute and minus 61
				// seconds as one minute ago.
				int minutes = RoundTowardZero(ts.TotalMinutes);
				// less than an hour
				if (minutes == -1)
					{
					return Strings.OneMinuteAgo;
					}
				if (minutes == 1)
					{
					return Strings.OneMinuteUntil;
					}
				if (minutes >= 0)
					{
					return string.Format(Strings.MinutesUntilFormat, minutes);
					}
				minutes *= -1;
				return string.Format(Strings.MinutesAgoFormat, minutes);
				}

			// Beyond 59 minutes the value truncates to whole hours. For example, minus 150 minutes
			// gives -2, shown as HoursAgoFormat with 2.
			int hours = RoundTowardZero(ts.TotalHours);

			// more than an hour, return an hours string
			if (hours == -1)
				{
				return Strings.OneHourAgo;
				}
			if (hours == 1)
				{
				return Strings.OneHourUntil;
				}
			if (hours >= 0)
				{
				return string.Format(Strings.HoursUntilFormat, hours);
				}
			hours *= -1;
			return string.Format(Strings.HoursAgoFormat, hours);
			}

		/// <summary>
		/// Converts the specified date/time into a short relative date string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToDateString(this DateTime dateTime)
			{
			return dateTime.ToDateString(DateTime.Today);
			}

		/// <summary>
		/// Converts the specified start and end date/time into a short relative date string.
		/// </summary>
		/// <param name="start">The start date/time.</param>
		/// <param name="dateTime">The end date/time.</param>
		/// <returns></returns>
		public static string ToDateString(this DateTime dateTime, DateTime start)
			{
			return dateTime.ToDateStringFormat(
				start,
				Strings.DayFormat,
				Strings.DateFormat,
				Strings.DateYearFormat);
			}

		/// <summary>
		/// Converts the specified date/time into a full date and relative string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToFullDateString(this DateTime dateTime)
			{
			return dateTime.ToFullDateString(DateTime.Today);
			}

		/// <summary>
		/// Converts the specified start and end date/time into a full date and relative string.
		/// </summary>
		/// <param name="start">The start date/time.</param>
		/// <param name="dateTime">The end date/time.</param>
		/// <returns></returns>
		public static string ToFullDateString(this DateTime dateTime, DateTime start)
			{
			return dateTime.ToDateStringFormat(
				start,
				Strings.DayFormat,
				Strings.DateMonthFormat,
				Strings.DateMonthYearFormat);
			}

		/// <summary>
		/// Converts the specified date/time to a custom date/time string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <param name="dayFormat">The day format.</param>
		/// <param name="sameYearFormat">The same year format.</param>
		/// <param name="differentYearFormat">The different year format.</param>
		/// <returns></returns>
		public static string ToDateStringFormat(
			this        DateTime dateTime, 
			string dayFormat,
			string sameYearFormat,
			string differentYearFormat)
			{
			return dateTime.ToDateStringFormat(
						DateTime.Today, dayFormat, sameYearFormat, differentYearFormat);
			}

		/// <summary>
		/// Converts the specified start and end date/time to a custom date/time string.
		/// </summary>
		/// <param name="start">The start date/time.</param>
		/// <param name="dateTime">The end date/time.</param>
		/// <param name="dayFormat">The day format.</param>
		/// <param name="sameYearFormat">The same year format.</param>
		/// <param name="differentYearFormat">The different year format.</param>
		/// <returns></returns>
		public static string ToDateStringFormat(
			this          DateTime dateTime, 
			DateTime start,
			string dayFormat, 
			string sameYearFormat, 
			string differentYearFormat)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime end = dateTime.Date;
			start = start.Date;
			// Computed before the sentinel checks, but only used after them.
			int days = RoundTowardZero((end - start).TotalDays);

			if (end.IsNow())
				{
				return Strings.Now;
				}
			if (end.IsSoon())
				{
				return Strings.Soon;
				}
			if (start.Equals(end))
				{
				return Strings.Today;
				}
			if ((start.AddDays(1)).Equals(end))
				{
				return Strings.Tomorrow;
				}
			if ((start.AddDays(-1)).Equals(end))
				{
				return Strings.Yesterday;
				}
			if (Math.Abs(days) < 4)
				{
				return string.Format(dayFormat, dateTime);
				}
			// The year test uses start, not today, so with an explicit start the choice of format
			// follows that start's year.
			if (start.Year == end.Year)
				{
				return string.Format(sameYearFormat, dateTime);
				}
			return string.Format(differentYearFormat, dateTime);
			}
		#endregion

		#region Format Month Methods

		/// <summary>
		/// Converts the specified date/time into a short month string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>A short month string.</returns>
		public static string ToShortMonthString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			// The names are swapped: shortFormat holds the full month name and longFormat the
			// abbreviation. The abbreviation marker is added only when the two differ, so a month
			// such as May stays unmarked.
			string shortFormat = dateTime.ToString("MMMM");
			string longFormat = dateTime.ToString("MMM");
			if (!shortFormat.Equals(longFormat))
				{
				longFormat = string.Format(Strings.MonthAbbreviation, longFormat);
				}
			return longFormat;
			}

		/// <summary>
		/// Converts the specified date/time into a long month string.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>A long month string.</returns>
		public static string ToLongMonthString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("MMMM");
			}

		/// <summary>
		/// Converts the specified date/time to a long year string. (i.e. 2012)
		/// </summary>
		/// <param name="dateTime">The date/time to convert.</param>
		/// <returns>A string representation of the long format.</returns>
		public static string ToLongYearString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("yyyy");
			}

		/// <summary>
		/// Converts the specified date/time to a long month/year string. (i.e. December 2012)
		/// </summary>
		/// <param name="dateTime">The date/time to convert.</param>
		/// <returns>A string representation of the long format.</returns>
		public static string ToLongMonthYearString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("MMMM yyyy");
			}

		/// <summary>
		/// Gets the end of the month for the specified date/time.
		/// </summary>
		public static DateTime GetEndOfMonth(this DateTime dateTime)
			{
			DateTime date = dateTime.GetMonthOf();
			date = date.AddMonths(1);
			// One millisecond before the next month's first midnight gives the last instant of the
			// month, such as 2019-02-28 23:59:59.999.
			return date.AddMilliseconds(-1);
			}
		#endregion

		#region Format Week Methods

		/// <summary>
		/// Gets the number of weeks spanned by the month from the specified 
		/// date/time.
		/// </summary>
		/// <param name="dateTime">The date/time within the month.</param>
		/// <returns>The number of weeks in the month.</returns>
		public static int GetWeeksInMonth(this DateTime dateTime)
			{
			Calendar calendar = CultureInfo.CurrentCulture.Calendar;
			dateTime = dateTime.ToDisplayTime();
			int start = calendar.GetWeekOfYear(
				dateTime.GetMonthOf(),
				CalendarWeekRule.FirstDay,
				DayOfWeek.Sunday);

			DateTime end = dateTime.GetEndOfMonth();
			int endWeek = calendar.GetWeekOfYear(
				end,
				CalendarWeekRule.FirstDay,
				DayOfWeek.Sunday);
			// Adding 1 counts weeks rather than week boundaries crossed. A month lying
			// entirely in one Sunday-start week gives 1. The week of year restarts in January, so
			// a month whose end falls into the next year's numbering is not handled.
			return endWeek - start + 1;
			}

		/// <summary>
		/// Gets the week within its month of the specified date/time.
		/// </summary>
		/// <param name="dateTime">The date/time within the month.</param>
		/// <returns>The one-based week of the month.</returns>
		public static int GetWeekInMonth(this DateTime dateTime)
			{
			Calendar calendar = CultureInfo.CurrentCulture.Calendar;
			dateTime = dateTime.ToDisplayTime();
			DateTime start = dateTime.GetMonthOf();
			int startWeek = calendar.GetWeekOfYear(
				start,
				CalendarWeekRule.FirstDay,
				DayOfWeek.Sunday);
			int dateWeek = calendar.GetWeekOfYear(
				dateTime,
				CalendarWeekRule.FirstDay,
				DayOfWeek.Sunday);
			// Weeks start on Sunday here, so a date in the same Sunday week as the 1st gives 1.
			return dateWeek - startWeek + 1;
			}

		/// <summary>
		/// Determines whether the specified date/time is last week.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is last week; otherwise, <c>false</c>.</returns>
		public static bool IsLastWeek(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime date = dateTime.Date;
			DateTime start = DateTime.Today.GetStartOfWeek();
			// Weeks for IsThisWeek, IsLastWeek and IsNextWeek start on Monday, unlike
			// GetWeekInMonth's Sunday start.
			start = start.AddDays(-7);
			DateTime end = start.AddDays(6);
			return date >= start && date <= end;
			}

		/// <summary>
		/// Determines whether specified date/time is this week.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is this week; otherwise, <c>false</c>.</returns>
		public static bool IsThisWeek(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime date = dateTime.Date;
			DateTime start = DateTime.Today.GetStartOfWeek();
			DateTime end = start.AddDays(6);
			return date >= start && date <= end;
			}

		/// <summary>
		/// Determines whether specified date/time is next week.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is next week; otherwise, <c>false</c>.</returns>
		public static bool IsNextWeek(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime date = dateTime.Date;
			// Moving seven days ahead first and then back to Monday lands on next week's Monday,
			// even when today is Monday.
			DateTime start = DateTime.Today.AddDays(7).GetStartOfWeek();
			DateTime end = start.AddDays(6);
			return date >= start && date <= end;
			}
		#endregion

		#region Logic Month Methods

		/// <summary>
		/// Determines whether specified date/time is this month.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is this month; otherwise, <c>false</c>.</returns>
		public static bool IsThisMonth(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime start = DateTime.Today;
			return start.Month.Equals(dateTime.Month) && 
				   start.Year.Equals(dateTime.Year);
			}

		/// <summary>
		/// Determines whether specified date/time is next month.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns><c>true</c> if date/time is next month; otherwise, <c>false</c>.</returns>
		public static bool IsNextMonth(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime start = DateTime.Today.AddMonths(1);
			return start.Month.Equals(dateTime.Month) && 
				   start.Year.Equals(dateTime.Year);
			}
		#endregion
		#region Query Day Of Month Methods

		/// <summary>
		/// Gets the next day of week starting with the specified date/time.
		/// </summary>
		/// <param name="dateTime">The start date/time.</param>
		/// <param name="day">The day of week.</param>
		/// <returns>The date/time of the day of week.</returns>
		public static DateTime GetNextDayOfWeek(this DateTime dateTime, DayOfWeek day)
			{
			// If the start date already falls on the wanted weekday, it is returned unchanged.
			while (!dateTime.DayOfWeek.Equals(day))
				{
				dateTime = dateTime.AddDays(1);
				}
			return dateTime; 
			}

		/// <summary>
		/// Gets the last occurrence of the specified day of the month of 
		/// the specified date/time.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <param name="day">The day of week.</param>
		/// <returns>The date/time of the day of week.</returns>
		public static DateTime GetLastDayOfMonth(this DateTime dateTime, DayOfWeek day)
			{
			dateTime = new DateTime(
				dateTime.Year, 
				dateTime.Month,
				DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
			while (!dateTime.DayOfWeek.Equals(day))
				{
				dateTime = dateTime.AddDays(-1);
				}
			return dateTime; 
			}

		/// <summary>
		/// Gets the nth occurrence of the specified day of the month of 
		/// the specified date/time.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <param name="day">The day of week.</param>
		/// <param name="nth">The one-based occurrence.</param>
		/// <returns>The date/time of the day of week.</returns>
		public static DateTime GetNthDayOfMonth(this DateTime dateTime, DayOfWeek day, int nth)
			{
			dateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
			while (!dateTime.DayOfWeek.Equals(day))
				{
				dateTime = dateTime.AddDays(1);
				}
			// No bounds check: an nth past the month's last occurrence returns a date in the
			// following month, such as nth 5 in a month with only four.
			return dateTime.AddDays(7 * (nth - 1)); 
			}

		/// <summary>
		/// Gets the first business day of the month at the specified date/time.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>The date/time of the first business day of the month.</returns>
		public static DateTime GetFirstBusinessDayOfMonth(this DateTime dateTime)
			{
			dateTime = new DateTime(
				dateTime.Year, 
				dateTime.Month,
				1);
			// Terminates because every week has weekdays, though holidays are only known for the
			// listed years.
			while (!dateTime.IsBusinessDay())
				{
				dateTime = dateTime.AddDays(1);
				}
			return dateTime;
			}

		/// <summary>
		/// Gets the last business day of the month at the specified date/time.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>The date/time of the last business day of the month.</returns>
		public static DateTime GetLastBusinessDayOfMonth(this DateTime dateTime)
			{
			dateTime = new DateTime(
				dateTime.Year, 
				dateTime.Month,
				DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
			while (!dateTime.IsBusinessDay())
				{
				dateTime = dateTime.AddDays(-1);
				}
			return dateTime;
			}
		#endregion

		#region Query Methods

		/// <summary>
		/// Converts the specified date/time into a friendly time until now.
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>A friendly relative date/time string.</returns>
		public static string GetFriendlyTimeUntilNowString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			DateTime start = DateTime.Today.GetMonthOf();
			DateTime end = dateTime.GetMonthOf();
			// This is the reverse of ToMonthsString's subtraction: positive means the date lies in
			// an earlier month. A current or future month gives 0 or less and is shown as one
			// month.
			int months = (start.Month - end.Month) + (12 * (start.Year - end.Year));
			if (months <= 1)
				{
				return Strings.OneMonth;
				}
			if (months < 12)
				{
				return string.Format(Strings.MonthsFormat, months);
				}
			if (months < 24)
				{
				return Strings.OverOneYear;
				}
			// Integer division truncates: 30 months gives over 2 years.
			return string.Format(Strings.OverYearsFormat, (months / 12));
			}

		/// <summary>
		/// Gets the start of the week at the specified date/time.
		/// </summary>
		private static DateTime GetStartOfWeek(this DateTime dateTime)
			{
			// Steps back at most six days. A Monday is returned as is, keeping its time part.
			while (!dateTime.DayOfWeek.Equals(DayOfWeek.Monday))
				{
				dateTime = dateTime.AddDays(-1);
				}
			return dateTime; 
			}

		/// <summary>
		/// Gets an integer value of the specified double value by 
		/// rounding the value towards zero.
		/// </summary>
		/// <param name="d">The double.</param>
		/// <returns>An integer representation of the double.</returns>
		private static int RoundTowardZero(double d)
			{
			// Equivalent to truncation, so 2.9 gives 2 and -2.9 gives -2. Values outside int range
			// overflow on the cast.
			if (d > 0)
				{
				return (int) Math.Floor(d);
				}
			if (d < 0)
				{
				return (int) Math.Ceiling(d);
				}
			return 0;
			}
		
		#endregion

		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns></returns>
		public static string ToMonthDateString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			// The sentinel check runs after display conversion, which leaves sentinels unchanged
			// because they are at midnight.
			if (dateTime.IsNowOrSoon())
				{
				return dateTime.GetNowOrSoonString();
				}
			return dateTime.ToLongMonthString() + " " +  dateTime.Day;
			}

		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
			/// <returns>date format: month string + date ordinal</returns>
			public static string ToMonthDateOrdinalString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			if (dateTime.IsNowOrSoon())
				{
				return dateTime.GetNowOrSoonString();
				}

			var dateString = dateTime.ToLongMonthString() + " " + dateTime.Day.ToOrdinal();
			if (dateTime.Year != DateTime.Today.Year)
				{
				dateString += ", " + dateTime.Year;
				}

			return dateString;
			}
		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>date format: month string + date ordinal</returns>
		public static string ToMonthDateOrdinalNoYearString(this DateTime dateTime)
		{
			dateTime = dateTime.ToDisplayTime();
			if (dateTime.IsNowOrSoon())
			{
				return dateTime.GetNowOrSoonString();
			}

			return dateTime.ToLongMonthString() + " " + dateTime.Day.ToOrdinal();
		}
		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>date format: month string ordinal no year</returns>
		public static string ToShortMonthDateOrdinalNoYearString(this DateTime dateTime)
		{
			dateTime = dateTime.ToDisplayTime();
			if (dateTime.IsNowOrSoon())
			{
				return dateTime.GetNowOrSoonString();
			}
			
			return dateTime.ToShortMonthString() + " " + dateTime.Day.ToOrdinal();
		}

		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>date format: date ordinal string + relative(today, tomorrow, today)</returns>
		public static string ToMonthDateOrdinalRelativeString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			if (dateTime.IsNowOrSoon())
				{
				return dateTime.GetNowOrSoonString();
				}

			var orgString = dateTime.ToMonthDateOrdinalString();
			String dateString = null;

			DateTime date = dateTime.Date;
			// Uses the midnight date so IsToday and its siblings compare it unconverted.
			if (date.IsToday())
				{
				dateString = Strings.Today.ToUpperFirst();
				}
			else if (date.IsTomorrow())
				{
				dateString = Strings.Tomorrow.ToUpperFirst();
				}
			else if (date.IsYesterday())
				{
				dateString = Strings.Yesterday.ToUpperFirst();
				}
			else
				{
				DateTime today = DateTime.Today;
				int days = RoundTowardZero((date - today).TotalDays);
				// Two or three days either way get the weekday name in parentheses. Otherwise no
				// suffix is added.
				if (Math.Abs(days) < 4)
					{
					dateString = dateTime.ToString("dddd");
					}
				}
			// The parenthetical suffix is appended only when one of the branches above set it.
			if (!string.IsNullOrEmpty(dateString))
				{
				orgString = orgString + " (";
				orgString = orgString + dateString;
				orgString = orgString + ")";
				}
			return orgString;
			}

		/// <summary>
		/// Converts the specified date/time into a date display format
		/// </summary>
		/// <param name="dateTime">The date/time.</param>
		/// <returns>date format: day month date</returns>
		public static string ToDayMonthDateOrdinalString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			if (dateTime.IsNowOrSoon())
				{
				return dateTime.GetNowOrSoonString();
				}

			var dateString = dateTime.ToString("dddd") + ", " + dateTime.ToLongMonthString() + " "
				+ dateTime.Day.ToOrdinal();
			if (dateTime.Year != DateTime.Today.Year)
				{
				dateString += ", " + dateTime.Year;
				}

			return dateString;
			}

		/// <summary>
		/// Converts the specified date/time into a time/meridian display format
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns>time will be h:mm tt (e.g. 7:01 AM, 7:58 AM, 12:02 PM)</returns>
		public static string ToShortTimeString(this DateTime dateTime)
			{
			dateTime = dateTime.ToDisplayTime();
			return dateTime.ToString("h:mm tt");
			}


		public static bool IsPostBillGO(this DateTime dateTime)
			{
			// The comparison is against a local-unspecified midnight. DateTime comparison ignores
			// Kind, so UTC and local inputs are compared by raw ticks.
			return dateTime >= new DateTime(2018, 10, 11);
			}

		private enum DateTimeDirection
			{
			Past,
			Future
			}

		#region Private Members
		private static string GetNowOrSoonString(this DateTime dateTime)
			{
			// Callers check IsNowOrSoon first, so any value that is not Now is taken to be Soon.
			return dateTime.IsNow() ? Strings.Now : Strings.Soon;
			}
		#endregion
		}
	}
