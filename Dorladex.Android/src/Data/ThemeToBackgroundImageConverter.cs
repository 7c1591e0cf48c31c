/*
 * Builds the start background: a gray base image with a mask in the palette color at the bound
 * theme index, and null when the index is null. The theme arrives as an Int32 index into
 * Colors.ThemePalette, not as a Theme value.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    class ThemeToBackgroundImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var theme = (Int32?)value;
            if (theme != null)
            {
                var image = new MBImage("Images/background_start_new_gray");
                var mask = Colors.ThemePalette[theme.Value];
                // The palette color goes through Transparent(0.75f) before it is added as the
                // mask.
                image.AddMask(mask.Transparent(0.75f));
                return image;
            }
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
