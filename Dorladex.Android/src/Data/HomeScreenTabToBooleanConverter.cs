/*
 * Returns true when the home screen tab is pay or invites and false for every other tab. It cannot
 * convert back.
 */
using System;
using System.Globalization;
using Dorladex.Models;

namespace Dorladex.Data
{
	internal class HomeScreenTabToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var tab = (HomeScreenView)value;

			return tab == HomeScreenView.Pay || tab == HomeScreenView.Invites;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
