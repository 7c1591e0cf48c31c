/*
 * Creates and parses DateTime values: CreateUtc gives midnight UTC for a date, and the parsers
 * require an exact format.
 */
namespace Dorladex.Utilities
{
    using System;
    using System.Globalization;

    public static class DateTimeUtility
    {

#region Public methods

        public static DateTime CreateUtc(int year, int month, int day)
        {
            return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
        }

        public static bool TryParseExact(string value, string format, IFormatProvider provider, out DateTime result)
        {
            return DateTime.TryParseExact(value, format, provider, DateTimeStyles.None, out result);
        }

        public static DateTime ParseExactUtc(string value, string format)
        {
            // A string without an offset is taken as UTC, and the result comes back with Kind Utc.
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

#endregion Public methods
    }
}
