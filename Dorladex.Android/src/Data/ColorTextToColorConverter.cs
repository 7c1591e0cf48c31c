namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Turns colour text such as "#FFCC00" into a colour; missing or unreadable text gives the
    /// fallback colour.
    /// </summary>
    class ColorTextToColorConverter : IValueConverter
    {
        public ColorTextToColorConverter(MBColor fallback)
        {
            this.fallback = fallback;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            MBColor color;
            if (MBColor.TryParse(value as String, out color))
                return color;
            return fallback;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private MBColor fallback;
    }
}
