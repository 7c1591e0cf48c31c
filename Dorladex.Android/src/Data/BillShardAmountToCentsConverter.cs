/*
 * Gives the two-digit cents part of a positive bill amount. It returns null for a missing, zero or
 * negative amount.
 */
namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    class BillShardAmountToCentsConverter : IValueConverter
    {
        /// <summary>
        /// When true, the default set by the parameterless constructor, amounts of 1000 or more
        /// also return null; when false, any positive amount is shown.
        /// </summary>
        private Boolean truncate;

        public BillShardAmountToCentsConverter() : this(true) { }

        public BillShardAmountToCentsConverter(Boolean truncate)
        {
            this.truncate = truncate;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var bill = (decimal?)value;
            if (bill != null)
            {
                var amount = bill.Value;
                if (amount > 0 && (!truncate || amount < 1000))
                {
                    var dollars = Decimal.Floor(amount);
                    // For example, 45.70: Floor gives 45, and the remainder 0.70 times 100 is
                    // 70.00, formatted "70".
                    return ((amount - dollars) * 100).ToString("00");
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
