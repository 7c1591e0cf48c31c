/*
 * Converts one value to a target type and back again, given a parameter and a culture.
 */
using System;
using System.Globalization;

namespace Dorladex.Data {
  internal interface IValueConverter {
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
  }
}
