namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Amount colour of a bill row: a bill amount in the shard amount colour, a credit (below zero)
    /// in the negative balance colour.
    /// </summary>
    class BillShardAmountToColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var amount = (Decimal?)value;
            if (amount != null && amount < 0)
                return Colors.ShardBalanceNegativeText;
            return Colors.ShardAmountText;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
