/*
 * MessagingService passes this connection to BindService. It casts the returned binder to
 * MessagingProviderBinder to hand the provider to its parent, and tells the parent when the
 * provider goes away.
 */
using System;
using Android.Content;
using Android.OS;

namespace Dorladex.Messaging
{
	internal class MessagingProviderConnection : Java.Lang.Object, IServiceConnection
	{
		private readonly MessagingService parent;

		public MessagingProviderConnection(MessagingService parent)
		{
			this.parent = parent;
		}

		public void OnServiceConnected(ComponentName name, IBinder binder)
		{
			MessagingProviderBinder providerBinder = (MessagingProviderBinder)binder;
			parent.OnProviderConnected(providerBinder.GetProvider());
		}

		public void OnServiceDisconnected(ComponentName name)
		{
			parent.OnProviderDisconnected();
		}
	}
}
