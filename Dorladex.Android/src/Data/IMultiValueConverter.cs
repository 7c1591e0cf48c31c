/*
 * Converts several source values into one target value, and converts one value back into several.
 */
using System;
using System.Globalization;

namespace Dorladex.Data {
  internal interface IMultiValueConverter {
    object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
    object[] ConvertBack(object values, Type targetType, object parameter, CultureInfo culture);
  }
}
