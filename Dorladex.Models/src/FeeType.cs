/*
 * Fee kinds, numbered by declaration order from Convenience (0) to SmallBiller (7).
 */
namespace Dorladex.Models
{
    public enum FeeType
    {
        Convenience,
        Tax,
        Late,
        InsufficientFunds,
        Other,
        Card,
        Prism,
        SmallBiller
    }
}
