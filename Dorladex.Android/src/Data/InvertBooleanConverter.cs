namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Negates a boolean both ways; null stays null.
    /// </summary>
    class InvertBooleanConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var flag = (Boolean?)value;
            if (flag == null)
                return null;
            return !flag.Value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
