/*
 * Maps an account type to its header image: Bank and Card each get their own picture, and any
 * other type yields null.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class AccountTypeToHeaderImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value throws on this cast because AccountType is not nullable; ConvertBack
            // always throws, so binding runs only from source to target.
            switch ((AccountType)value)
            {
                case AccountType.Bank: return new MBImage("Images/header_bank");
                case AccountType.Card: return new MBImage("Images/header_card");
            }

            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
