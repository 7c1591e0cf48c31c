/*
 * Selects a BalanceShardRangeType for the balance shards to fetch.
 */
namespace Dorladex.Models.Requests
{
    public class GetBalanceShardsRequest
    {
        public BalanceShardRangeType Type { get; set; }
    }
}
