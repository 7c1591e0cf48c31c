// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Gms.Ads.Identifier
// (AdvertisingIdClient: an id made once per device).
using System;
using Android.Content;
using Android.OS;

namespace Android.Gms.Ads.Identifier
{
    /// <summary>The advertising id of Google Play services: made once per device (data folder) and kept there.</summary>
    public class AdvertisingIdClient : Java.Lang.Object
    {
        public sealed class Info : Java.Lang.Object
        {
            internal Info(string id, bool limit)
            {
                Id = id;
                IsLimitAdTrackingEnabled = limit;
            }

            public string Id { get; }
            public bool IsLimitAdTrackingEnabled { get; }
        }

        public static Info GetAdvertisingIdInfo(Context context)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                throw new Java.Lang.IllegalStateException("Calling this from your main thread can lead to deadlock");
            }

            var path = System.IO.Path.Combine(Android.App.Application.DataRoot, ".device", "advertising_id");

            lock (typeof(AdvertisingIdClient))
            {
                if (!System.IO.File.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    System.IO.File.WriteAllText(path, Guid.NewGuid().ToString());
                }

                return new Info(System.IO.File.ReadAllText(path).Trim(), false);
            }
        }
    }
}
