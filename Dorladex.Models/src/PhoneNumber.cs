using System.Linq;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// A US phone number, the form usernames take: ten digits, with an optional leading 1 and any
    /// spaces, dashes, dots or brackets between them.
    /// </summary>
    public sealed class PhoneNumber
    {
        private readonly string digits;

        private PhoneNumber(string digits)
        {
            this.digits = digits;
        }

        /// <summary>
        /// The ten digits, without the country code.
        /// </summary>
        public string Value
        {
            get { return digits; }
        }

        public static bool TryParse(string value, out PhoneNumber number)
        {
            number = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            var text = value.Trim();
            if (text.StartsWith("+"))
            {
                text = text.Substring(1);
            }
            if (text.Any(c => !char.IsDigit(c) && c != ' ' && c != '-' && c != '.' && c != '(' && c != ')'))
            {
                return false;
            }

            var result = new string(text.Where(char.IsDigit).ToArray());
            if (result.Length == 11 && result[0] == '1')
            {
                result = result.Substring(1);
            }
            // Area codes and exchanges never start with 0 or 1.
            if (result.Length != 10 || result[0] < '2' || result[3] < '2')
            {
                return false;
            }

            number = new PhoneNumber(result);
            return true;
        }

        /// <summary>
        /// The display form of the value, or the value as it is when it is not a phone number.
        /// </summary>
        public static string ToDisplay(string value)
        {
            PhoneNumber number;
            return TryParse(value, out number) ? number.ToDisplay() : value;
        }

        public static bool IsPhoneNumberValid(string value, out string message)
        {
            message = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                message = Strings.PhoneNumberEmpty;
                return false;
            }

            PhoneNumber number;
            if (!TryParse(value, out number))
            {
                message = Strings.PhoneNumberInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// For example (212) 555-1234.
        /// </summary>
        public string ToDisplay()
        {
            return string.Format("({0}) {1}-{2}", digits.Substring(0, 3), digits.Substring(3, 3), digits.Substring(6));
        }

        public override string ToString()
        {
            return digits;
        }
    }
}
