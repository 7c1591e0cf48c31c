// Stand-in for the Facebook SDK's ShareLinkContent and its Builder (Xamarin.Facebook.Share.Model): the link that
// Dorladex.Apps.AppService shares through ShareDialog.
using Android.Net;

namespace Xamarin.Facebook.Share.Model
{
	public sealed class ShareLinkContent
	{
		private ShareLinkContent(Uri contentUrl)
		{
			ContentUrl = contentUrl;
		}

		public Uri ContentUrl { get; }

		public sealed class Builder
		{
			private Uri contentUrl;

			public Builder SetContentUrl(Uri contentUrl)
			{
				this.contentUrl = contentUrl;
				return this;
			}

			public ShareLinkContent Build()
			{
				return new ShareLinkContent(contentUrl);
			}
		}
	}
}
