/*
 * Maps each PaydayDayOfMonth value to its localized label from the Strings resources, with one
 * case per member. A value without a case, such as an integer cast to the enum that names no
 * member, falls to the default and throws instead of returning a label.
 */
using System;
using Dorladex.Resources;

namespace Dorladex.Models
{
    internal static class PaydayDayOfMonthExtensions
    {
        /// <summary>
        /// The same texts as PaydayDayOfMonthToStringConverter shows. An unmapped value throws, so
        /// a new PaydayDayOfMonth member needs a matching string here.
        /// </summary>
        public static string GetDescription(this PaydayDayOfMonth dayOfMonth)
        {
            switch (dayOfMonth)
            {
                case PaydayDayOfMonth.FirstBusinessDay:
                    return Strings.PaydayDayOfMonthFirstBusinessDay;
                case PaydayDayOfMonth.LastBusinessDay:
                    return Strings.PaydayDayOfMonthLastBusinessDay;
                case PaydayDayOfMonth.FirstFriday:
                    return Strings.PaydayDayOfMonthFirstFriday;
                case PaydayDayOfMonth.LastFriday:
                    return Strings.PaydayDayOfMonthLastFriday;
                case PaydayDayOfMonth.SecondWednesday:
                    return Strings.PaydayDayOfMonthSecondWednesday;
                case PaydayDayOfMonth.ThirdWednesday:
                    return Strings.PaydayDayOfMonthThirdWednesday;
                case PaydayDayOfMonth.FourthWednesday:
                    return Strings.PaydayDayOfMonthFourthWednesday;
                // Only the generic label is returned, because this method receives just the enum
                // and so has no day number to include.
                case PaydayDayOfMonth.SpecificDay:
                    return Strings.PaydayDayOfMonthSpecificDay;
                default:
                    // The argument name is passed so the exception identifies the parameter that
                    // was out of range.
                    throw new ArgumentOutOfRangeException("dayOfMonth");
            }
        }
    }
}
