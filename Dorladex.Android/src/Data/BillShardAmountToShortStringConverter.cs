/*
 * Formats a bill amount of zero or more through ToCurrencyUsdTruncated with false as its flag.
 */
namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class BillShardAmountToShortStringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var bill = (decimal?)value;
            if (bill != null)
            {
                var amount = bill.Value;
                if (amount >= 0)
                {
                    return amount.ToCurrencyUsdTruncated(false);
                }
            }
            // Null and negative amounts both end here as an en dash, while zero passes the test
            // above and is formatted.
            return "–";
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
