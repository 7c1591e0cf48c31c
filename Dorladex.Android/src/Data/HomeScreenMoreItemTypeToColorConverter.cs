/*
 * Gives each entry type in the home screen's more menu its own color. Most come from the common
 * palette, auto pay uses its own menu color, and any type without a case here falls back to the
 * theme color.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.ViewModels.Main;

namespace Dorladex.Data
{
	internal class HomeScreenMoreItemTypeToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value is unboxed straight to the enum, so a null value throws rather than
			// reaching the default case.
			var type = (HomeScreenMoreItemType) value;

			switch (type)
			{
				case HomeScreenMoreItemType.Profile:
					return Colors.PaletteCommonDarkPink;

				case HomeScreenMoreItemType.Billers:
					return Colors.PaletteCommonDarkPurple;

				case HomeScreenMoreItemType.Accounts:
					return Colors.PaletteCommonDarkBlue;

				case HomeScreenMoreItemType.Paydays:
					return Colors.PaletteCommonMediumBlue;

				case HomeScreenMoreItemType.Settings:
					return Colors.PaletteCommonDarkGreen;

				case HomeScreenMoreItemType.Invites:
					return Colors.PaletteCommonLightTeal;

				case HomeScreenMoreItemType.Help:
					return Colors.PaletteCommonOrange;

				case HomeScreenMoreItemType.Articles:
					return Colors.PaletteCommonRed;

				case HomeScreenMoreItemType.AutoPay:
					return Colors.MenuAutoPayColor;

				default:
					return Colors.Theme;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
