// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.Util (ObjectsCompat).

namespace Android.Support.V4.Util
{
    public sealed class ObjectsCompat : Java.Lang.Object
    {
        public static new bool Equals(object a, object b)
        {
            return object.Equals(a, b);
        }
    }
}
