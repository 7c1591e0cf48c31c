namespace Dorladex.Data
{
    using Dorladex.Models;
    using System;
    using System.Globalization;

    /// <summary>
    /// A suggested bill's date as month and day, e.g. "Jan 5"; no date shows an en dash.
    /// </summary>
    class BillShardDateToSuggestionDateConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var date = (DateTime?)value;
            if (date.IsEmpty())
                return "–";
            return date.Value.ToDisplayTime().ToString("MMM d", culture);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
