/*
 * Binder returned from the Amazon provider's OnBind, so a bound client can reach the provider
 * instance directly.
 */
using Android.OS;

namespace Dorladex.Messaging
{
	internal class MessagingProviderBinder : Binder
	{
		private readonly IMessagingProvider provider;

		public MessagingProviderBinder(IMessagingProvider provider)
		{
			this.provider = provider;
		}

		public IMessagingProvider GetProvider()
		{
			return this.provider;
		}
	}
}
