// Stands in for Mono.Android: Android.Text.Format (DateFormat).
using Android.Content;

namespace Android.Text.Format
{
    public class DateFormat : Java.Lang.Object
    {
        public static bool Is24HourFormat(Context context)
        {
            // This stub reads the culture's time pattern. Android reads the user's 12/24-hour
            // setting first.
            return !global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t");
        }
    }
}
