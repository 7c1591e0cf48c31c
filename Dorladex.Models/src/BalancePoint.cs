/*
 * One point of a balance history: an amount and its sync time, both notifying only on real
 * changes. It has no identity, ordering or merge of its own; Balance.GetPoints orders points by
 * Synced.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One value of a balance's history and when it was synced.
    /// </summary>
    public class BalancePoint : Model
    {
        /// <summary>
        /// Non-nullable, so a point always has an amount, zero by default.
        /// </summary>
        private decimal amount;
        private DateTime synced;

        public BalancePoint()
        {
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        public DateTime Synced
        {
            get { return synced; }
            set
            {
                if (synced != value)
                {
                    synced = value;
                    OnPropertyChanged("Synced");
                }
            }
        }
    }
}
