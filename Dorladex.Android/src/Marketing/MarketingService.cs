/*
 * Supplies the Android-specific Mixpanel instance to the shared marketing service, building it
 * from the application context and the given token.
 */
using Dorladex.Logging;
using DroidApplication = Android.App.Application;

namespace Dorladex.Marketing
{
	public class MarketingService : MarketingServiceBase
	{
		private DorladexClient client;
		private DorladexLogger logger;

		public MarketingService(DorladexClient client, DorladexLogger logger)
			: base(client, logger)
		{
			this.client = client;
			this.logger = logger;
		}

		protected override Mixpanel.Mixpanel CreateMixpanelInstance(string token)
		{
			// Any exception during creation is logged and turned into null. The base class then
			// returns before attaching handlers or setting the identity, so marketing stays
			// inactive.
			try
			{
				return Mixpanel.Mixpanel.GetInstance(DroidApplication.Context, token);
			}
			catch (System.Exception ex)
			{
				logger.LogException("MarketingService", ex, "Failed to initialize Mixpanel.");

				return null;
			}
		}
	}
}
