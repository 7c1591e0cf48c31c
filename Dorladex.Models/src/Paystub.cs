/*
 * Holds one pay date as a bindable model whose setters raise a notification only when the value
 * changes. CompareTo sorts the latest date first and breaks ties by ordinal Id. Equals looks at Id
 * alone. Clone builds a blank paystub and merges this one into it. Merge copies all seven fields
 * through the setters inside a tracker and reports whether the tracker counted a change.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One pay date of a payday. Date is the pay date as it stands, InitialDate the one first
    /// scheduled. Equality uses Id only; paystubs sort by date, the latest first.
    /// </summary>
    public class Paystub : Model, IComparable<Paystub>, IEquatable<Paystub>, IMergeable<Paystub>, ICloneable<Paystub>
    {
        private string id;
        private PaystubStatus status;
        private DateTime date;
        private DateTime initialDate;
        private decimal? amount;
        /// <summary>
        /// Skipped and SkippedDate are set independently; no setter keeps one consistent with the
        /// other.
        /// </summary>
        private bool skipped;
        private DateTime? skippedDate;

        public Paystub()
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

        public PaystubStatus Status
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

        public DateTime Date
        {
            get { return date; }
            set
            {
                if (date != value)
                {
                    date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        public DateTime InitialDate
        {
            get { return initialDate; }
            set
            {
                if (initialDate != value)
                {
                    initialDate = value;
                    OnPropertyChanged("InitialDate");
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

        public bool Skipped
        {
            get { return skipped; }
            set
            {
                if (skipped != value)
                {
                    skipped = value;
                    OnPropertyChanged("Skipped");
                }
            }
        }

        public DateTime? SkippedDate
        {
            get { return skippedDate; }
            set
            {
                if (skippedDate != value)
                {
                    skippedDate = value;
                    OnPropertyChanged("SkippedDate");
                }
            }
        }

        public int CompareTo(Paystub other)
        {
            // A non-null paystub compares as greater than null, so null sorts ahead of every
            // paystub.
            if (other == null)
                return 1;
            // Negating the date comparison reverses the order: a paystub with a later date than
            // the other gets -1 and sorts ahead of it.
            int result = -Date.CompareTo(other.Date);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Paystub other)
        {
            if (other == null)
                return false;
            // Paystubs with the same Id are equal even when their dates or amounts differ, and two
            // paystubs with null Ids are also equal.
            return string.Equals(Id, other.Id);
        }

        public Paystub Clone()
        {
            var clone = new Paystub();
            // Merging into a blank paystub copies every field through the setters, so the clone
            // has the same Id and compares equal to the source.
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Paystub update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // The result is read from the tracker's ChangeCount inside the using block, before the
            // tracker is disposed.
            using (var tracker = GetTracker())
            {
                // Id is copied like the other fields, so a merge can change this paystub's
                // identity and its place in a sorted list.
                Id = update.Id;
                Status = update.Status;
                Date = update.Date;
                InitialDate = update.InitialDate;
                Amount = update.Amount;
                Skipped = update.Skipped;
                SkippedDate = update.SkippedDate;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
