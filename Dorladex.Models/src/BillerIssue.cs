/*
 * Keeps one issue's fields as properties that raise PropertyChanged only when a value differs.
 * Merge copies an update's fields through those setters inside a tracker, and its result says
 * whether any property changed. Clone is a Merge into a fresh instance. The Detailed flag ties the
 * two kinds of update together: once a detailed update has arrived, its content survives later
 * summary-only merges.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A known problem with one biller (record) that the user can follow. Equality uses Id only;
    /// open issues sort first, then the most recently updated.
    /// </summary>
    public class BillerIssue : Model, IComparable<BillerIssue>, IEquatable<BillerIssue>, IMergeable<BillerIssue>, ICloneable<BillerIssue>
    {
        private string id;
        private string recordId;
        private string recordName;
        private string summary;
        private string content;
        private BillerIssueStatus status;
        private bool subscribed;
        /// <summary>
        /// Becomes true once any merged update was detailed, and Merge never clears it, so it
        /// records whether Content has ever been filled.
        /// </summary>
        private bool detailed;
        private DateTime updated;

        public BillerIssue()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // Raises PropertyChanged only when the value differs, so a Merge that assigns an
                // equal value adds nothing to its tracker's count; every setter here follows this
                // pattern.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string RecordId
        {
            get { return recordId; }
            set
            {
                if (recordId != value)
                {
                    recordId = value;
                    OnPropertyChanged("RecordId");
                }
            }
        }

        public string RecordName
        {
            get { return recordName; }
            set
            {
                if (recordName != value)
                {
                    recordName = value;
                    OnPropertyChanged("RecordName");
                }
            }
        }

        public string Summary
        {
            get { return summary; }
            set
            {
                if (summary != value)
                {
                    summary = value;
                    OnPropertyChanged("Summary");
                }
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        public BillerIssueStatus Status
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

        public bool Subscribed
        {
            get { return subscribed; }
            set
            {
                if (subscribed != value)
                {
                    subscribed = value;
                    OnPropertyChanged("Subscribed");
                }
            }
        }

        public bool Detailed
        {
            get { return detailed; }
            set
            {
                if (detailed != value)
                {
                    detailed = value;
                    OnPropertyChanged("Detailed");
                }
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public int CompareTo(BillerIssue other)
        {
            if (other == null)
                return 1;
            bool open = Status == BillerIssueStatus.Open;
            // Only Open counts as open, so None and Active issues sort together after every open
            // issue and are then ordered by Updated alone.
            if (open != (other.Status == BillerIssueStatus.Open))
                return open ? -1 : 1;
            // Negated so the later time comes first; for example, an issue updated an hour after
            // another gets -1 and sorts ahead of it.
            int result = -Updated.CompareTo(other.Updated);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(BillerIssue other)
        {
            if (other == null)
                return false;
            // Uses Id alone, so two copies of an issue with different summaries or statuses are
            // still equal.
            return string.Equals(Id, other.Id);
        }

        public BillerIssue Clone()
        {
            var clone = new BillerIssue();
            // Merging into an empty instance copies every field, but Content comes across only
            // when this issue is Detailed, following the same rule Merge applies.
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// The content only comes with detailed updates, so a summary update keeps it.
        /// </summary>
        public bool Merge(BillerIssue update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                RecordId = update.RecordId;
                RecordName = update.RecordName;
                Summary = update.Summary;
                if (update.Detailed)
                    Content = update.Content;
                Status = update.Status;
                Subscribed = update.Subscribed;
                Updated = update.Updated;
                // Or-ed rather than copied, so a summary update with Detailed false never undoes
                // an earlier detailed one.
                Detailed = Detailed || update.Detailed;
                // Read before the using block disposes the tracker, so it counts every setter
                // above that raised a change; true means at least one property differed.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
