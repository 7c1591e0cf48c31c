// Stands in for Mono.Android: Android.Hardware.Fingerprints (fingerprint states).

namespace Android.Hardware.Fingerprints
{
    public enum FingerprintState
    {
        ErrorHwUnavailable = 1,
        ErrorUnableToProcess = 2,
        ErrorTimeout = 3,
        ErrorNoSpace = 4,
        ErrorCanceled = 5,
        ErrorLockout = 7,
        ErrorVendor = 8,
        ErrorLockoutPermanent = 9,
        ErrorUserCanceled = 10,
    }
}
