namespace Dorladex.Models
{
    public enum AccountSubtype
    {
        Unknown,
        AmericanExpress,
        Checking,
        CheckingOrSavings,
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
        Savings,
        Square,
        Universal,
        Unspecified,
        Visa,
    }
}
