namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The reverse of EmptyToHiddenConverter: shows only while the value is empty.
    /// </summary>
    class NotEmptyToHiddenConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return EmptyToHiddenConverter.IsEmpty(value);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
