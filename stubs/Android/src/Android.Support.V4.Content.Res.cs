// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.Content.Res
// (ResourcesCompat).
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content.Res
{
    public sealed class ResourcesCompat : Java.Lang.Object
    {
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme)
        {
            return res.GetDrawable(id, theme);
        }
    }
}
