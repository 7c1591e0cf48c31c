// Stands in for Mono.Android: Java.Util (Locale, TimeZone, Currency, Properties over .NET's globalization).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Java.Util
{
    /// <summary>
    /// Unlike Java's Locale, which accepts any language and country strings, this stub builds a
    /// .NET culture from them, so a name .NET does not know can throw here.
    /// </summary>
    public sealed class Locale : Java.Lang.Object
    {
        private readonly CultureInfo culture;

        private Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public Locale(string language, string country)
            : this(CultureInfo.GetCultureInfo(string.IsNullOrEmpty(country) ? language : language + "-" + country))
        {
        }

        /// <summary>The process's current culture; an invariant culture reads as en_US, Android's fallback.</summary>
        public static Locale Default
        {
            get
            {
                var current = CultureInfo.CurrentCulture;
                return new Locale(string.IsNullOrEmpty(current.Name) ? CultureInfo.GetCultureInfo("en-US") : current);
            }
        }

        public string Language
        {
            get { return culture.TwoLetterISOLanguageName; }
        }

        public string Country
        {
            get
            {
                var name = culture.Name;
                var dash = name.LastIndexOf('-');
                // Everything after the last dash is taken as the country, so a culture named with
                // a script but no region, such as zh-Hans, yields HANS, where Java gives an empty
                // country.
                return dash < 0 ? string.Empty : name.Substring(dash + 1).ToUpperInvariant();
            }
        }

        internal CultureInfo Culture
        {
            get { return culture; }
        }

        public override string ToString()
        {
            return Country.Length == 0 ? Language : Language + "_" + Country;
        }
    }

    public enum TimeZoneStyle
    {
        Short = 0,
        Long = 1,
    }

    public abstract class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default
        {
            get { return new SystemTimeZone(TimeZoneInfo.Local); }
        }

        public abstract string ID { get; }

        public abstract string GetDisplayName(bool daylight, TimeZoneStyle style);

        private sealed class SystemTimeZone : TimeZone
        {
            private readonly TimeZoneInfo zone;

            public SystemTimeZone(TimeZoneInfo zone)
            {
                this.zone = zone;
            }

            public override string ID
            {
                get { return TimeZoneInfo.TryConvertWindowsIdToIanaId(zone.Id, out var iana) ? iana : zone.Id; }
            }

            /// <summary>The short form is the GMT offset (GMT+02:00); the long form the zone's own name.</summary>
            public override string GetDisplayName(bool daylight, TimeZoneStyle style)
            {
                if (style == TimeZoneStyle.Long)
                {
                    return daylight ? zone.DaylightName : zone.StandardName;
                }

                // Daylight time adds a fixed hour here, while Java adds the zone's own daylight
                // saving amount.
                var offset = zone.BaseUtcOffset + (daylight && zone.SupportsDaylightSavingTime ? TimeSpan.FromHours(1) : TimeSpan.Zero);
                return "GMT" + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
            }
        }
    }

    public sealed class Currency : Java.Lang.Object
    {
        private Currency(string code)
        {
            CurrencyCode = code;
        }

        public string CurrencyCode { get; }

        /// <summary>The currency of the locale's country; null for a locale without a country.</summary>
        public static Currency GetInstance(Locale locale)
        {
            if (string.IsNullOrEmpty(locale.Country))
            {
                return null;
            }

            return new Currency(new RegionInfo(locale.Country).ISOCurrencySymbol);
        }
    }

    /// <summary>
    /// Values sit in one dictionary with no chained defaults to fall back on. A null value is
    /// stored, where Java's Hashtable-based Properties throws.
    /// </summary>
    public class Properties : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetProperty(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }

        public string GetProperty(string key, string defaultValue)
        {
            return GetProperty(key) ?? defaultValue;
        }

        public Java.Lang.Object SetProperty(string key, string value)
        {
            values.TryGetValue(key, out var old);
            values[key] = value;
            return old;
        }
    }
}
