/*
 * Forwards the two Amazon messaging broadcasts, accepted only from senders holding the SEND
 * permission, to AmazonDeviceMessagingProvider.Run. Run takes a wake lock and starts the service
 * with the intent.
 */
using Android.App;
using Android.Content;

namespace Dorladex.Messaging.Amazon
{
	[BroadcastReceiver(Name = "com.dorladex.android.AmazonDeviceMessagingReceiver", Permission = "com.amazon.device.messaging.permission.SEND")]
	[IntentFilter(new string[] {"com.amazon.device.messaging.intent.RECEIVE"}, Categories = new string[] {"@PACKAGE_NAME@"})]
	[IntentFilter(new string[] {"com.amazon.device.messaging.intent.REGISTRATION"}, Categories = new string[] {"@PACKAGE_NAME@"})]
	internal sealed class AmazonDeviceMessagingReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			AmazonDeviceMessagingProvider.Run(context, intent);
			SetResult(Result.Ok, null, null);
		}
	}
}
