namespace Dorladex.Models
{
    /// <summary>
    /// The suggestion types from MerchantSuggestion to DorladexSuggestion stay together and last: callers test them as a range.
    /// </summary>
    public enum BalanceType
    {
        Other,
        Checking,
        Savings,
        Credit,
        Debit,
        Paypal,
        PaypalCredit,
        Investment,
        Securities,
        Health,
        Insurance,
        Expense,
        Reward,
        CorporateAccessCard,
        CorporatePurchaseCard,
        CorporateTravelCard,
        CustodialAccessCard,
        CustodialTravelCard,
        LearningCenter,
        Announcement,
        ProofValid,
        ProofsValid,
        CrateConnectSuggestion,
        MerchantSuggestion,
        ServiceSuggestion,
        UserSuggestion,
        DorladexSuggestion,
    }
}
