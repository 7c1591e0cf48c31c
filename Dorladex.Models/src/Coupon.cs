/*
 * Holds one coupon's fields as properties that raise PropertyChanged on change, plus Expired,
 * which is worked out from Expiration against the current UTC time. Merge copies an update through
 * the setters inside a tracker and says whether anything changed. Clone is a Merge into a new
 * instance, and CompareTo orders coupons for display.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A credit the user can pay eligible bills with. Equality uses Id only; coupons sort by
    /// expiration, the soonest first, and coupons without one last.
    /// </summary>
    public class Coupon : Model, IComparable<Coupon>, IEquatable<Coupon>, IMergeable<Coupon>, ICloneable<Coupon>
    {
        private string id;
        private string name;
        private string description;
        private string logoId;
        private CouponStatus status;
        private decimal? amount;
        private DateTime? expiration;
        private CouponEligibleBill[] eligibleBills;

        public Coupon()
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

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string LogoId
        {
            get { return logoId; }
            set
            {
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public CouponStatus Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public decimal? Amount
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

        public DateTime? Expiration
        {
            get { return expiration; }
            set
            {
                if (expiration != value)
                {
                    expiration = value;
                    OnPropertyChanged("Expiration");
                    // Expired is derived from Expiration, so its listeners are told as well.
                    OnPropertyChanged("Expired");
                }
            }
        }

        public CouponEligibleBill[] EligibleBills
        {
            get
            {
                // A null array is replaced by an empty one on first read, so callers can enumerate
                // without a null check.
                if (eligibleBills == null)
                    eligibleBills = new CouponEligibleBill[0];
                return eligibleBills;
            }
            set
            {
                // Raises no PropertyChanged, so listeners and the Merge tracker see no change from
                // a new array; the reference is stored as given.
                eligibleBills = value;
            }
        }

        /// <summary>
        /// True once the expiration time has passed; a coupon without one never expires.
        /// </summary>
        public bool Expired
        {
            get
            {
                if (!expiration.HasValue)
                    return false;
                // Only a Local time is converted; Utc and Unspecified values are compared with
                // UtcNow as they are, so an Unspecified expiration is read as UTC.
                var expires = expiration.Value.Kind == DateTimeKind.Local ? expiration.Value.ToUniversalTime() : expiration.Value;
                // Uses <=, so a coupon counts as expired from the exact expiration instant on.
                return expires <= DateTime.UtcNow;
            }
        }

        public int CompareTo(Coupon other)
        {
            if (other == null)
                return 1;
            if (Expiration.HasValue != other.Expiration.HasValue)
                return Expiration.HasValue ? -1 : 1;
            // Here both coupons have an expiration or neither does. Nullable.Compare returns 0 for
            // two nulls, and for two dates it compares their ticks without regard to Kind, unlike
            // Expired.
            int result = Nullable.Compare(Expiration, other.Expiration);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Coupon other)
        {
            if (other == null)
                return false;
            // Id alone decides equality, so coupons that differ in amount or status are still
            // equal.
            return string.Equals(Id, other.Id);
        }

        public Coupon Clone()
        {
            var clone = new Coupon();
            // The clone gets the same EligibleBills array reference, not a copy, since Merge
            // assigns it as is.
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Coupon update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Name = update.Name;
                Description = update.Description;
                LogoId = update.LogoId;
                Status = update.Status;
                Amount = update.Amount;
                Expiration = update.Expiration;
                EligibleBills = update.EligibleBills;
                // EligibleBills is set without raising a change, so an update that differs only in
                // its eligible bills makes this return false.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
