/*
 * Maps a Theme to its colour in the theme palette, and falls back to Colors.Theme when no theme is
 * bound.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// A theme's own colour, from the theme palette.
    /// </summary>
    class ThemeToColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var theme = (Theme?)value;
            // A null theme gives Colors.Theme instead of a palette entry.
            if (theme == null)
                return Colors.Theme;
            // The enum's numeric value indexes the palette. For example, a theme with value 2
            // takes the third colour.
            return Colors.ThemePalette[(Int32)theme.Value];
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
