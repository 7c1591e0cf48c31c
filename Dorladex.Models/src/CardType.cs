namespace Dorladex.Models
{
    public enum CardType
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        CreditCard,
        CurrencyCard,
        DebitCard,
        GiftCard,
    }
}
