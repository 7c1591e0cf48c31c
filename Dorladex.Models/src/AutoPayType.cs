namespace Dorladex.Models
{
    public enum AutoPayType
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        Biller,
        BillerBank,
        BillerCard,
        BillerSkip,
        LinkedAccount,
        Mark,
        MarkAsPaid,
        Prism,
        UpdateCardCredentialsRqd,
    }
}
