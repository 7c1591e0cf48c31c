/*
 * After the device boots, starts the Amazon messaging service through Run, with its wake lock,
 * only on Amazon Fire devices; other devices just acknowledge the broadcast.
 */
using Android.App;
using Android.Content;
using Dorladex.Messaging.Amazon;

namespace Dorladex.Messaging
{
	[BroadcastReceiver(Name = "com.dorladex.android.MessagingProviderBootReceiver")]
	[IntentFilter(new string[] { Intent.ActionBootCompleted })]
	internal sealed class MessagingProviderBootReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			if (DeviceInfo.IsAmazonFire)
			{
				AmazonDeviceMessagingProvider.Run(context, intent);
			}

			SetResult(Result.Ok, null, null);
		}
	}
}
