namespace Dorladex.Models
{
    public static class BalanceShardRangeTypeExtensions
    {
        /// <summary>
        /// The position of the range's tab, left to right; the animation between two tabs moves
        /// the way this order says. Types without a tab of their own sort after the tabs.
        /// </summary>
        public static int GetOrder(this BalanceShardRangeType type)
        {
            switch (type)
            {
                case BalanceShardRangeType.All:
                    return 0;
                case BalanceShardRangeType.BankPrepaid:
                    return 1;
                case BalanceShardRangeType.Credit:
                    return 2;
                case BalanceShardRangeType.Loan:
                    return 3;
                case BalanceShardRangeType.Other:
                    return 4;
                default:
                    return 5;
            }
        }
    }
}
