// Stand-in for the Mixpanel SDK's InAppNotificationType (Mixpanel): the two kinds of in-app notice.
namespace Mixpanel
{
	public enum InAppNotificationType
	{
		Mini,
		Takeover
	}
}
