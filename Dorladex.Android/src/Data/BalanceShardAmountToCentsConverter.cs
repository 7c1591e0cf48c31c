/*
 * Gives the two-digit cents part of a balance as a string, or null when the balance is missing or
 * is 100000 or more.
 */
namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    class BalanceShardAmountToCentsConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var balance = (decimal?)value;
            if (balance != null)
            {
                var amount = balance.Value;
                // Amounts at or above 100000 return null; every negative amount passes this test.
                if (amount < 100000)
                {
                    if (amount < 0)
                    {
                        // Ceiling rounds negatives toward zero: for -12.34, Ceiling gives -12, and
                        // -12 - (-12.34) = 0.34, times 100 gives "34" with no sign.
                        var cents = (Decimal.Ceiling(amount) - amount) * 100;
                        return cents.ToString("00");
                    }
                    else
                    {
                        var dollars = Decimal.Floor(amount);
                        // For example, 12.05: Floor is 12, and the remainder 0.05 times 100 is
                        // 5.00, which the "00" format pads to "05".
                        return ((amount - dollars) * 100).ToString("00");
                    }
                }
            }
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
