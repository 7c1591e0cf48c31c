namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// The shades a theme gives the app, from extra dark to translucent, for its swatch.
    /// </summary>
    class ThemeColorToPaletteConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return Colors.GenerateThemeColors(Colors.ThemePalette[(Int32)(Theme)value]);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
