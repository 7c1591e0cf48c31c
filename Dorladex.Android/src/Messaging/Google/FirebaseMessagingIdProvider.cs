/*
 * Reacts to Firebase instance id token refreshes by reading the current token and passing it
 * straight to the app's MessagingService, which raises Registered on its captured context.
 */
using Android.App;
using Firebase.Iid;

namespace Dorladex.Messaging.Google
{
    [Service(Name = "com.dorladex.android.FirebaseMessagingIdProvider")]
    [IntentFilter(new string[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	class FirebaseMessagingIdProvider : FirebaseInstanceIdService
    {
		private Logging.DorladexLogger logger;

		public FirebaseMessagingIdProvider()
		{
			this.logger = DorladexApplication.Current.Client.Logger;
		}

		public override void OnTokenRefresh()
        {
            var registrationId = FirebaseInstanceId.Instance.Token;
			logger.LogInfo("FirebaseMessagingProvider", "Token updated");
            // No error code is supplied, so an empty token yields a null ErrorCode.
            MessagingRegisteredEventArgs args = new MessagingRegisteredEventArgs(registrationId, null);
            DorladexApplication.Current.Messaging.OnProviderRegistered(this, args);
        }
    }
}
