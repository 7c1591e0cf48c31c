/*
 * Shows one of two images, depending on whether the bound theme equals the theme given at
 * construction. A match gives trueValue's path, anything else gives falseValue's, and a null
 * binding gives null.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class ComparedThemeToImageConverter : IValueConverter
    {
        public ComparedThemeToImageConverter(String trueValue, String falseValue, Theme theme)
        {
            this.falseValue = falseValue;
            this.trueValue = trueValue;
            this.theme = theme;
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The cast to a nullable Theme lets a null binding return null instead of throwing.
            var color = (Theme?)value;
            if (color != null)
                return new MBImage(color == theme ? trueValue : falseValue);
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private String falseValue;
        private String trueValue;
        private Theme theme;
    }
}
