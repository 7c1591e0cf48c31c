/*
 * Formats a balance as a short dollar string by calling ToCurrencyUsdTruncated with 1000000 and
 * false. A null balance becomes an en dash, or null once IsNullConvertedToDash has been set to
 * false.
 */
namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class BalanceShardAmountToShortStringConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to true, so a newly created converter shows a dash for a null amount until the
        /// property is changed.
        /// </summary>
        private Boolean isNullConvertedToDash = true;

        public Boolean IsNullConvertedToDash
        {
            get
            {
                return isNullConvertedToDash;
            }
            set
            {
                isNullConvertedToDash = value;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Negative amounts are not filtered here; every non-null value goes to the formatter.
            var amount = (Decimal?)value;
            if (amount != null)
            {
                return amount.Value.ToCurrencyUsdTruncated(1000000, false);
            }
            else if (IsNullConvertedToDash)
            {
                return "–";
            }
            else
                return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
