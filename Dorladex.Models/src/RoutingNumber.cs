using System;
using System.Linq;
using System.Text.RegularExpressions;

using Dorladex.Models.Resources;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// Represents a US bank routing number.
    /// </summary>
    public sealed class RoutingNumber
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutingNumber"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        private RoutingNumber(string value)
        {
            // The constructor is private and only TryParse calls it, so every instance holds a
            // trimmed, checksum-valid nine-digit string.
            this.value = value;
        }

        #endregion            

        #region Properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                return value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the value to <see cref="RoutingNumber"/>'s restricted display representation.
        /// </summary>
        /// <remarks>
        /// The <b>ToRestrictedDisplay</b> method turns the value into a display version with the routing
        /// number masked. For example, if the passed value is "123456789", the result will be:
        /// "XXXXX6789", where the 'X' let digits are masked.
        /// </remarks>
        /// <param name="value">
        /// The number to convert.
        /// </param>
        /// <returns>
        /// The restricted display representation.
        /// </returns>
        public static string ToRestrictedDisplay(string value)
        {
            string result = Parse(value).value;
            // Parse throws ArgumentOutOfRangeException for invalid input, so a result always has
            // nine characters: five 'X' characters followed by the last four digits.
            result = new string('X', result.Length - 4) + result.Substring(result.Length - 4, 4);
            return result;
        }

        /// <summary>
        /// Parses the value and returns a <see cref="RoutingNumber"/> instance.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the passed value is invalid.
        /// </exception>
        /// <param name="value">
        /// The string to parse.
        /// </param>
        /// <returns>
        /// The <see cref="RoutingNumber"/> instance.
        /// </returns>
        public static RoutingNumber Parse(string value)
        {
            RoutingNumber number;
            if (!TryParse(value, out number))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            return number;
        }

        /// <summary>
        /// Tries to parse the value and return a <see cref="RoutingNumber"/> instance.
        /// </summary>
        /// <param name="value">
        /// The string to parse.
        /// </param>
        /// <param name="number">
        /// The resulting instance.
        /// </param>
        /// <returns>
        /// Returns <b>true</b> if the value passed was successfully parsed, <b>false</b> otherwise.
        /// </returns>
        public static bool TryParse(string value, out RoutingNumber number)
        {
            number = null;
            // The trimmed form is the one that gets validated and stored.
            value = value.TrimSafe();

            // The format check must come before IsChecksumValid, which assumes nine digits and
            // would fail on shorter or non-digit input.
            if (!RoutingNumberRegex.IsMatch(value))
            {
                return false;
            }

            if (!IsChecksumValid(value))
            {
                return false;
            }

            number = new RoutingNumber(value);

            return true;
        }

        /// <summary>
        /// Determines the specified routing number is valid.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// Returns <b>true</b> if the value is valid, <b>false</b> otherwise.
        /// </returns>
        public static bool IsRoutingNumberValid(string value, out string message)
        {
            message = null;
            value = value.TrimSafe();

            // Empty input is checked here only to return a separate message, since TryParse would
            // also reject it.
            if (string.IsNullOrEmpty(value))
            {
                message = Strings.RoutingNumberEmpty;
                return false;
            }

            RoutingNumber number;
            if (!TryParse(value, out number))
            {
                message = Strings.RoutingNumberInvalid;
                return false;
            }

            // The message stays null on success.
            return true;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Determines whether the check digit of the number is valid.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// Returns <b>true</b> if it is valid, <b>false</b> otherwise.
        /// </returns>
        private static bool IsChecksumValid(string value)
        {
            // The regex check in TryParse guarantees exactly nine ASCII digits, so this array
            // always has nine entries and indexes 0 to 8 are in range.
            int[] numbers = value.Select(c => c.ToString().ParseInvariant()).ToArray();

            // Digits 1 to 8 are weighted 7, 3, 9 repeating, and the ninth digit must equal the
            // weighted sum mod 10. For "123456780": 7*(1+4+7)=84, 3*(2+5+8)=45 and 9*(3+6)=81 give
            // 210, so the check digit is 0.
            int checkDigit = ((7 * (numbers[0] + numbers[3] + numbers[6])) +
                                (3 * (numbers[1] + numbers[4] + numbers[7])) +
                                (9 * (numbers[2] + numbers[5]))) % 10;

            return numbers[8] == checkDigit;
        }

        #endregion
        #region Fields

        private static readonly Regex RoutingNumberRegex;
        private readonly string value;

        #endregion

        #region Initializers

        /// <summary>
        /// Initializes static members of the <see cref="RoutingNumber"/> class.
        /// </summary>
        static RoutingNumber()
        {
            // The pattern is anchored at both ends, so surrounding characters make the match fail.
            RoutingNumberRegex = RegexUtility.Create(@"^[0-9]{9}$");
        }

        #endregion
    }
}
