/*
 * Decodes a marketing image's data into an image without giving a size. When no marketing image is
 * bound it returns null, with no fallback image.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	internal class MarketingImageToImageConverter : IValueConverter
	{
		public MarketingImageToImageConverter()
		{
		}

		public MarketingImageToImageConverter(bool cachesLogos)
		{
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var mi = (MarketingImage) value;
			if (mi != null)
			{
				return MBImage.FromData(mi.Data);
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
