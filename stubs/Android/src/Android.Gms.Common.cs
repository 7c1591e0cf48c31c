// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Gms.Common (Google Play services
// exceptions).
using Android.Content;

namespace Android.Gms.Common
{
    public sealed class GooglePlayServicesNotAvailableException : Java.Lang.Exception
    {
        public GooglePlayServicesNotAvailableException(int errorCode)
            : base("Google Play services not available")
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    public class GooglePlayServicesRepairableException : Java.Lang.Exception
    {
        public GooglePlayServicesRepairableException(int connectionStatusCode, string msg, Intent intent)
            : base(msg)
        {
            ConnectionStatusCode = connectionStatusCode;
            Intent = intent;
        }

        public int ConnectionStatusCode { get; }
        public Intent Intent { get; }
    }
}
