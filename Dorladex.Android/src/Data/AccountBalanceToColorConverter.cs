/*
 * Picks the text color for an account balance: black when the balance is unknown, the positive
 * color for zero or more, and the negative color below zero.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    class AccountBalanceToColorConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only the first bound value is read, and a balance of exactly 0 counts as positive.
            var balance = (Decimal?)values[0];
            if (balance == null)
                return Colors.BlackText;
            else if (balance >= 0)
                return Colors.AccountBalancePositive;
            return Colors.AccountBalanceNegative;
        }

        public Object[] ConvertBack(Object values, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
