namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// The image paired with the first true flag, in the order of the bindings; with no flag set,
    /// no image.
    /// </summary>
    class MultiBooleanToImageConverter : IMultiValueConverter
    {
        public MultiBooleanToImageConverter(MBImage[] images)
        {
            this.images = images;
        }

        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            for (int i = 0; i < values.Length && i < images.Length; i++)
            {
                if (values[i] is Boolean && (Boolean)values[i])
                    return images[i];
            }
            return null;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private MBImage[] images;
    }
}
