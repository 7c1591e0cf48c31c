/*
 * Collection of Shard models whose GetId override returns each item's Id string.
 */
namespace Dorladex.Models
{
    public class ShardCollection : ModelCollection<Shard>
    {
        public ShardCollection()
        {
        }

        protected override string GetId(Shard item)
        {
            return item.Id;
        }
    }
}
