// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.Widget (NestedScrollView).
using Android.Content;

namespace Android.Support.V4.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context)
            : base(context)
        {
        }
    }
}
