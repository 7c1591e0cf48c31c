/*
 * Maps an account owner type to a localized card owner label. Only business and personal have
 * labels, so joint or any other owner type converts to null.
 */
using System;
using System.Globalization;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Data
{
	internal class AccountCardOwnerTypeToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var ownerType = (AccountOwnerType)value;

			switch (ownerType)
			{
				case AccountOwnerType.Business:
					return Strings.AccountCardOwnerTypeBusiness;

				case AccountOwnerType.Personal:
					return Strings.AccountCardOwnerTypePersonal;
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
