/*
 * Verification states of a proof, from None (0) to Valid (4).
 */
namespace Dorladex.Models
{
    public enum ProofStatus
    {
        None,
        Unverified,
        Invalid,
        Missing,
        Valid,
    }
}
