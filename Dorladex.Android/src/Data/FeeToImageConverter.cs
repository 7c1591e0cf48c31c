/*
 * Chooses a fee icon. A fee with a percent value gets the percent image, while a null fee or one
 * with no percent gets the amount image.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	internal class FeeToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var fee = (Fee) value;
			if (fee != null)
			{
				if (fee.Percent.HasValue)
				{
					return new MBImage("Images/bill_fees_percent");
				}
			}

			return new MBImage("Images/bill_fees_amount");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
