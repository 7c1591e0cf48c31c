namespace Dorladex.Data
{
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// Visibility from a value: null, an empty or blank string and an empty collection hide;
    /// anything else shows.
    /// </summary>
    class EmptyToHiddenConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return !IsEmpty(value);
        }

        internal static Boolean IsEmpty(Object value)
        {
            if (value == null)
                return true;
            var text = value as String;
            if (text != null)
                return String.IsNullOrWhiteSpace(text);
            var collection = value as ICollection;
            if (collection != null)
                return collection.Count == 0;
            return false;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
