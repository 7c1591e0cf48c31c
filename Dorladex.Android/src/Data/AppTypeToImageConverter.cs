/*
 * Maps a sharing app type to its invite icon. Email, Facebook, Text and Twitter each have their
 * own icon, and Picker gets the "more" icon.
 */
namespace Dorladex.Data
{
    using Dorladex.Apps;
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    class AppTypeToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            switch ((AppType)value)
            {
                case AppType.Email: return new MBImage("Images/invites_mail");
                case AppType.Facebook: return new MBImage("Images/invites_facebook");
                case AppType.Text: return new MBImage("Images/invites_text");
                case AppType.Twitter: return new MBImage("Images/invites_twitter");
                case AppType.Picker: return new MBImage("Images/invites_more");
            }
            // Any AppType without a case returns null; ConvertBack throws, so the converter suits
            // one-way bindings only.
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
