/*
 * Turns integers into display text: ToWord spells out the counts 0 to 10 as English words, and
 * ToOrdinal adds an English ordinal suffix to any number. The two methods are independent
 * extension methods with no shared state.
 */
using System.Globalization;

namespace Dorladex.Models
{
    public static class Int32Extensions
    {
        #region Public Methods

        public static string ToWord(this int integer)
        {
            switch (integer)
            {
                // Zero is spelled "none", not "zero".
                case 0: return "none";
                case 1: return "one";
                case 2: return "two";
                case 3: return "three";
                case 4: return "four";
                case 5: return "five";
                case 6: return "six";
                case 7: return "seven";
                case 8: return "eight";
                case 9: return "nine";
                case 10: return "ten";
                // Values outside 0 to 10, negatives included, fall back to digits formatted with
                // the invariant culture, so 11 gives "11" whatever the current culture is.
                default: return integer.ToString(CultureInfo.InvariantCulture);
            }
        }

        public static string ToOrdinal(this int integer)
        {
            // The last two digits decide the teens case first. For example, 112 % 100 = 12, so 112
            // becomes "112th" and not "112nd".
            int remainderOfHundredPercentage = integer % 100;

            if (remainderOfHundredPercentage > 10 && remainderOfHundredPercentage < 20)
            {
                return integer + "th";
            }

            // Outside the teens, the last digit picks the suffix. For example, 22 % 10 = 2 gives
            // "22nd", and 101 % 100 = 1 (not a teen) then 101 % 10 = 1 gives "101st".
            int remainderOfTenPercentage = integer % 10;

            switch (remainderOfTenPercentage)
            {
                case 1:
                    return integer + "st";
                case 2:
                    return integer + "nd";
                case 3:
                    return integer + "rd";
                default:
                    return integer + "th";
            }
        }

        #endregion
    }
}
