// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.Content (FileProvider).
using System;
using System.Linq;
using Android.Content;

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content URI for a file: content://authority/root/path (the provider's root path).</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var path = file.AbsolutePath.TrimStart('/');
            return Android.Net.Uri.Parse("content://" + authority + "/root/" + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)));
        }
    }
}
