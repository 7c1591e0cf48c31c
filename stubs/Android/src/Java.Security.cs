// Stands in for Mono.Android: Java.Security (SecureRandom).

namespace Java.Security
{
    /// <summary>A source of random bytes for TLS set-up (the system's cryptographic generator).</summary>
    public class SecureRandom : Java.Lang.Object
    {
        public void NextBytes(byte[] bytes)
        {
            System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
        }
    }
}
