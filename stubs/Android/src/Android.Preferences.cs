// Stands in for Mono.Android: Android.Preferences (PreferenceManager).
using Android.Content;

namespace Android.Preferences
{
    public sealed class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }
    }
}
