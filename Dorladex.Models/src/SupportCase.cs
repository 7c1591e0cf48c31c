/*
 * Models one support case as an observable record whose scalar setters raise OnPropertyChanged
 * only on a real change. CompareTo uses IsArchived to put active cases ahead of archived ones,
 * then orders by Updated, latest first, then by Id ordinally. Merge works in two stages: it merges
 * the message list through MessageCollection.Merge when the update is detailed, then copies the
 * scalar fields inside a tracker scope. It returns true if either stage reported a change.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A support conversation of the user with its messages. Equality uses Id only; open cases sort
    /// before closed ones, then the most recently updated first.
    /// </summary>
    public class SupportCase : Model, IComparable<SupportCase>, IEquatable<SupportCase>, IMergeable<SupportCase>, ICloneable<SupportCase>
    {
        private string id;
        private string title;
        private SupportCaseStatus status;
        private DateTime? closed;
        private bool unread;
        private bool userLastSent;
        private int rating;
        /// <summary>
        /// Once true, this stays true through Merge, which ORs it with the update's flag.
        /// </summary>
        private bool detailed;
        /// <summary>
        /// An unset Updated holds DateTime.MinValue, which sorts after every later value in
        /// CompareTo's latest-first order.
        /// </summary>
        private DateTime updated;
        private MessageCollection messages;

        public SupportCase()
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

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public SupportCaseStatus Status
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

        public DateTime? Closed
        {
            get { return closed; }
            set
            {
                if (closed != value)
                {
                    closed = value;
                    OnPropertyChanged("Closed");
                }
            }
        }

        public bool Unread
        {
            get { return unread; }
            set
            {
                if (unread != value)
                {
                    unread = value;
                    OnPropertyChanged("Unread");
                }
            }
        }

        public bool UserLastSent
        {
            get { return userLastSent; }
            set
            {
                if (userLastSent != value)
                {
                    userLastSent = value;
                    OnPropertyChanged("UserLastSent");
                }
            }
        }

        public int Rating
        {
            get { return rating; }
            set
            {
                if (rating != value)
                {
                    rating = value;
                    OnPropertyChanged("Rating");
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

        /// <summary>
        /// The list is created empty on first read, including after null is assigned. The setter
        /// raises no notification, and Merge merges into the existing list instead of replacing it.
        /// </summary>
        public MessageCollection Messages
        {
            get
            {
                if (messages == null)
                    messages = new MessageCollection();
                return messages;
            }
            set
            {
                messages = value;
            }
        }

        /// <summary>
        /// A case is archived once it is over: it has a close date, or its status says it was
        /// closed, resolved or will not be fixed.
        /// </summary>
        public bool IsArchived()
        {
            // A close date archives the case whatever Status says.
            if (Closed.HasValue)
                return true;
            switch (Status)
            {
                case SupportCaseStatus.Closed:
                case SupportCaseStatus.Resolved:
                case SupportCaseStatus.WontFix:
                case SupportCaseStatus.GotDataResolved:
                    return true;
                // Any status not listed above, with no close date, counts as active.
                default:
                    return false;
            }
        }

        public int CompareTo(SupportCase other)
        {
            // A null other sorts before every case.
            if (other == null)
                return 1;
            bool archived = IsArchived();
            if (archived != other.IsArchived())
                return archived ? 1 : -1;
            // Negating gives latest first: a case updated later has the greater Updated, and the
            // minus turns that into a negative result, so it sorts ahead.
            int result = -Updated.CompareTo(other.Updated);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(SupportCase other)
        {
            if (other == null)
                return false;
            // Two cases with null Ids are equal.
            return string.Equals(Id, other.Id);
        }

        public SupportCase Clone()
        {
            var clone = new SupportCase();
            // Merge takes messages only from detailed updates. Cloning a case whose Detailed is
            // false therefore gives a copy with an empty message list, even if this case holds
            // messages.
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Messages are only taken from detailed updates.
        /// </summary>
        public bool Merge(SupportCase update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            bool changed = false;
            // Messages are merged before the tracker scope, so their result is carried in changed
            // rather than through the tracker. The && skips MessageCollection.Merge entirely when
            // the update is not detailed, which leaves the current messages untouched.
            if (update.Detailed && this.Messages.Merge(update.Messages))
                changed = true;

            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Title = update.Title;
                Status = update.Status;
                Closed = update.Closed;
                Unread = update.Unread;
                UserLastSent = update.UserLastSent;
                Rating = update.Rating;
                Updated = update.Updated;
                // A summary update that arrives after a detailed one leaves Detailed true,
                // matching the messages kept above.
                Detailed = Detailed || update.Detailed;
                // OR-ing keeps a change reported by the message merge even when no scalar field
                // changed.
                changed |= tracker.ChangeCount > 0;
            }
            return changed;
        }
    }
}
