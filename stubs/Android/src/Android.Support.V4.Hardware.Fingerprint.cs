// Stands in for the Android support libraries and Google Play services (Xamarin.Android.Support.*,
// Xamarin.GooglePlayServices.*), inside the Mono.Android stand-in: Android.Support.V4.Hardware.Fingerprint
// (FingerprintManagerCompat: the device's fingerprint sensor).
using Android.Content;
using Android.OS;

namespace Android.Support.V4.Hardware.Fingerprint
{
    /// <summary>
    /// The device's fingerprint sensor. ANDROID_FINGERPRINTS gives how many fingers are enrolled (none when
    /// unset); an authentication waits for the device to touch the sensor (Touch) or for its cancellation.
    /// </summary>
    public sealed class FingerprintManagerCompat : Java.Lang.Object
    {
        private static Pending current;

        private FingerprintManagerCompat()
        {
        }

        private sealed class Pending
        {
            public AuthenticationCallback Callback;
            public Handler Handler;
            public CryptoObject Crypto;
        }

        /// <summary>The end of the app's process: its authentication is cancelled.</summary>
        internal static void EndProcess()
        {
            current = null;
        }

        public static FingerprintManagerCompat From(Context context)
        {
            return new FingerprintManagerCompat();
        }

        public bool IsHardwareDetected
        {
            get { return true; }
        }

        public bool HasEnrolledFingerprints
        {
            get { return int.TryParse(System.Environment.GetEnvironmentVariable("ANDROID_FINGERPRINTS"), out var count) && count > 0; }
        }

        public void Authenticate(CryptoObject crypto, int flags, Android.Support.V4.OS.CancellationSignal cancel, AuthenticationCallback callback, Handler handler)
        {
            var handlerToUse = handler ?? new Handler(Looper.MainLooper);

            if (cancel != null && cancel.IsCanceled)
            {
                return;
            }

            if (!HasEnrolledFingerprints)
            {
                handlerToUse.Post(() => callback.OnAuthenticationError(11, new Java.Lang.String("No fingerprints enrolled.")));
                return;
            }

            var pending = new Pending { Callback = callback, Handler = handlerToUse, Crypto = crypto };
            current = pending;

            cancel?.SetOnCancel(() =>
            {
                if (current == pending)
                {
                    current = null;
                    handlerToUse.Post(() => callback.OnAuthenticationError((int)Android.Hardware.Fingerprints.FingerprintState.ErrorCanceled, new Java.Lang.String("Fingerprint operation canceled.")));
                }
            });
        }

        /// <summary>A finger on the sensor: an enrolled one authenticates (and ends the request), another fails it.</summary>
        internal static bool Touch(bool enrolledFinger)
        {
            var pending = current;

            if (pending == null)
            {
                return false;
            }

            if (enrolledFinger)
            {
                current = null;
                pending.Handler.Post(() => pending.Callback.OnAuthenticationSucceeded(new AuthenticationResult(pending.Crypto)));
            }
            else
            {
                pending.Handler.Post(() => pending.Callback.OnAuthenticationFailed());
            }

            return true;
        }

        public sealed class CryptoObject : Java.Lang.Object
        {
        }

        public sealed class AuthenticationResult : Java.Lang.Object
        {
            internal AuthenticationResult(CryptoObject crypto)
            {
                CryptoObject = crypto;
            }

            public CryptoObject CryptoObject { get; }
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString) { }
            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString) { }
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
            public virtual void OnAuthenticationFailed() { }
        }
    }
}
