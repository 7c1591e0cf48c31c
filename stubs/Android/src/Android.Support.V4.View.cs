// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.View (GestureDetectorCompat,
// ViewCompat).
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
    public sealed class GestureDetectorCompat : Java.Lang.Object
    {
        private readonly GestureDetector detector;

        public GestureDetectorCompat(Context context, GestureDetector.IOnGestureListener listener)
        {
            detector = new GestureDetector(context, listener);
        }

        public bool IsLongpressEnabled
        {
            get { return detector.IsLongpressEnabled; }
            set { detector.IsLongpressEnabled = value; }
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            return detector.OnTouchEvent(e);
        }
    }

    public class ViewCompat : Java.Lang.Object
    {
        public static void PostOnAnimation(Android.Views.View view, Java.Lang.IRunnable action)
        {
            view.PostOnAnimation(action);
        }
    }
}
