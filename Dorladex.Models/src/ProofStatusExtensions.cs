/*
 * IsVisible returns false only for Unverified and Valid; every other ProofStatus, including
 * unlisted integers, is visible.
 */
namespace Dorladex.Models
{
    public static class ProofStatusExtensions
    {
        public static bool IsVisible(this ProofStatus status)
        {
            switch (status)
            {
                case ProofStatus.Unverified:
                case ProofStatus.Valid:
                    return false;
            }
            return true;
        }
    }
}
