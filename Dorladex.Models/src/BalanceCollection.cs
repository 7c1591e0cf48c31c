/*
 * A keyed collection of balances, each identified by its Id string.
 */
namespace Dorladex.Models
{
    public class BalanceCollection : ModelCollection<Balance>
    {
        public BalanceCollection()
        {
        }

        protected override string GetId(Balance item)
        {
            return item.Id;
        }
    }
}
