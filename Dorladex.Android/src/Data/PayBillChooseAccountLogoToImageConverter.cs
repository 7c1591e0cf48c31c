using System;
using System.Collections.Generic;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	/// <summary>
	/// Logo of an account not added yet, shown alone as a button when paying a bill. Each logo
	/// image is built once and kept until the converter is disposed.
	/// </summary>
	internal class PayBillChooseAccountLogoToImageConverter : IValueConverter, IDisposable
	{
		#region Constructors

		public PayBillChooseAccountLogoToImageConverter()
		{
			this.converter = new LogoToImageConverter(new MBSizeF(100f, 40f));
		}

		#endregion
		#region IValueConverter Implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var logo = (Logo) value;
			var key = logo == null || logo.Data == null ? string.Empty : logo.Id + "/" + logo.Updated.Ticks;

			MBImage image;
			if (!images.TryGetValue(key, out image))
			{
				image = (MBImage) converter.Convert(logo, targetType, parameter, culture);
				if (image != null)
				{
					// The image is shared by every button showing this logo.
					image.DisposeDisabled = true;
					images[key] = image;
				}
			}

			return image;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
		#region IDisposable Implementation

		public void Dispose()
		{
			foreach (var image in images.Values)
			{
				image.DisposeDisabled = false;
				image.Dispose();
			}
			images.Clear();
		}

		#endregion
		#region Private Fields

		private LogoToImageConverter converter;
		private Dictionary<string, MBImage> images = new Dictionary<string, MBImage>();

		#endregion
	}
}
