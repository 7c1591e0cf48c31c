/*
 * Biometric kinds, with None first as the enum's default zero value.
 */
namespace Dorladex.Authentication {
    public enum BiometricsType {
        None,
        Fingerprint,
        Face,
    }
}
