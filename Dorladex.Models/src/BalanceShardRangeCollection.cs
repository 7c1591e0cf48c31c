using System.Linq;

namespace Dorladex.Models
{
    /// <summary>
    /// The balance tabs, one range per type.
    /// </summary>
    public class BalanceShardRangeCollection : SortedObservableCollection<BalanceShardRange>
    {
        public BalanceShardRangeCollection()
        {
        }

        public BalanceShardRange GetByType(BalanceShardRangeType type)
        {
            return this.FirstOrDefault(r => r.Type == type);
        }
    }
}
