/*
 * Maps a ReminderFrequency to its short display string from the Strings resources, treating None
 * as having no text and any other unlisted value as an error.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex
{
    public static class ReminderExtensions
    {
        public static string ToFriendlyString(this ReminderFrequency freq)
        {
            switch (freq)
            {
                case ReminderFrequency.Weekly:
                    return Strings.ReminderFrequencyWeeklyShort;
                case ReminderFrequency.Biweekly:
                    return Strings.ReminderFrequencyBiweeklyShort;
                case ReminderFrequency.Monthly:
                    return Strings.ReminderFrequencyMonthlyShort;
                case ReminderFrequency.Bimonthly:
                    return Strings.ReminderFrequencyBimonthlyShort;
                case ReminderFrequency.Quarterly:
                    return Strings.ReminderFrequencyQuarterlyShort;
                case ReminderFrequency.Semiyearly:
                    return Strings.ReminderFrequencySemiyearlyShort;
                case ReminderFrequency.Yearly:
                    return Strings.ReminderFrequencyYearlyShort;
                // None yields null rather than a string, so callers must handle a missing label.
                case ReminderFrequency.None:
                    return null;
                // A value outside the listed members, such as an integer cast to
                // ReminderFrequency, throws ArgumentOutOfRangeException naming freq. The
                // BillerCategory mappings return null in that case instead.
                default:
                    throw new ArgumentOutOfRangeException("freq");
            }
        }
    }
}
