/*
 * Intent action names for Google Cloud Messaging registration, message receipt, retry, and
 * register or unregister requests. Also includes the Android system actions broadcast after this
 * app's package is replaced and after the device boots.
 */
namespace Dorladex.Messaging.Google
{
	internal static class GoogleCloudMessagingActions
	{
		public const string Registration = "com.google.android.c2dm.intent.REGISTRATION";
		public const string Receive = "com.google.android.c2dm.intent.RECEIVE";
		public const string Retry = "com.google.android.gcm.intent.RETRY";
		public const string Register = "com.google.android.c2dm.intent.REGISTER";
		public const string Unregister = "com.google.android.c2dm.intent.UNREGISTER";
		public const string PackageReplaced = "android.intent.action.MY_PACKAGE_REPLACED";
		public const string BootCompleted = "android.intent.action.BOOT_COMPLETED";
	}
}
