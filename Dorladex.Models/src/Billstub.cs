/*
 * Holds one billstub's fields as properties that raise PropertyChanged only when their value
 * differs. Merge copies every field from an update through those setters inside a tracker and
 * reports whether any changed, and Clone is that Merge applied to a new instance. CompareTo
 * supplies the display order.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One due date of a reminder (a biller the user tracks by hand). Equality uses Id only;
    /// billstubs sort by due date, the latest first.
    /// </summary>
    public class Billstub : Model, IComparable<Billstub>, IEquatable<Billstub>, IMergeable<Billstub>, ICloneable<Billstub>
    {
        private string id;
        private BillstubStatus status;
        private DateTime dueDate;
        private decimal amountDue;
        /// <summary>
        /// Nullable, so having no planned amount is a state of its own; the lifted != in the setter
        /// treats null to null as no change, and null to any number as a change.
        /// </summary>
        private decimal? plannedAmount;
        /// <summary>
        /// Stays at DateTime.MinValue, the default, until a value is set or merged in.
        /// </summary>
        private DateTime dismissedDate;

        public Billstub()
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

        public BillstubStatus Status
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

        public DateTime DueDate
        {
            get { return dueDate; }
            set
            {
                if (dueDate != value)
                {
                    dueDate = value;
                    OnPropertyChanged("DueDate");
                }
            }
        }

        public decimal AmountDue
        {
            get { return amountDue; }
            set
            {
                if (amountDue != value)
                {
                    amountDue = value;
                    OnPropertyChanged("AmountDue");
                }
            }
        }

        public decimal? PlannedAmount
        {
            get { return plannedAmount; }
            set
            {
                if (plannedAmount != value)
                {
                    plannedAmount = value;
                    OnPropertyChanged("PlannedAmount");
                }
            }
        }

        public DateTime DismissedDate
        {
            get { return dismissedDate; }
            set
            {
                if (dismissedDate != value)
                {
                    dismissedDate = value;
                    OnPropertyChanged("DismissedDate");
                }
            }
        }

        public int CompareTo(Billstub other)
        {
            if (other == null)
                return 1;
            // Negated so later due dates sort first; a billstub due thirty days after another gets
            // -1 and comes ahead of it.
            int result = -DueDate.CompareTo(other.DueDate);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Billstub other)
        {
            if (other == null)
                return false;
            // Id alone decides equality; status, amounts and dates are ignored.
            return string.Equals(Id, other.Id);
        }

        public Billstub Clone()
        {
            var clone = new Billstub();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Billstub update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                // Unlike BillerIssue.Merge, this copies every field as is, so an update always
                // overwrites the amounts and dates, including setting PlannedAmount back to null.
                Id = update.Id;
                Status = update.Status;
                DueDate = update.DueDate;
                AmountDue = update.AmountDue;
                PlannedAmount = update.PlannedAmount;
                DismissedDate = update.DismissedDate;
                // True when at least one setter above raised a change before the tracker is
                // disposed.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
