namespace Dorladex.Models
{
    /// <summary>
    /// All and the four balance tabs come first, in the order the tabs are shown. Cash and Loans are the
    /// tab pivot's names of the BankPrepaid and Loan tabs (BalanceShardTypePivot), the same values.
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
        Cash = BankPrepaid,
        CreditAndOutstanding = 9,
        Loans = Loan,
        Organizational = 11,
        Outstanding,
    }
}
