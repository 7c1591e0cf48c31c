/*
 * Turns a logo into an image at a fixed size, 51 by 32 by default. If the logo is null or its data
 * gives no image, it uses the image at the empty-logo path. Every constructor passes its values on
 * to the three-argument one, which stores the size and that path for all later conversions.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	internal class LogoToImageConverter : IValueConverter
	{
		#region Constructors

		public LogoToImageConverter()
			: this(new MBSizeF(51f, 32f))
		{
		}

		public LogoToImageConverter(MBSizeF size)
			: this(size, "Images/logo_empty")
		{
		}

		public LogoToImageConverter(MBSizeF size, string emptyLogoPath)
		{
			this.emptyLogoPath = emptyLogoPath;
			this.size = size;
		}

		#endregion
		#region IValueConverter Implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var logo = (Logo) value;
			if (logo != null)
			{
				var image = MBImage.FromData(logo.Data, size);
				if (image != null)
				{
					return image;
				}
			}

			return MBImage.FromPath(emptyLogoPath, size);
		}
		
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
		#region Private Fields

		private string emptyLogoPath;
		private MBSizeF size;

		#endregion
	}
}
