using System.Linq;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    /// <summary>
    /// A payment card number that passes Account.IsCardNumberValid; spaces and dashes typed
    /// between the digits are dropped.
    /// </summary>
    public sealed class CardNumber
    {
        private readonly string digits;

        private CardNumber(string digits)
        {
            this.digits = digits;
        }

        /// <summary>
        /// The four card networks are credit card issuers; a valid number outside their ranges is
        /// taken as a closed-loop (store) gift card.
        /// </summary>
        public CardType Type
        {
            get { return GetAccountSubtype(digits) == AccountSubtype.Unknown ? CardType.GiftCard : CardType.CreditCard; }
        }

        public static bool TryParse(string value, out CardNumber number)
        {
            number = null;
            string message;
            if (!Account.IsCardNumberValid(value, out message))
            {
                return false;
            }
            number = new CardNumber(GetDigits(value));
            return true;
        }

        /// <exception cref="System.ArgumentOutOfRangeException">The value is not a card number.</exception>
        public static CardNumber Parse(string value)
        {
            CardNumber number;
            if (!TryParse(value, out number))
            {
                throw new System.ArgumentOutOfRangeException("value");
            }
            return number;
        }

        /// <summary>
        /// The card network from the number's leading digits (its issuer identification number);
        /// Unknown when it belongs to none of the four.
        /// </summary>
        public static AccountSubtype GetAccountSubtype(string value)
        {
            var number = GetDigits(value);
            if (number.Length < 2)
            {
                return AccountSubtype.Unknown;
            }

            var two = number.Substring(0, 2).ParseInvariant();
            var four = number.Length >= 4 ? number.Substring(0, 4).ParseInvariant() : 0;
            var three = number.Length >= 3 ? number.Substring(0, 3).ParseInvariant() : 0;

            if (number[0] == '4')
            {
                return AccountSubtype.Visa;
            }
            if ((two >= 51 && two <= 55) || (four >= 2221 && four <= 2720))
            {
                return AccountSubtype.MasterCard;
            }
            if (two == 34 || two == 37)
            {
                return AccountSubtype.AmericanExpress;
            }
            if (four == 6011 || two == 65 || (three >= 644 && three <= 649))
            {
                return AccountSubtype.Discover;
            }
            return AccountSubtype.Unknown;
        }

        /// <summary>
        /// Groups of four digits; American Express numbers are grouped 4-6-5 as printed on the
        /// card.
        /// </summary>
        public string ToDisplay()
        {
            var groups = GetAccountSubtype(digits) == AccountSubtype.AmericanExpress && digits.Length == 15
                ? new[] { digits.Substring(0, 4), digits.Substring(4, 6), digits.Substring(10) }
                : Enumerable.Range(0, (digits.Length + 3) / 4).Select(i => digits.Substring(i * 4, System.Math.Min(4, digits.Length - i * 4))).ToArray();
            return string.Join(" ", groups);
        }

        public override string ToString()
        {
            return digits;
        }

        private static string GetDigits(string value)
        {
            return new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
        }
    }
}
