// Stands in for Mono.Android: Android.Nfc (NfcAdapter: this device has no NFC).
using Android.Content;

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object
    {
        private NfcAdapter()
        {
        }

        /// <summary>The device has no NFC hardware.</summary>
        public static NfcAdapter GetDefaultAdapter(Context context)
        {
            return null;
        }
    }
}
