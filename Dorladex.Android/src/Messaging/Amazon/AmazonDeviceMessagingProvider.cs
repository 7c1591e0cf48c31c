/*
 * Runs Amazon Device Messaging work as an IntentService and turns registration and message
 * broadcasts into Registered and MessageReceived events. A broadcast reaches it through Run, which
 * holds a partial wake lock until OnHandleIntent, on the service's background thread, has finished
 * the intent. Consumers get this instance by binding, because OnBind hands out a
 * MessagingProviderBinder wrapping it. Messages that arrive while the static registered flag is
 * false are queued. They are replayed after the next registration report, or dropped when
 * unregistration is reported.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

using Dorladex.Logging;

namespace Dorladex.Messaging.Amazon
{
	[Service(Name = "com.dorladex.android.AmazonDeviceMessagingProvider")]
	internal class AmazonDeviceMessagingProvider : IntentService, IMessagingProvider
	{
		/// <summary>
		/// Guards creation and release of the shared wake lock between the static Run and the
		/// worker thread.
		/// </summary>
		private static readonly object syncRoot;
		private static PowerManager.WakeLock wakeLock;
		private readonly IBinder binder;
		private DorladexLogger logger;
		/// <summary>
		/// Static so that intents queued by one service instance survive until a later instance
		/// sees a registration.
		/// </summary>
		private static Queue<Intent> queue;
		private static bool registered;

		static AmazonDeviceMessagingProvider()
		{
			AmazonDeviceMessagingProvider.syncRoot = new object();
			AmazonDeviceMessagingProvider.queue = new Queue<Intent>();
		}

		public AmazonDeviceMessagingProvider()
			: base("Dorladex Service")
		{
			this.binder = new MessagingProviderBinder(this);
			this.logger = DorladexApplication.Current.Client.Logger;
		}

		public event EventHandler<MessagingRegisteredEventArgs> Registered;

		public event EventHandler<MessagingMessageReceivedEventArgs> MessageReceived;

		public event EventHandler<MessagingRegistrationRequiredEventArgs> RegistrationRequired;

		public static void Run(Context context, Intent intent)
		{
			lock (syncRoot)
			{
				if (AmazonDeviceMessagingProvider.wakeLock == null)
				{
					// Created once and reused for every later broadcast.
					AmazonDeviceMessagingProvider.wakeLock = PowerManager.FromContext(context).NewWakeLock(WakeLockFlags.Partial, "AmazonDeviceMessagingProvider");
				}
			}

			// Acquired before the service starts so the device stays awake until OnHandleIntent
			// runs; its finally block releases it.
			AmazonDeviceMessagingProvider.wakeLock.Acquire();
			intent.SetClass(context, typeof(AmazonDeviceMessagingProvider));
			context.StartService(intent);
		}

		public void Register()
		{
			Context context = ApplicationContext;
			
			Intent registerIntent = new Intent("com.amazon.device.messaging.intent.REGISTER");
			registerIntent.SetPackage("com.amazon.device.messaging");
			// The PendingIntent lets the messaging service identify the calling app.
			registerIntent.PutExtra("app", PendingIntent.GetBroadcast(context, 0, new Intent(), 0));
			context.StartService(registerIntent);
		}

		public void Unregister()
		{
			Context context = ApplicationContext;
			
			Intent unregisterIntent = new Intent("com.amazon.device.messaging.intent.UNREGISTER");
			unregisterIntent.SetPackage("com.amazon.device.messaging");
			unregisterIntent.PutExtra("app", PendingIntent.GetBroadcast(context, 0, new Intent(), 0));
			context.StartService(unregisterIntent);
		}

		public override IBinder OnBind(Intent intent)
		{
			return binder;
		}

		protected override void OnHandleIntent(Intent intent)
		{
			try
			{
				Context context = ApplicationContext;
				string action = intent.Action;

				switch (action)
				{
					case "com.amazon.device.messaging.intent.REGISTRATION":
						OnRegistration(context, intent);
						break;

					case "com.amazon.device.messaging.intent.RECEIVE":
						OnMessage(context, intent);
						break;
				}
			}
			finally
			{
				// Release happens even when handling throws, and the IsHeld check skips a lock
				// that is not held.
				lock (AmazonDeviceMessagingProvider.syncRoot)
				{
					if (wakeLock != null && wakeLock.IsHeld)
					{
						wakeLock.Release();
					}
				}
			}
		}

		private void OnRegistration(Context context, Intent intent)
		{
			bool unregistered = intent.GetBooleanExtra("unregistered", false);
			string registrationId = intent.GetStringExtra("registration_id");
			string error = intent.GetStringExtra("error");

			// An explicit unregistered flag, or a report with neither an id nor an error, counts
			// as unregistration. Anything else, an error included, is passed on as a registration.
			if (unregistered)
			{
				OnUnregistered();
			}
			else if (registrationId != null || error != null)
			{
				OnRegistered(registrationId, error);
			}
			else
			{
				OnUnregistered();
			}
		}

		private void OnUnregistered()
		{
			AmazonDeviceMessagingProvider.registered = false;

			if (queue.Count > 0)
			{
				logger.LogInfo("AmazonDeviceMessagingProvider", "OnUnregistered(), emptying queue. Count={0}", queue.Count);
				queue.Clear();
			}
		}

		private void OnRegistered(string registrationId, string error)
		{
			AmazonDeviceMessagingProvider.registered = true;

			MessagingRegisteredEventArgs args = new MessagingRegisteredEventArgs(registrationId, error);
			EventHandler<MessagingRegisteredEventArgs> handler = Registered;
			if (handler != null)
				handler(this, args);

			if (queue.Count > 0)
			{
				logger.LogInfo("AmazonDeviceMessagingProvider", "OnRegistered(), emptying queue. Count={0}", queue.Count);
			
				// Each queued intent goes through OnHandleIntent again; because registered is now
				// true, its message is raised instead of requeued.
				while (queue.Count > 0)
				{
					OnHandleIntent(queue.Dequeue());
				}
			}
		}

		private void OnMessage(Context context, Intent intent)
		{
			// For example, a RECEIVE intent that arrives before any REGISTRATION report is kept in
			// queue, and no event is raised for it yet.
			if (!registered)
			{
				logger.LogWarning("AmazonDeviceMessagingProvider", "Attempting to OnMessage() while this.registered=false. Queueing notification.");
				queue.Enqueue(intent);
				return;
			}

			MessagingMessageReceivedEventArgs args = MessagingMessageReceivedEventArgs.FromIntent(intent);
			EventHandler<MessagingMessageReceivedEventArgs> handler = MessageReceived;
			if (handler != null)
				handler(this, args);
		}
	}
}
