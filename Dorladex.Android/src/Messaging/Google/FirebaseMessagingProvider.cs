/*
 * Receives Firebase Cloud Messaging pushes through a service registered for the MESSAGING_EVENT
 * action. It converts each RemoteMessage into event args and passes them, with this service as
 * sender, to the application's messaging component.
 */
using Firebase.Messaging;
using Android.App;

namespace Dorladex.Messaging.Google
{
    [Service(Name = "com.dorladex.android.FirebaseMessagingProvider")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    internal class FirebaseMessagingProvider : FirebaseMessagingService
    {
        public FirebaseMessagingProvider()
        {}

        public override void OnMessageReceived(RemoteMessage message) 
        {
            MessagingMessageReceivedEventArgs args = MessagingMessageReceivedEventArgs.FromRemoteMessage(message);
            DorladexApplication.Current.Messaging.OnProviderMessageReceived(this, args);            
        }
    }
}
