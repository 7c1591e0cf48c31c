/*
 * Picks the image for one rating star from a boolean flag. Each call builds a new image, and
 * conversion back is not supported.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// A rating star: filled when its flag is true, empty otherwise.
    /// </summary>
    class ReviewStarsToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var filled = (Boolean?)value;
            // Null and false both give the empty star, because only a value equal to true selects
            // the filled one.
            return new MBImage(filled == true ? "Images/review_star_filled" : "Images/review_star_empty");
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
