// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Renderscripts (RSRuntimeException).

namespace Android.Renderscripts
{
    public class RSRuntimeException : Java.Lang.RuntimeException
    {
        public RSRuntimeException(string message) : base(message) { }
    }
}
