/*
 * Picks the text color for a bill receipt status. Rejected uses the error color and processing the
 * warning color, confirmed and sent share the bill amount color, and any other status falls back
 * to black text.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.Models;

namespace Dorladex.Data
{
	internal class BillReceiptStatusToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var status = (BillReceiptStatus) value;

			switch (status)
			{
				case BillReceiptStatus.Rejected:
					return Colors.ErrorText;

				case BillReceiptStatus.Processing:
					return Colors.WarningText;

				case BillReceiptStatus.Confirmed:
				case BillReceiptStatus.Sent:
					return Colors.BillAmount;

				default:
					return Colors.BlackText;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
