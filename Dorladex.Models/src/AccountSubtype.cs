/*
 * Kinds of bank and card account; GetAccountType treats Unknown, None, NotDefined and Unspecified
 * as unknown, the four checking and savings kinds as Bank, and the rest as Card.
 */
namespace Dorladex.Models
{
    public enum AccountSubtype
    {
        Unknown,
        Checking,
        Savings,
        CheckingOrSavings,
        AmericanExpress,
        CommercialChecking,
        CreditCard,
        CreditCardAmex,
        CurrencyCard,
        DebitCard,
        Discover,
        GiftCard,
        MasterCard,
        None,
        NotDefined,
        PayPal,
        PrepaidCard,
        Square,
        Universal,
        Unspecified,
        Visa,
    }
}
