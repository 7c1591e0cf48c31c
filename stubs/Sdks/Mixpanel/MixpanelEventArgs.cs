// Stand-in for the Mixpanel SDK's MixpanelEventArgs (Mixpanel): what Mixpanel.Updated carries, read by
// Dorladex.Marketing.MarketingServiceBase.
using System;

namespace Mixpanel
{
	public class MixpanelEventArgs : EventArgs
	{
		public InAppNotification[] Notifications { get; }
	}
}
