namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Amount text colour: zero and above in the positive colour, below zero in the negative
    /// one, and null in plain black.
    /// </summary>
    class AmountToColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var amount = (Decimal?)value;
            if (amount == null)
                return Colors.BlackText;
            else if (amount >= 0)
                return Colors.AccountBalancePositive;
            return Colors.AccountBalanceNegative;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
