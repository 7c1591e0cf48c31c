namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// True when there is a value, false for null.
    /// </summary>
    class NullToBooleanConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
