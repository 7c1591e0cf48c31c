namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Row text from the item, IsPassword and IsPasswordMasked: a masked password shows one bullet
    /// per character.
    /// </summary>
    class TextToMaskedPasswordConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            var text = values[0] == null ? null : values[0].ToString();
            if (text != null && (Boolean)values[1] && (Boolean)values[2])
                return new String('\u2022', text.Length);
            return text;
        }

        public Object[] ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
