/*
 * Turns a contact type into its short localized action label from Strings. Phone, Email and
 * Website are handled, and any other value throws NotSupportedException instead of returning null.
 */
namespace Dorladex.Data
{
    using Dorladex.Resources;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class ContactTypeConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            switch ((ContactType)value)
            {
                case ContactType.Phone: return Strings.CallCustomerSupportShort;
                case ContactType.Email: return Strings.EmailCustomerSupportShort;
                case ContactType.Website: return Strings.ViewWebsiteShort;
            }
            // Reached only for a value outside the three cases; ConvertBack throws the same
            // exception.
            throw new NotSupportedException();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
