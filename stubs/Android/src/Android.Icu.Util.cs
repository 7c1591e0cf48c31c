// Stands in for Mono.Android: Android.Icu.Util (Currency, TimeZone).

namespace Android.Icu.Util
{
    /// <summary>
    /// Holds only the short and long styles, while ICU's TimeZone also has generic, GMT and
    /// location display styles.
    /// </summary>
    public enum TimeZoneNameStyle
    {
        Short = 0,
        Long = 1,
    }

    public class Currency : Java.Lang.Object
    {
        private Currency(string code)
        {
            CurrencyCode = code;
        }

        public string CurrencyCode { get; }

        public static Currency GetInstance(Java.Util.Locale locale)
        {
            var java = Java.Util.Currency.GetInstance(locale);
            return java == null ? null : new Currency(java.CurrencyCode);
        }
    }

    public abstract class TimeZone : Java.Lang.Object
    {
        public static TimeZone Default
        {
            get { return new Wrapped(Java.Util.TimeZone.Default); }
        }

        public abstract string ID { get; }

        public abstract string GetDisplayName(bool daylight, TimeZoneNameStyle style);

        private sealed class Wrapped : TimeZone
        {
            private readonly Java.Util.TimeZone zone;

            public Wrapped(Java.Util.TimeZone zone)
            {
                this.zone = zone;
            }

            public override string ID { get { return zone.ID; } }

            public override string GetDisplayName(bool daylight, TimeZoneNameStyle style)
            {
                return zone.GetDisplayName(daylight, style == TimeZoneNameStyle.Short ? Java.Util.TimeZoneStyle.Short : Java.Util.TimeZoneStyle.Long);
            }
        }
    }
}
