namespace Dorladex.Data
{
    using MarkdownSharp;
    using System;
    using System.Globalization;

    /// <summary>
    /// Turns Markdown text into HTML markup for a web view; null gives no markup.
    /// </summary>
    class MarkdownToMarkupConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var text = value as String;
            if (text == null)
                return null;
            return new Markdown().Transform(text);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
