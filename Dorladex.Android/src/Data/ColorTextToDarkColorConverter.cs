namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Turns colour text into the dark shade of that colour, as the theme's dark shade is made;
    /// missing or unreadable text gives the fallback colour as it is.
    /// </summary>
    class ColorTextToDarkColorConverter : IValueConverter
    {
        public ColorTextToDarkColorConverter(MBColor fallback)
        {
            this.fallback = fallback;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            MBColor color;
            if (MBColor.TryParse(value as String, out color))
                return Colors.CreateDarkColor(color);
            return fallback;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private MBColor fallback;
    }
}
