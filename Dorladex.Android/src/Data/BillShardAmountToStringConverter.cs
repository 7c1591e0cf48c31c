namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// The full bill amount with cents; null and negative amounts show an en dash, as in the short
    /// form.
    /// </summary>
    class BillShardAmountToStringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var bill = (Decimal?)value;
            if (bill != null && bill.Value >= 0)
                return bill.Value.ToCurrencyUsd();
            return "–";
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
