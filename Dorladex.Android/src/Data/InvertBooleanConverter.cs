/*
 * Flips a nullable flag for binding, with both directions sharing one negation because inverting
 * twice restores the original value.
 */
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
            // Any boxed value other than a Boolean makes this cast throw InvalidCastException.
            var boolValue = (Boolean?)value;
            if (boolValue == null)
                return null;
            return !boolValue.Value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Negation is its own inverse.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
