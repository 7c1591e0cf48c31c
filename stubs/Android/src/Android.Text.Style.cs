// Stands in for Mono.Android: Android.Text.Style (spans).
using Android.Graphics;

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }
    }
}
