/*
 * Models one balance with its amounts and sync history as a change-notifying object whose setters
 * notify only on real changes. Merge overwrites every field from an update inside a change tracker
 * and reports whether anything changed. Clone reuses Merge on a fresh instance. GetPoints turns
 * the stored history array into a new observable list sorted by sync time.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One balance of a biller or account as last synced, with the history of its earlier values.
    /// Equality uses Id only; balances sort by display name.
    /// </summary>
    public class Balance : Model, IComparable<Balance>, IEquatable<Balance>, IMergeable<Balance>, ICloneable<Balance>
    {
        private string id;
        private string name;
        private string displayName;
        private BalanceType type;
        /// <summary>
        /// Null is kept distinct from zero, and Merge copies values as they are, so an update with
        /// a null amount clears the existing one.
        /// </summary>
        private decimal? available;
        private decimal? outstanding;
        private decimal? credit;
        private DateTime synced;
        /// <summary>
        /// Stored in whatever order it arrives; only GetPoints sorts it.
        /// </summary>
        private BalancePoint[] points;

        public Balance()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public BalanceType Type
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

        public decimal? Available
        {
            get { return available; }
            set
            {
                if (available != value)
                {
                    available = value;
                    OnPropertyChanged("Available");
                }
            }
        }

        public decimal? Outstanding
        {
            get { return outstanding; }
            set
            {
                if (outstanding != value)
                {
                    outstanding = value;
                    OnPropertyChanged("Outstanding");
                }
            }
        }

        public decimal? Credit
        {
            get { return credit; }
            set
            {
                if (credit != value)
                {
                    credit = value;
                    OnPropertyChanged("Credit");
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

        public BalancePoint[] Points
        {
            get { return points; }
            set
            {
                // This is a reference comparison. A new array with the same contents still counts
                // as a change, while the same array changed in place does not.
                if (points != value)
                {
                    points = value;
                    OnPropertyChanged("Points");
                }
            }
        }

        /// <summary>
        /// The balance's history as a new collection, the oldest value first.
        /// </summary>
        public ObservableCollection<BalancePoint> GetPoints()
        {
            // A missing history gives an empty collection, never null.
            if (points == null)
                return new ObservableCollection<BalancePoint>();
            // OrderBy is stable, so points with the same Synced keep their array order; the stored
            // array itself stays unsorted.
            return new ObservableCollection<BalancePoint>(points.OrderBy(p => p.Synced));
        }

        public int CompareTo(Balance other)
        {
            if (other == null)
                return 1;
            // Names are compared ordinally and case-insensitively, with a null name before any
            // other. Names equal apart from case, such as "Visa" and "VISA", fall back to the Id.
            int result = string.Compare(DisplayName, other.DisplayName, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Balance other)
        {
            if (other == null)
                return false;
            // Only the Id decides equality, so two snapshots of the same balance with different
            // amounts are equal.
            return string.Equals(Id, other.Id);
        }

        public Balance Clone()
        {
            var clone = new Balance();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Balance update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // The result is true when the tracker saw at least one setter change a value; merging
            // an identical balance returns false.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Name = update.Name;
                DisplayName = update.DisplayName;
                Type = update.Type;
                Available = update.Available;
                Outstanding = update.Outstanding;
                Credit = update.Credit;
                Synced = update.Synced;
                // The array reference is shared, not copied, so a clone and its source point at
                // the same history array.
                Points = update.Points;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
