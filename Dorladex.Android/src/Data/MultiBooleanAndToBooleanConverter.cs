namespace Dorladex.Data
{
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// True only when every bound value is true; a null or non-boolean value counts as false.
    /// </summary>
    class MultiBooleanAndToBooleanConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            return values.All(value => value is Boolean && (Boolean)value);
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
