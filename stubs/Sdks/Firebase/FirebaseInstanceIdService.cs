// Stand-in for Firebase's FirebaseInstanceIdService (Firebase.Iid), the base of
// Dorladex.Messaging.Google.FirebaseMessagingIdProvider. No Firebase service issues tokens here: a token is handed
// to the app as the "token" extra of the INSTANCE_ID_EVENT Intent that starts the service, which stores it in
// FirebaseInstanceId and calls OnTokenRefresh.
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Iid
{
	public class FirebaseInstanceIdService : Service
	{
		private const string InstanceIdEvent = "com.google.firebase.INSTANCE_ID_EVENT";

		public virtual void OnTokenRefresh()
		{
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent != null && intent.Action == InstanceIdEvent)
			{
				FirebaseInstanceId.Instance.Token = intent.GetStringExtra("token");
				OnTokenRefresh();
			}

			return StartCommandResult.NotSticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}
	}
}
