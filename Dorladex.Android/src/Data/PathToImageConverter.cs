namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Turns an image path into the image; null or empty text gives no image.
    /// </summary>
    class PathToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var path = value as String;
            if (String.IsNullOrEmpty(path))
                return null;
            return new MBImage(path);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
