namespace Dorladex.Models
{
    /// <summary>
    /// All and the four balance tabs come first, in the order the tabs are shown.
    /// </summary>
    public enum BalanceShardRangeType
    {
        None,
        All,
        BankPrepaid,
        Credit,
        Loan,
        Other,
        Available,
        Card,
        Cash,
        CreditAndOutstanding,
        Loans,
        Organizational,
        Outstanding,
    }
}
