/*
 * Wraps a bound ObservableCollection<T> in a LimitedObservableCollection whose
 * MaximumNumberOfItems comes from the binding parameter.
 */
namespace Dorladex.Data
{
    using Dorladex.Collections;
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;

    class LimitedDataSourceConverter<T> : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var collection = value as ObservableCollection<T>;
            if (collection == null)
                return null;
            // parameter must be a boxed Int32, or the unboxing cast throws; a value that is not an
            // ObservableCollection<T> has already returned null.
            return new LimitedObservableCollection<T>(collection) { MaximumNumberOfItems = (Int32)parameter };
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
