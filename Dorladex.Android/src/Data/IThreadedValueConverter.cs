/*
 * Value converter with the same Convert and ConvertBack signatures, plus events declared for
 * finished conversion and back-conversion.
 */
using System;
using System.Globalization;

namespace Dorladex.Data {
	internal interface IThreadedValueConverter {
		event EventHandler ValueConverted;
		event EventHandler ValueConvertedBack;
		
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}
}
