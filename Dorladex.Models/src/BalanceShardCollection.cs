/*
 * A keyed collection of balance shards, each identified by its Id string.
 */
namespace Dorladex.Models
{
    public class BalanceShardCollection : ModelCollection<BalanceShard>
    {
        public BalanceShardCollection()
        {
        }

        protected override string GetId(BalanceShard item)
        {
            return item.Id;
        }
    }
}
