/*
 * Intent action names for Amazon Device Messaging: registration, message receipt, and register and
 * unregister requests.
 */
namespace Dorladex.Messaging.Amazon
{
	internal static class AmazonDeviceMessagingActions
	{
		public const string Registration = "com.amazon.device.messaging.intent.REGISTRATION";
		public const string Receive = "com.amazon.device.messaging.intent.RECEIVE";
		public const string Register = "com.amazon.device.messaging.intent.REGISTER";
		public const string Unregister = "com.amazon.device.messaging.intent.UNREGISTER";		
	}
}
