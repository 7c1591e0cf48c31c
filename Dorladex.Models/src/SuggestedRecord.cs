/*
 * Models one suggested biller as an observable record whose scalar setters raise OnPropertyChanged
 * only when the value differs. CompareTo orders by Priority descending, then by Name ignoring
 * case, then by Id ordinally, so records with different Ids never tie. Merge copies every field of
 * an update inside a tracker scope and compares the category arrays element by element. Clone
 * merges this record into a fresh one.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A biller that the service suggests the user add, with the categories it is suggested for.
    /// Equality uses Id only; suggestions sort by priority, the highest first, then by name.
    /// </summary>
    public class SuggestedRecord : Model, IComparable<SuggestedRecord>, IEquatable<SuggestedRecord>, IMergeable<SuggestedRecord>, ICloneable<SuggestedRecord>
    {
        private string id;
        private string name;
        private RecordType type;
        private string websiteUrl;
        private BillerCategory[] suggestedCategories;
        private int priority;

        public SuggestedRecord()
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

        public RecordType Type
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

        public string WebsiteUrl
        {
            get { return websiteUrl; }
            set
            {
                if (websiteUrl != value)
                {
                    websiteUrl = value;
                    OnPropertyChanged("WebsiteUrl");
                }
            }
        }

        /// <summary>
        /// The getter swaps a null array for an empty one, so readers and Merge's SequenceEqual
        /// never get null. The setter accepts null and raises no notification, so Merge raises it
        /// itself.
        /// </summary>
        public BillerCategory[] SuggestedCategories
        {
            get
            {
                if (suggestedCategories == null)
                    suggestedCategories = new BillerCategory[0];
                return suggestedCategories;
            }
            set
            {
                suggestedCategories = value;
            }
        }

        /// <summary>
        /// The server ranks the suggestions it wants shown first with a positive priority; zero is
        /// an ordinary suggestion.
        /// </summary>
        public int Priority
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

        /// <summary>
        /// A negative priority is not high either: 3 gives true, while 0 and -2 give false.
        /// </summary>
        public bool IsHighPriority()
        {
            return Priority > 0;
        }

        /// <summary>
        /// The first category the record is suggested for, or Other when it names none.
        /// </summary>
        public BillerCategory ToBillerCategory()
        {
            // Reads the field rather than the property, so a null array is handled here without
            // the getter creating an empty one.
            if (suggestedCategories != null && suggestedCategories.Length > 0)
                return suggestedCategories[0];
            return BillerCategory.Other;
        }

        public int CompareTo(SuggestedRecord other)
        {
            // A null other sorts before every record.
            if (other == null)
                return 1;
            // Negating puts higher priorities first: priority 5 against 1 gives 5.CompareTo(1) =
            // 1, which is negated to -1, so 5 comes first.
            int result = -Priority.CompareTo(other.Priority);
            if (result == 0)
                result = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            // This last tie-break on Id gives a consistent order to records with the same priority
            // and names that differ only in case, such as "Acme" and "acme".
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(SuggestedRecord other)
        {
            if (other == null)
                return false;
            // Two records with null Ids are equal.
            return string.Equals(Id, other.Id);
        }

        public SuggestedRecord Clone()
        {
            var clone = new SuggestedRecord();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(SuggestedRecord update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                Name = update.Name;
                Type = update.Type;
                WebsiteUrl = update.WebsiteUrl;
                Priority = update.Priority;
                // Because the comparison is element-wise, a new array holding the same categories
                // in the same order is not a change. Reading update.SuggestedCategories may also
                // replace a null array on the update with an empty one.
                if (!SuggestedCategories.SequenceEqual(update.SuggestedCategories))
                {
                    // The update's array is taken by reference and not copied, so this record and
                    // the update then share it.
                    SuggestedCategories = update.SuggestedCategories;
                    OnPropertyChanged("SuggestedCategories");
                }
                return tracker.ChangeCount > 0;
            }
        }
    }
}
