/*
 * Converts a PaydayDayOfWeek to System.DayOfWeek with one switch. Each of the seven named days
 * maps to the day of the same name. Any other value reaches the default branch and throws, so
 * callers must rule out such values before converting.
 */
using System;

namespace Dorladex.Models
{
    public static class PaydayDayOfWeekExtensions
    {
        /// <summary>
        /// The matching System.DayOfWeek. None names no day, so it has no match and throws.
        /// </summary>
        public static DayOfWeek ToDayOfWeek(this PaydayDayOfWeek day)
        {
            switch (day)
            {
                case PaydayDayOfWeek.Monday:
                    return DayOfWeek.Monday;
                case PaydayDayOfWeek.Tuesday:
                    return DayOfWeek.Tuesday;
                case PaydayDayOfWeek.Wednesday:
                    return DayOfWeek.Wednesday;
                case PaydayDayOfWeek.Thursday:
                    return DayOfWeek.Thursday;
                case PaydayDayOfWeek.Friday:
                    return DayOfWeek.Friday;
                case PaydayDayOfWeek.Saturday:
                    return DayOfWeek.Saturday;
                case PaydayDayOfWeek.Sunday:
                    return DayOfWeek.Sunday;
                default:
                    // The exception carries the parameter name and the value that was passed, so a
                    // failure shows which value had no day.
                    throw new ArgumentOutOfRangeException("day", day, "The payday names no day of the week.");
            }
        }
    }
}
