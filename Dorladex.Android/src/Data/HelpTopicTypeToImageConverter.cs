/*
 * Maps a help topic type to its cell icon. Faq, GettingStarted and NewFeature have their own
 * icons; the default branch sends every other value to the news icon, so Convert never returns
 * null.
 */
namespace Dorladex.Data
{
    using Dorladex.Controls;
    using Dorladex.Models;
    using System;
    using System.Globalization;

    class HelpTopicTypeToImageConverter : IValueConverter
    {
        public HelpTopicTypeToImageConverter()
        { }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            switch ((HelpTopicType)value)
            {
                case HelpTopicType.Faq: return new MBImage("Images/cell_icon_questions");
                case HelpTopicType.GettingStarted: return new MBImage("Images/cell_icon_start");
                case HelpTopicType.NewFeature: return new MBImage("Images/cell_icon_feature");
                // Any type without a case, including one added later, shows the news icon until it
                // is given its own case.
                default: return new MBImage("Images/cell_icon_news");
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
