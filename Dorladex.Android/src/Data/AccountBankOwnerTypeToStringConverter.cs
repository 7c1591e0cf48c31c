/*
 * Combines an owner type and an account subtype, passed as a two-element value array in that
 * order, into one localized label made of the owner text, a space and the subtype text. It only
 * supports converting forward.
 */
using System;
using System.Globalization;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.Data
{
	internal class AccountBankOwnerTypeToStringConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			var ownerType = (AccountOwnerType)value[0];
			string ownerTypeString = string.Empty;

			var subtype = (AccountSubtype)value[1];
			string subtypeString = string.Empty;

			// The subtype is checked first, so any subtype other than checking or savings returns
			// null before the owner type is looked at.
			switch (subtype)
			{
				case AccountSubtype.Checking:
					subtypeString = Strings.AccountTypeChecking;
					break;

				case AccountSubtype.Savings:
					subtypeString = Strings.AccountTypeSavings;
					break;

				default:
					return null;
			}

			switch (ownerType)
			{
				case AccountOwnerType.Business:
					ownerTypeString = Strings.AccountBankOwnerTypeBusiness;
					break;

				case AccountOwnerType.Joint:
					ownerTypeString = Strings.AccountBankOwnerTypeJoint;
					break;

				case AccountOwnerType.Personal:
					ownerTypeString = Strings.AccountBankOwnerTypePersonal;
					break;

				// Any owner type other than business, joint or personal returns null, so no
				// half-built label is returned.
				default:
					return null;
			}

			return $"{ownerTypeString} {subtypeString}";
		}

		public object[] ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
