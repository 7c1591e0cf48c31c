// Stand-in for the Mixpanel SDK's InAppNotification (Mixpanel): an in-app notice, which
// Dorladex.Marketing.MarketingServiceBase turns into a MarketingNotification; Mixpanel.CheckForUpdates reads them from
// a file.
namespace Mixpanel
{
	public class InAppNotification
	{
		public uint Id { get; init; }

		public InAppNotificationType Type { get; init; }

		public string Title { get; init; }

		public string Body { get; init; }

		public string ImageUrl { get; init; }

		public string CallToAction { get; init; }

		public string CallToActionUrl { get; init; }
	}
}
