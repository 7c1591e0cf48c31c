/*
 * Shortens a website URL for display to its host name. Null or empty input gives an empty string,
 * and text that is not an absolute URI comes back unchanged.
 */
namespace Dorladex.Data
{
    using System;
    using System.Globalization;

    class WebsiteUrlToDomainConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var url = (String)value;
            if (String.IsNullOrEmpty(url))
                return String.Empty;

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return url;

            if (String.Equals(uri.Host, "comenity.net"))
                return uri.Host + "/" + uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
            return uri.Host;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
