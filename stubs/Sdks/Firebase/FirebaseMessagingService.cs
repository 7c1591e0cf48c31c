// Stand-in for Firebase Cloud Messaging's FirebaseMessagingService (Firebase.Messaging), the base of
// Dorladex.Messaging.Google.FirebaseMessagingProvider. No Firebase service is reached: a push arrives as the
// MESSAGING_EVENT Intent that starts the service, its extras being the message's data.
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Service
	{
		private const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent != null && intent.Action == MessagingEvent)
			{
				OnMessageReceived(new RemoteMessage(intent.Extras ?? new Bundle()));
			}

			return StartCommandResult.NotSticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}
	}
}
