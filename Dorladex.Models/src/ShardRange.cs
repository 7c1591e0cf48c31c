/*
 * Models one calendar month of shards, keyed by Year and Month and flagged as past, current or
 * future. InRange first filters a shard by hidden state and type, then sizes the month's date
 * window from the flags and tests the shard's display date against it. Ordering and equality look
 * only at the month's first day in UTC. Clone builds on Merge, which merges the shard collections
 * and copies the scalar fields.
 */
using System;
using System.Globalization;
using Dorladex.Models.Core;
using Dorladex.Utilities;

namespace Dorladex.Models
{
    public class ShardRange : Model, IComparable<ShardRange>, IEquatable<ShardRange>, IMergeable<ShardRange>, ICloneable<ShardRange>
    {
        private int month;
        private int year;
        private bool isPast;
        private bool isFuture;
        private bool isCurrent;
        private ShardCollection shards;

        public ShardRange()
        {
        }

        public int Month
        {
            get { return this.month; }
            set
            {
                if (this.month != value)
                {
                    this.month = value;
                    base.OnPropertyChanged ("Month");
                }
            }
        }

        public int Year
        {
            get { return this.year; }
            set
            {
                if (this.year != value)
                {
                    this.year = value;
                    base.OnPropertyChanged ("Year");
                }
            }
        }

        public bool IsPast
        {
            get { return this.isPast; }
            set
            {
                if (this.isPast != value)
                {
                    this.isPast = value;
                    base.OnPropertyChanged ("IsPast");
                }
            }
        }

        public bool IsFuture
        {
            get { return this.isFuture; }
            set
            {
                if (this.isFuture != value)
                {
                    this.isFuture = value;
                    base.OnPropertyChanged ("IsFuture");
                }
            }
        }

        public bool IsCurrent
        {
            get { return this.isCurrent; }
            set
            {
                if (this.isCurrent != value)
                {
                    this.isCurrent = value;
                    base.OnPropertyChanged ("IsCurrent");
                }
            }
        }

        /// <summary>
        /// Created lazily, so reads never return null; after a null is assigned, the next read
        /// creates a new empty collection.
        /// </summary>
        public ShardCollection Shards
        {
            get
            {
                if (this.shards == null)
                {
                    this.shards = new ShardCollection ();
                }

                return this.shards;
            }

            set { this.shards = value; }
        }

        /// <summary>
        /// Uses invariant digits and no zero padding, so month 3 yields an _3 suffix, not _03.
        /// </summary>
        public static string GetId(int year, int month)
        {
            return year.ToString (CultureInfo.InvariantCulture) + "_" + month.ToString (CultureInfo.InvariantCulture);
        }

        public bool InRange(Shard shard)
        {
            return this.InRange (shard, DateTime.Today, TimeZoneInfo.Local, true);
        }

        public bool InRange(Shard shard, DateTime today, TimeZoneInfo timeZone, bool includeAdjacentShards)
        {
            if (shard == null)
            {
                throw new ArgumentNullException ("shard");
            }

            // Month must be 1 to 12 and Year 1 to 9999, or this constructor throws, even for
            // hidden shards.
            DateTime rangeMinimum = new DateTime (this.Year, this.Month, 1);
            DateTime rangeExclusiveMaximum = rangeMinimum.AddMonths (1);

            if (shard.Hidden)
            {
                return false;
            }

            // Unsynced, Syncing and Synced shards ignore their own date and show in any non-future
            // range whose first day is on or after today's GetMonthOf value.
            if (shard.Type == ShardType.Unsynced || shard.Type == ShardType.Syncing || shard.Type == ShardType.Synced)
            {
                return today.GetMonthOf () <= rangeMinimum && !this.IsFuture;
            }

            // ProofsValid shards show only in the range whose first day equals today's GetMonthOf
            // value, whatever the flags.
            if (shard.Type == ShardType.ProofsValid)
            {
                return today.GetMonthOf () == rangeMinimum;
            }

            if (shard.Type == ShardType.Paystub || shard.Type == ShardType.Suggestion)
            {
                if (this.IsFuture)
                {
                    return false;
                }
            }

            // A past range keeps only the types that IsPastAllowed lets stay in a past month.
            if (this.IsPast && !shard.Type.IsPastAllowed (shard.BillPaidPaymentPendingConfirmed))
            {
                return false;
            }

            // Only one branch applies, checked in this order: a future range drops its upper bound
            // but keeps the 1st as its minimum; adjacent mode adds 14 days on each side; a current
            // range gets 7 days past month end; a past range keeps the exact month. For month 3 in
            // adjacent mode, the window runs from 14 days before the 1st of month 3 to just before
            // 14 days after the 1st of month 4.
            if (this.IsFuture)
            {
                rangeExclusiveMaximum = DateTime.MaxValue;
            }
            else if (includeAdjacentShards)
            {
                rangeMinimum = rangeMinimum.AddDays (-14.0);
                rangeExclusiveMaximum = rangeExclusiveMaximum.AddDays (14.0);
            }
            else if (this.IsCurrent)
            {
                rangeExclusiveMaximum = rangeExclusiveMaximum.AddDays (7.0);
            }

            // Only shards that passed the type checks above reach here, so Unsynced, Syncing,
            // Synced and ProofsValid shards never have DisplayDate read.
            DateTime displayDate = shard.DisplayDate.Value;

            if (displayDate.IsNowOrSoon ())
            {
                displayDate = today;
            }
            else if ((displayDate.GetDateOf ()) != displayDate)
            {
                // Reached when the value differs from its own GetDateOf result; it is converted
                // into the given time zone before the window test.
                displayDate = TimeZoneInfo.ConvertTime (displayDate, timeZone);
            }

            if (shard.Type == ShardType.UnpaidBill || shard.Type == ShardType.ReminderBill ||
                shard.Type == ShardType.Billstub)
            {
                // Overdue bills move to today: a bill due on the 3rd, checked on the 10th, lands
                // in the range holding today rather than in its due month.
                if (displayDate < today)
                {
                    displayDate = today;
                }
            }

            return displayDate >= rangeMinimum && displayDate < rangeExclusiveMaximum;
        }

        public int CompareTo(ShardRange other)
        {
            if (other == null)
            {
                return 1;
            }

            // Only Year and Month count, so ranges that differ just in flags or shards compare and
            // test as equal.
            return this.GetSortDate ().CompareTo (other.GetSortDate ());
        }

        public bool Equals(ShardRange other)
        {
            if (other == null)
            {
                return false;
            }

            return this.GetSortDate ().Equals (other.GetSortDate ());
        }

        public ShardRange Clone()
        {
            ShardRange clone = new ShardRange ();
            clone.Merge (this);
            return clone;
        }

        public bool Merge(ShardRange update)
        {
            if (update == null)
            {
                throw new ArgumentNullException ("update");
            }

            bool changed = false;

            // Shard changes are merged outside the tracker, so they reach the result through this
            // flag, not through ChangeCount.
            if (this.Shards.Merge (update.Shards))
            {
                changed = true;
            }

            using (ModelPropertyChangedTracker tracker = base.GetTracker ())
            {
                this.Month = update.Month;
                this.Year = update.Year;
                this.IsPast = update.IsPast;
                this.IsFuture = update.IsFuture;
                this.IsCurrent = update.IsCurrent;

                changed |= tracker.ChangeCount > 0;
            }

            return changed;
        }

        private DateTime GetSortDate()
        {
            return DateTimeUtility.CreateUtc (this.Year, this.Month, 1);
        }
    }
}
