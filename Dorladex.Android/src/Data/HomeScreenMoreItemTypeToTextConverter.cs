/*
 * Turns a home-screen more-menu item type into its localized label from Strings, one way only. As
 * an IValueConverter it is called by a Binding when the target is updated, and two of the labels
 * also depend on the device width.
 */
using System;
using System.Globalization;
using Dorladex.ViewModels.Main;
using Dorladex.Resources;

namespace Dorladex.Data
{
	internal class HomeScreenMoreItemTypeToTextConverter : IValueConverter
	{
		/// <summary>
		/// Unknown item types give null text.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A boxed value of any other type throws InvalidCastException here, which
			// Binding.UpdateTarget catches, leaving the old text in place.
			var type = (HomeScreenMoreItemType)value;

			// DeviceInfo.IsNarrow is read on each call, so a changed width shows in the label only
			// after the target is updated again.
			switch (type)
			{
				case HomeScreenMoreItemType.Profile:
					return Strings.NavigationProfile;

				case HomeScreenMoreItemType.Billers:
					return Strings.NavigationServices;

				case HomeScreenMoreItemType.RecentPayments:
					// Narrow devices get the short label for Payments and Accounts only; the other
					// items use one label for all widths.
					return DeviceInfo.IsNarrow ? Strings.NavigationPaymentsShort : Strings.NavigationPayments;

				case HomeScreenMoreItemType.Accounts:
					return DeviceInfo.IsNarrow ? Strings.NavigationAccountsShort : Strings.NavigationAccounts;

				case HomeScreenMoreItemType.Paydays:
					return Strings.NavigationPaydays;

				case HomeScreenMoreItemType.Invites:
					return Strings.NavigationInvites;

				case HomeScreenMoreItemType.Help:
					return Strings.NavigationHelp;

				case HomeScreenMoreItemType.Articles:
					return Strings.NavigationArticles;

				case HomeScreenMoreItemType.Settings:
					return Strings.NavigationSettings;

				case HomeScreenMoreItemType.AutoPay:
					return Strings.NavigationAutoPay;

				default:
					return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding.UpdateSource catches this exception in TwoWay mode, so the source stays as
			// it was.
			throw new NotImplementedException();
		}
	}
}
