namespace Dorladex
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Dollar amounts as the app shows them, always in US format whatever the device's region.
    /// </summary>
    public static class DecimalExtensions
    {
        private static readonly CultureInfo UsCulture = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// Amounts from this size up are shortened by ToCurrencyUsdTruncated when no threshold is
        /// given.
        /// </summary>
        private const decimal DefaultTruncationThreshold = 10000m;

        /// <summary>
        /// With cents: $1,234.50, and -$5.00 for a negative amount.
        /// </summary>
        public static string ToCurrencyUsd(this decimal value)
        {
            return value.ToString("C2", UsCulture);
        }

        /// <summary>
        /// Cents only when there are any: $25 but $25.50.
        /// </summary>
        public static string ToCurrencyUsdShort(this decimal value)
        {
            return value == decimal.Truncate(value) ? value.ToString("C0", UsCulture) : value.ToCurrencyUsd();
        }

        /// <summary>
        /// In dollars, never rounded: $1,234 but $1,234.50 (an autopay amount is shown with it as it will be debited).
        /// </summary>
        public static string ToCurrencyUsdDollars(this decimal value)
        {
            return value.ToCurrencyUsdShort();
        }

        public static string ToCurrencyUsdTruncated(this decimal value, bool includeCents = true)
        {
            return value.ToCurrencyUsdTruncated(DefaultTruncationThreshold, includeCents);
        }

        /// <summary>
        /// An amount of at least threshold (either sign) is cut to one decimal of thousands,
        /// millions or billions ($12.3K, $1.5M); a smaller one is shown with its cents, or cut to
        /// whole dollars when includeCents is false. Digits are dropped, never rounded up, so the
        /// text never claims more than the amount.
        /// </summary>
        public static string ToCurrencyUsdTruncated(this decimal value, decimal threshold, bool includeCents)
        {
            var size = Math.Abs(value);
            if (size >= threshold && size >= 1000m)
            {
                string suffix;
                decimal unit;
                if (size >= 1000000000m)
                {
                    unit = 1000000000m;
                    suffix = "B";
                }
                else if (size >= 1000000m)
                {
                    unit = 1000000m;
                    suffix = "M";
                }
                else
                {
                    unit = 1000m;
                    suffix = "K";
                }
                var shortened = decimal.Truncate(value / unit * 10m) / 10m;
                return shortened.ToString("$#,0.#;-$#,0.#", UsCulture) + suffix;
            }

            return includeCents ? value.ToCurrencyUsd() : decimal.Truncate(value).ToString("C0", UsCulture);
        }

        /// <summary>
        /// A fraction as a percentage with up to two decimals: 0.025 gives 2.5%.
        /// </summary>
        public static string ToPercentage(this decimal value)
        {
            return (value * 100m).ToString("0.##", UsCulture) + "%";
        }
    }
}
