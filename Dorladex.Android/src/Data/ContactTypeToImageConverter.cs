/*
 * Maps a contact type to its cell icon: Phone, Email and Website each have one. Unlike the label
 * converter for the same types, an unknown value does not throw here.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class ContactTypeToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            switch ((ContactType)value)
            {
                case ContactType.Phone: return new MBImage("Images/cell_icon_phone");
                case ContactType.Email: return new MBImage("Images/cell_icon_message");
                case ContactType.Website: return new MBImage("Images/cell_icon_web");
            }
            // Any ContactType without a case gets null.
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
