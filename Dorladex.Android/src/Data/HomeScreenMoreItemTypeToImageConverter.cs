/*
 * Turns a home-screen more-menu item type into an MBImage for a bound view, one way only. As an
 * IValueConverter it is called by a Binding with the source value when the target is updated, and
 * ConvertBack never produces a value.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
using Dorladex.ViewModels.Main;

namespace Dorladex.Data
{
	internal class HomeScreenMoreItemTypeToImageConverter : IValueConverter
	{
		/// <summary>
		/// Every listed item type has its own menu image; unknown values give null, so the view
		/// shows no image.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing a value of another enum or type throws InvalidCastException, which
			// Binding.UpdateTarget catches, so the target keeps its old image.
			var type = (HomeScreenMoreItemType) value;

			// A new image object is created on every conversion.
			switch (type)
			{
				case HomeScreenMoreItemType.Profile:
					return new MBImage("Images/menu_profile");

				case HomeScreenMoreItemType.Billers:
					return new MBImage("Images/menu_services");

				case HomeScreenMoreItemType.RecentPayments:
					return new MBImage("Images/menu_payments");

				case HomeScreenMoreItemType.Accounts:
					return new MBImage("Images/menu_accounts");

				case HomeScreenMoreItemType.Paydays:
					return new MBImage("Images/menu_paydays");

				case HomeScreenMoreItemType.Invites:
					return new MBImage("Images/menu_invites");

				case HomeScreenMoreItemType.Settings:
					return new MBImage("Images/menu_settings");

				case HomeScreenMoreItemType.Help:
					return new MBImage("Images/menu_support");

				case HomeScreenMoreItemType.Articles:
					return new MBImage("Images/menu_articles");

				case HomeScreenMoreItemType.AutoPay:
					return new MBImage("Images/menu_autopay");

				default:
					return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// In a TwoWay Binding, UpdateSource catches this exception, so the source item type is
			// left unchanged.
			throw new NotImplementedException();
		}
	}
}
