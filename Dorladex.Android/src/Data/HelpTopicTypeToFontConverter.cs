/*
 * Picks the font for a help topic: FAQ topics use the normal font, and every other topic type uses
 * the medium-large one.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class HelpTopicTypeToFontConverter : IValueConverter
    {
        public HelpTopicTypeToFontConverter()
        { }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value throws on this cast because HelpTopicType is not nullable.
            var type = (HelpTopicType)value;
            if (type == HelpTopicType.Faq)
                return Fonts.FontNormal;
            return Fonts.FontMediumLarge;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
