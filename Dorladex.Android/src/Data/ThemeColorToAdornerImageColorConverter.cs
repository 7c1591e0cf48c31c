/*
 * Looks the bound Theme up in the theme palette to tint a theme row's check mark.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// Tints a theme row's check mark with that theme's colour.
    /// </summary>
    class ThemeColorToAdornerImageColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The theme's numeric value is the palette index, so the palette needs an entry for
            // every theme, and a null value throws.
            return Colors.ThemePalette[(Int32)(Theme)value];
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
