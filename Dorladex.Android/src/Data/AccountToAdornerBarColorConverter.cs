namespace Dorladex.Data
{
    using Dorladex.Controls;
    using System;
    using System.Globalization;

    /// <summary>
    /// Adorner bar of an account row from AttentionRequired, Warning and IsUnread, in that order
    /// of priority; with none set the bar is transparent.
    /// </summary>
    class AccountToAdornerBarColorConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if ((Boolean)values[0])
                return Colors.TableViewAdornerBarError;
            if ((Boolean)values[1])
                return Colors.TableViewAdornerBarWarning;
            if ((Boolean)values[2])
                return Colors.TableViewAdornerBarUnread;
            return Colors.Transparent;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
