namespace Dorladex.Data
{
    using Dorladex.Resources;
    using System;
    using System.Globalization;

    /// <summary>
    /// Shows a setting's boolean as the On or Off text; null shows nothing. With Invert set, true
    /// shows Off, for settings that are stored as "disabled".
    /// </summary>
    class OnOffConverter : IValueConverter
    {
        public Boolean Invert { get; set; }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var boolValue = (Boolean?)value;
            if (boolValue == null)
                return null;
            return boolValue.Value != Invert ? Strings.On : Strings.Off;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
