/*
 * Holds the fields of one home-screen notice and gives the collection code what it needs to order,
 * match and update notices. Each setter raises a property change only when its value differs.
 * CompareTo defines the order a NoticeCollection keeps, since that collection inserts comparable
 * items in sorted position. Merge copies every field from another notice inside a change tracker
 * and reports whether anything changed. Clone is built on Merge, so a field added to the class
 * must also be copied in Merge for both to carry it.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A notice shown at the top of the home screen, built on the device from the state of the
    /// user's billers, accounts, paydays and settings. Equality uses Id only; higher priority
    /// notices sort first, then the more severe, then the newest.
    /// </summary>
    public class Notice : Model, IComparable<Notice>, IEquatable<Notice>, IMergeable<Notice>, ICloneable<Notice>
    {
        /// <summary>
        /// Identity of the notice: Equals, the last CompareTo tie-break and NoticeCollection's
        /// GetId all read it.
        /// </summary>
        private string id;
        private NoticeAnalyticsId analyticsId;
        private NoticeType type;
        private NoticePriority priority;
        private NoticeLevel level;
        private NoticeIcon icon;
        private NoticeBehavior behavior;
        private NoticeDismissal dismissal;
        private string title;
        private string description;
        private string action;
        private string uri;
        private int progress;
        /// <summary>
        /// Third sort key, after priority and level; a later time sorts earlier.
        /// </summary>
        private DateTime updated;

        public Notice()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // Comparing before assigning means merging an identical notice raises no
                // PropertyChanged events.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public NoticeAnalyticsId AnalyticsId
        {
            get { return analyticsId; }
            set
            {
                if (analyticsId != value)
                {
                    analyticsId = value;
                    OnPropertyChanged("AnalyticsId");
                }
            }
        }

        public NoticeType Type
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

        public NoticePriority Priority
        {
            get { return priority; }
            set
            {
                if (priority != value)
                {
                    priority = value;
                    OnPropertyChanged("Priority");
                }
            }
        }

        public NoticeLevel Level
        {
            get { return level; }
            set
            {
                if (level != value)
                {
                    level = value;
                    OnPropertyChanged("Level");
                }
            }
        }

        public NoticeIcon Icon
        {
            get { return icon; }
            set
            {
                if (icon != value)
                {
                    icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        public NoticeBehavior Behavior
        {
            get { return behavior; }
            set
            {
                if (behavior != value)
                {
                    behavior = value;
                    OnPropertyChanged("Behavior");
                }
            }
        }

        public NoticeDismissal Dismissal
        {
            get { return dismissal; }
            set
            {
                if (dismissal != value)
                {
                    dismissal = value;
                    OnPropertyChanged("Dismissal");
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

        public string Action
        {
            get { return action; }
            set
            {
                if (action != value)
                {
                    action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        public string Uri
        {
            get { return uri; }
            set
            {
                if (uri != value)
                {
                    uri = value;
                    OnPropertyChanged("Uri");
                }
            }
        }

        public int Progress
        {
            get { return progress; }
            set
            {
                if (progress != value)
                {
                    progress = value;
                    OnPropertyChanged("Progress");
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
        /// Each of the first three keys is negated, so larger Priority and Level values and later
        /// Updated times give a negative result. For example, if A and B share a Priority and A has
        /// the higher Level, Compare(A, B) is below zero and A is placed first. Id is compared
        /// ordinally and ascending only when all three keys tie. A null other counts as smaller, so
        /// any notice sorts after null.
        /// </summary>
        public int CompareTo(Notice other)
        {
            if (other == null)
                return 1;
            int result = -Priority.CompareTo(other.Priority);
            if (result == 0)
                result = -Level.CompareTo(other.Level);
            if (result == 0)
                result = -Updated.CompareTo(other.Updated);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        /// <summary>
        /// Two notices whose Id is null are also equal, since string.Equals returns true for two
        /// nulls.
        /// </summary>
        public bool Equals(Notice other)
        {
            if (other == null)
                return false;
            return string.Equals(Id, other.Id);
        }

        /// <summary>
        /// The new notice starts with default fields, and Merge overwrites every one of them with
        /// this notice's values.
        /// </summary>
        public Notice Clone()
        {
            var clone = new Notice();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Copies every field, Id included, so merging a notice with a different Id turns this one
        /// into that notice. A null update throws before any field is touched. The result is
        /// whether the tracker opened around the copies recorded a change.
        /// </summary>
        public bool Merge(Notice update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                AnalyticsId = update.AnalyticsId;
                Type = update.Type;
                Priority = update.Priority;
                Level = update.Level;
                Icon = update.Icon;
                Behavior = update.Behavior;
                Dismissal = update.Dismissal;
                Title = update.Title;
                Description = update.Description;
                Action = update.Action;
                Uri = update.Uri;
                Progress = update.Progress;
                Updated = update.Updated;
                // Read inside the using block, before the tracker is disposed.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
