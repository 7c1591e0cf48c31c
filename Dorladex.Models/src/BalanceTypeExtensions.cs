namespace Dorladex.Models
{
    public static class BalanceTypeExtensions
    {
        /// <summary>
        /// A suggested balance is one the user has not added yet.
        /// </summary>
        public static bool IsSuggestion(this BalanceType type)
        {
            return type == BalanceType.CrateConnectSuggestion || (type >= BalanceType.MerchantSuggestion && type <= BalanceType.DorladexSuggestion);
        }
    }
}
