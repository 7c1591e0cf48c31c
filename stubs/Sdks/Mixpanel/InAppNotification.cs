// Stand-in for the Mixpanel SDK's InAppNotification (Mixpanel): an in-app notice, which
// Dorladex.Marketing.MarketingServiceBase turns into a MarketingNotification.
namespace Mixpanel
{
	public class InAppNotification
	{
		public uint Id { get; }

		public InAppNotificationType Type { get; }

		public string Title { get; }

		public string Body { get; }

		public string ImageUrl { get; }

		public string CallToAction { get; }

		public string CallToActionUrl { get; }
	}
}
