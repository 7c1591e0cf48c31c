/*
 * Turns a BiometricsType into localized display names from Dorladex.Resources.Strings, choosing by
 * platform. On iOS every name follows the type through ToName, while on other platforms
 * ToAuthenticationName and ToShortName return fixed fingerprint strings whatever the type.
 */
namespace Dorladex.Authentication
{
    public static class BiometricsTypeExtensions
    {
        public static string ToAuthenticationName(this BiometricsType type)
        {
            if (DeviceInfo.IsIOS)
                return type.ToName();

            return Dorladex.Resources.Strings.BiometricsNameFingerprintAuthentication;
        }

        public static string ToName(this BiometricsType type)
        {
            switch (type)
            {
                case BiometricsType.Fingerprint:
                    if (DeviceInfo.IsIOS)
                        return Dorladex.Resources.Strings.BiometricsNameTouchId;

                    return Dorladex.Resources.Strings.BiometricsNameYourFingerprints;

                case BiometricsType.Face:
                    return Dorladex.Resources.Strings.BiometricsNameFaceId;
                default:
                    // Any type other than Fingerprint or Face yields null, and on iOS
                    // ToAuthenticationName and ToShortName pass that null straight through.
                    return null;
            }
        }

        public static string ToShortName(this BiometricsType type)
        {
            if (DeviceInfo.IsIOS)
                return type.ToName();

            return Dorladex.Resources.Strings.BiometricsNameFingerprint;
        }
    }
}
