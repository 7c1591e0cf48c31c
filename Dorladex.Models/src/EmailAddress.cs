using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dorladex.Models.Resources;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// An email address: one @ with a local part before it and a dotted domain after it.
    /// </summary>
    public sealed class EmailAddress
    {
        public const int MaxLength = 254;

        private static readonly Regex EmailAddressRegex = RegexUtility.Create(@"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$");

        /// <summary>
        /// The mail domains most people use; a domain typed one or two letters off one of these is
        /// taken as a typo of it.
        /// </summary>
        private static readonly string[] CommonDomains =
        {
            "gmail.com", "yahoo.com", "hotmail.com", "outlook.com", "aol.com", "icloud.com", "msn.com", "live.com", "comcast.net",
        };

        private readonly string value;

        private EmailAddress(string value)
        {
            this.value = value;
        }

        public static bool TryParse(string value, out EmailAddress address)
        {
            address = null;
            value = value.TrimSafe();
            if (value.Length > MaxLength || !EmailAddressRegex.IsMatch(value))
            {
                return false;
            }
            address = new EmailAddress(value);
            return true;
        }

        public static bool IsEmailAddressValid(string value, out string message)
        {
            message = null;
            value = value.TrimSafe();
            if (value.Length == 0)
            {
                message = Strings.EmailAddressEmpty;
                return false;
            }
            if (value.Length > MaxLength)
            {
                message = Strings.EmailAddressTooLong;
                return false;
            }

            EmailAddress address;
            if (!TryParse(value, out address))
            {
                message = Strings.EmailAddressInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The trimmed address, with its domain replaced by the common domain it is a typo of
        /// (gmial.com becomes gmail.com). An address whose domain is exact or near none of them
        /// comes back only trimmed.
        /// </summary>
        public static string CorrectEmailAddress(string value)
        {
            value = value.TrimSafe();
            var at = value.LastIndexOf('@');
            if (at < 0)
            {
                return value;
            }

            var domain = value.Substring(at + 1).ToLowerInvariant();
            if (CommonDomains.Contains(domain))
            {
                return value;
            }

            var closest = CommonDomains
                .Select(d => new { Domain = d, Distance = GetDistance(domain, d) })
                .OrderBy(d => d.Distance)
                .First();
            return closest.Distance <= 2 ? value.Substring(0, at + 1) + closest.Domain : value;
        }

        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Levenshtein distance: the fewest single-letter inserts, deletes and changes that turn
        /// one text into the other.
        /// </summary>
        private static int GetDistance(string a, string b)
        {
            var previous = Enumerable.Range(0, b.Length + 1).ToArray();
            for (var i = 1; i <= a.Length; i++)
            {
                var current = new int[b.Length + 1];
                current[0] = i;
                for (var j = 1; j <= b.Length; j++)
                {
                    var cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                previous = current;
            }
            return previous[b.Length];
        }
    }
}
