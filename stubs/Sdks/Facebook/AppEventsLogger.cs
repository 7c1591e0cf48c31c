// Stand-in for the Facebook SDK's AppEventsLogger (Xamarin.Facebook.AppEvents), which
// Dorladex.Analytics.AnalyticsService logs app events with. No Facebook service is reached: each event is written
// to the Android log.
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Xamarin.Facebook.AppEvents
{
	public class AppEventsLogger
	{
		private const string Tag = "AppEventsLogger";

		private AppEventsLogger()
		{
		}

		public static AppEventsLogger NewLogger(Context context)
		{
			return new AppEventsLogger();
		}

		/// <summary>
		/// Reports that the app was activated, under the application name set in FacebookSdk.
		/// </summary>
		public static void ActivateApp(Application application)
		{
			Log.Debug(Tag, "fb_mobile_activate_app: " + (FacebookSdk.ApplicationName ?? application.PackageName));
		}

		public void LogEvent(string eventName)
		{
			Log.Debug(Tag, eventName);
		}

		public void LogEvent(string eventName, Bundle parameters)
		{
			Log.Debug(Tag, eventName + " " + string.Join(", ", parameters.KeySet().Select(key => key + "=" + parameters.Get(key))));
		}
	}
}
