/*
 * Maps a boolean to a button style: true gives the theme style and false the gray one. The value
 * is cast directly, so it must be a boolean.
 */
using System;
using System.Globalization;
using Dorladex.Controls;
namespace Dorladex.Data
{
    internal class ButtonPanelDefaultToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
				return MBButtonStyle.Theme;
            }

			return MBButtonStyle.Gray;
        }

        public object ConvertBack(object values, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
