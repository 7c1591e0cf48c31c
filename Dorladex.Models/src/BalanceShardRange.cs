/*
 * Groups the shards shown under one balance tab with the tab's type. Merge first merges the shard
 * collections and then the type under a change tracker, returning true if either changed. Clone
 * runs the same Merge into a new range.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// The balances of one tab of the home screen's balance view. There is one range per type, so
    /// ordering and equality use the type alone.
    /// </summary>
    public class BalanceShardRange : Model, IComparable<BalanceShardRange>, IEquatable<BalanceShardRange>, IMergeable<BalanceShardRange>, ICloneable<BalanceShardRange>
    {
        private BalanceShardRangeType type;
        private BalanceShardCollection shards;

        public BalanceShardRange()
        {
        }

        public BalanceShardRangeType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public BalanceShardCollection Shards
        {
            get
            {
                // Created on first read, even after the setter was given null, so Merge and
                // callers never see null. The setter replaces the collection without raising
                // PropertyChanged.
                if (shards == null)
                    shards = new BalanceShardCollection();
                return shards;
            }
            set
            {
                shards = value;
            }
        }

        /// <summary>
        /// The cache key of a range, the name of its type.
        /// </summary>
        public static string GetId(BalanceShardRangeType type)
        {
            // Aliased values such as Cash and BankPrepaid are the same number and so give the same
            // key.
            return type.ToString();
        }

        public int CompareTo(BalanceShardRange other)
        {
            if (other == null)
                return 1;
            // Orders by the enum's numeric value, not by the tab position that GetOrder returns.
            return Type.CompareTo(other.Type);
        }

        public bool Equals(BalanceShardRange other)
        {
            if (other == null)
                return false;
            return Type == other.Type;
        }

        public BalanceShardRange Clone()
        {
            var clone = new BalanceShardRange();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(BalanceShardRange update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // Reading update.Shards creates an empty collection on the update if it had none.
            bool changed = Shards.Merge(update.Shards);
            using (var tracker = GetTracker())
            {
                Type = update.Type;
                // The shard result and the type result are OR-ed, so a change in either makes
                // Merge return true.
                changed |= tracker.ChangeCount > 0;
            }
            return changed;
        }
    }
}
