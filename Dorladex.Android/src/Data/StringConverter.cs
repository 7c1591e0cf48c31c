namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Shows any value through its ToString; null shows nothing.
    /// </summary>
    class StringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value == null ? null : value.ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
