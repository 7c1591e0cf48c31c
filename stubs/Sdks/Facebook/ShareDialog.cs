// Stand-in for the Facebook SDK's ShareDialog (Xamarin.Facebook.Share.Widget), which Dorladex.Apps.AppService shares
// links with. As the SDK does without the Facebook app, a link is shared through Facebook's web share page, opened
// from the activity.
using Android.App;
using Android.Content;
using Java.Lang;
using Xamarin.Facebook.Share.Model;

namespace Xamarin.Facebook.Share.Widget
{
	public class ShareDialog
	{
		private const string WebShareUrl = "https://www.facebook.com/sharer/sharer.php?u=";

		private readonly Activity activity;

		public ShareDialog(Activity activity)
		{
			this.activity = activity;
		}

		/// <summary>
		/// Links can always be shown, through the web page; no other content is shared here.
		/// </summary>
		public static bool CanShow(Class contentType)
		{
			return contentType.Name == Class.FromType(typeof(ShareLinkContent)).Name;
		}

		public void Show(ShareLinkContent content)
		{
			var url = WebShareUrl + System.Uri.EscapeDataString(content.ContentUrl?.ToString() ?? string.Empty);
			activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
		}
	}
}
