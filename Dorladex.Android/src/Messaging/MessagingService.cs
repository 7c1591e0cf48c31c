/*
 * Fronts the push messaging providers for the app. On Amazon Fire devices it binds the Amazon
 * provider service; otherwise it reports the Firebase token itself. Register and Unregister calls
 * made before the provider connects are remembered in two flags and replayed by
 * OnProviderConnected. Provider events, raised on background threads, are re-raised through this
 * class's own events via the SynchronizationContext captured at construction. The constructor must
 * therefore run where SynchronizationContext.Current is set.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Dorladex.Logging;
using Dorladex.Threading;

namespace Dorladex.Messaging
{
	public sealed class MessagingService
	{
		private readonly Context context;
		private readonly SynchronizationContext syncCtx;
		private readonly MessagingProviderConnection connection;

		private IMessagingProvider provider;
		private bool pendingRegister;
		private bool pendingUnregister;
		private DorladexLogger logger;

		public MessagingService(Context context, DorladexLogger logger)
		{
			this.connection = new MessagingProviderConnection(this);
			this.context = context;
			this.logger = logger;
			this.syncCtx = SynchronizationContext.Current;

			Initialize();
		}

		public event EventHandler<MessagingRegisteredEventArgs> Registered;
		public event EventHandler<MessagingMessageReceivedEventArgs> MessageReceived;
		public event EventHandler<MessagingRegistrationRequiredEventArgs> RegistrationRequired;

		public void Register()
		{
			logger.LogInfo("MessagingService", "Register() called, provider={0}", provider);

			if (provider != null)
			{
				provider.Register();
			}
			else
			{
                if (DeviceInfo.IsAmazonFire)
                {
                    // Only the most recent request is kept: a Register after an Unregister cancels
                    // the pending unregister, and the reverse also holds.
                    pendingRegister = true;
                    pendingUnregister = false;
                }
                else
                {
                    // Without a bound provider, the current Firebase token is reported at once. An
                    // empty token leaves ErrorCode as MB_NOT_READY, while a present one turns it
                    // into SUCCESS.
                    MessagingRegisteredEventArgs args = new MessagingRegisteredEventArgs(FirebaseInstanceId.Instance.Token, "MB_NOT_READY");
                    OnProviderRegistered(this, args);
                }
            }
		}

		public void Unregister()
		{
			logger.LogInfo("MessagingService", "Unregister() called, provider={0}", provider);

			if (provider != null)
			{
				provider.Unregister();
			}
			else
			{
				pendingUnregister = true;
				pendingRegister = false;
			}
		}

		private void Initialize()
		{
			if (DeviceInfo.IsAmazonFire)
			{
				logger.LogInfo("MessagingService", "Binding AmazonDeviceMessagingProvider");
				// AutoCreate starts the service if needed; the provider arrives later through
				// MessagingProviderConnection.OnServiceConnected.
				context.BindService(new Intent(context, typeof(Messaging.Amazon.AmazonDeviceMessagingProvider)), connection, Bind.AutoCreate);
			}
		}

		internal void OnProviderConnected(IMessagingProvider provider)
		{
			logger.LogInfo("MessagingService", "OnProviderConnected({0}); PendingRegister={1}, PendingUnregister={2}", provider, pendingRegister, pendingUnregister);
			this.provider = provider;
			// Subscribing here and unsubscribing in OnProviderDisconnected keeps one set of
			// handlers attached per connected provider.
			this.provider.Registered += OnProviderRegistered;
			this.provider.MessageReceived += OnProviderMessageReceived;
			this.provider.RegistrationRequired += OnProviderRegistrationRequired;

			// Replays a request made before the connection; at most one of the two flags is set.
			if (pendingRegister)
			{
				pendingRegister = false;
				this.provider.Register();
			}

			if (pendingUnregister)
			{
				pendingUnregister = false;
				this.provider.Unregister();
			}
		}

		internal void OnProviderDisconnected()
		{
			logger.LogInfo("MessagingService", "OnProviderDisconnected()");

			if (provider != null)
			{
				this.provider.Registered -= OnProviderRegistered;
				this.provider.MessageReceived -= OnProviderMessageReceived;
				this.provider.RegistrationRequired -= OnProviderRegistrationRequired;
				provider = null;
			}
		}

		public void OnProviderRegistered(object sender, MessagingRegisteredEventArgs e)
		{
			logger.LogInfo("MessagingService", "OnProviderRegistered()");

			// Post runs the handler later on the captured context, so Registered may fire after
			// this method returns.
			syncCtx.Post(() =>
			{
				var handler = Registered;
				if (handler != null)
					handler(this, e);
			});
		}

		internal void OnProviderMessageReceived(object sender, MessagingMessageReceivedEventArgs e)
		{
			logger.LogInfo("MessagingService", "OnProviderMessageReceived()");

			syncCtx.Post(() =>
			{
				var handler = MessageReceived;
				if (handler != null)
					handler(this, e);
			});
		}

		private void OnProviderRegistrationRequired(object sender, MessagingRegistrationRequiredEventArgs e)
		{
			logger.LogInfo("MessagingService", "OnProviderMessageReceived()");

			syncCtx.Post(() =>
			{
				var handler = RegistrationRequired;
				if (handler != null)
					handler(this, e);
			});
		}
	}

	public sealed class MessagingRegisteredEventArgs : EventArgs
	{
		/// <summary>
		/// For example, ("abc", null) gives ErrorCode SUCCESS and RegistrationId abc, while (null,
		/// "MB_NOT_READY") gives that error code and a null id.
		/// </summary>
		public MessagingRegisteredEventArgs(string registrationId, string errorCode)
		{
			if (string.IsNullOrEmpty(registrationId))
			{
				this.ErrorCode = errorCode;
			}
			else
			{
				this.ErrorCode = "SUCCESS";
				this.RegistrationId = registrationId;
			}
		}

		public string RegistrationId { get; private set; }

		public string ErrorCode { get; private set; }
	}
}
