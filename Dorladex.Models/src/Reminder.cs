/*
 * Holds a reminder listing as a bindable model with an Id and a Detailed flag. Each setter
 * notifies only when its value changes. CompareTo and Equals both use the Id alone, so the order
 * and equality of reminders agree. Clone merges into a blank reminder, and Merge reports whether
 * the tracker counted any change.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A reminder as the service lists it; the reminder itself is a biller of type Reminder.
    /// Equality and order use Id.
    /// </summary>
    public class Reminder : Model, IComparable<Reminder>, IEquatable<Reminder>, IMergeable<Reminder>, ICloneable<Reminder>
    {
        private string id;
        private bool detailed;

        public Reminder()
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

        public int CompareTo(Reminder other)
        {
            if (other == null)
                return 1;
            return string.CompareOrdinal(Id, other.Id);
        }

        public bool Equals(Reminder other)
        {
            if (other == null)
                return false;
            return string.Equals(Id, other.Id);
        }

        public Reminder Clone()
        {
            var clone = new Reminder();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Reminder update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                // Detailed can only turn on during a merge. A detailed reminder merged with an
                // update that is not detailed stays detailed, since true OR false is true. A blank
                // clone takes the source's value, since false OR x is x.
                Detailed = Detailed || update.Detailed;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
