using System;
using System.Text.RegularExpressions;
using Dorladex.Models.Resources;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// A card's expiration month, typed as MM/YY or MMYY; the card is good through the last day
    /// of that month.
    /// </summary>
    public sealed class ExpirationDate
    {
        private static readonly Regex ExpirationDateRegex = RegexUtility.Create(@"^(\d{2})/?(\d{2})$");

        private readonly int month;
        private readonly int year;

        private ExpirationDate(int month, int year)
        {
            this.month = month;
            this.year = year;
        }

        public static bool TryParse(string value, out ExpirationDate date)
        {
            date = null;
            var match = ExpirationDateRegex.Match(value.TrimSafe());
            if (!match.Success)
            {
                return false;
            }
            var month = match.Groups[1].Value.ParseInvariant();
            if (month < 1 || month > 12)
            {
                return false;
            }
            // Two-digit years are taken in this century.
            var year = 2000 + match.Groups[2].Value.ParseInvariant();
            date = new ExpirationDate(month, year);
            return true;
        }

        /// <exception cref="ArgumentOutOfRangeException">The value is not an expiration date.</exception>
        public static ExpirationDate Parse(string value)
        {
            ExpirationDate date;
            if (!TryParse(value, out date))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            return date;
        }

        /// <summary>
        /// A date in a month already past is not valid; the current month still is.
        /// </summary>
        public static bool IsExpirationDateValid(string value, out string message)
        {
            message = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                message = Strings.ExpirationDateEmpty;
                return false;
            }

            ExpirationDate date;
            if (!TryParse(value, out date))
            {
                message = Strings.ExpirationDateInvalid;
                return false;
            }

            if (date.GetDateTime() < DateTime.Today)
            {
                message = Strings.ExpirationDateExpired;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The last day of the month.
        /// </summary>
        public DateTime GetDateTime()
        {
            return new DateTime(year, month, DateTime.DaysInMonth(year, month));
        }

        /// <summary>
        /// For example 05/27.
        /// </summary>
        public string ToDisplay()
        {
            return string.Format("{0:00}/{1:00}", month, year % 100);
        }

        public override string ToString()
        {
            return ToDisplay();
        }
    }
}
