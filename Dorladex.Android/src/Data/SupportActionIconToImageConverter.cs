/*
 * Maps a support message action icon to its image: Attachment, Info, Share and Star each have one,
 * and any other value yields null. ConvertBack throws, so bindings must run from source to target
 * only.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class SupportActionIconToImageConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            switch ((MessageActionIcon)value)
            {
                case MessageActionIcon.Attachment: return new MBImage("Images/support_attachment");
                case MessageActionIcon.Info: return new MBImage("Images/support_info");
                case MessageActionIcon.Share: return new MBImage("Images/support_share");
                case MessageActionIcon.Star: return new MBImage("Images/support_star");
            }
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
