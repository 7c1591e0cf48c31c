/*
 * Kinds of account funding; None, Credit and Virtual pick the same payment type.
 */
namespace Dorladex.Models
{
    public enum AccountFundingType
    {
        None,
        Credit,
        Debit,
        Prepaid,
        Virtual,
    }
}
