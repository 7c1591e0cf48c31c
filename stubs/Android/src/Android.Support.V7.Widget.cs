// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V7.Widget (AppCompatEditText).
using Android.Content;

namespace Android.Support.V7.Widget
{
    public class AppCompatEditText : Android.Widget.EditText
    {
        public AppCompatEditText(Context context)
            : base(context)
        {
        }
    }
}
