/*
 * Trait values 0 to 3 without a Flags attribute, so compare them with equality.
 */
namespace Dorladex.Models
{
    public enum ProofTraits
    {
        None = 0,
        Numeric = 1,
        Email = 2,
        Phone = 3
    }
}
