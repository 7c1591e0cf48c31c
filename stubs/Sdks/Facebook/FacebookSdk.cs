// Stand-in for the Facebook SDK's FacebookSdk (Xamarin.Facebook): the SDK-wide settings, of which
// Dorladex.Analytics.AnalyticsService sets the application name that app events are reported under.
namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public static string ApplicationName { get; set; }
	}
}
