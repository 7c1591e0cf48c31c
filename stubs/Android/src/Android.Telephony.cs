// Stands in for Mono.Android: Android.Telephony (TelephonyManager).
using Android.Content;

namespace Android.Telephony
{
    public enum PhoneType
    {
        None = 0,
        Gsm = 1,
        Cdma = 2,
        Sip = 3,
    }

    /// <summary>The device's telephony: a GSM phone whose network operator ANDROID_OPERATOR names (none when unset).</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager()
        {
        }

        public static TelephonyManager FromContext(Context context)
        {
            return context.GetSystemService(Context.TelephonyService) as TelephonyManager;
        }

        public PhoneType PhoneType
        {
            get { return PhoneType.Gsm; }
        }

        public string NetworkOperatorName
        {
            get { return global::System.Environment.GetEnvironmentVariable("ANDROID_OPERATOR") ?? string.Empty; }
        }
    }
}
