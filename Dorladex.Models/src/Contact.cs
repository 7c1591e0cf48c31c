using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// One way to reach a biller or an account's institution: a web address, an email address or a
    /// phone number. Value is a URI (http, https, mailto or tel). Two contacts are equal when their
    /// type and value are.
    /// </summary>
    public class Contact : Model, IComparable<Contact>, IEquatable<Contact>, IMergeable<Contact>, ICloneable<Contact>
    {
        private ContactType type;
        private string value;

        public Contact()
        {
        }

        public ContactType Type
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

        public string Value
        {
            get { return this.value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                    OnPropertyChanged("DisplayValue");
                }
            }
        }

        /// <summary>
        /// A contact has no id of its own; it is known by its type and value, which is what a
        /// contact collection keys it by.
        /// </summary>
        public string Id
        {
            get { return Type + "|" + Value; }
        }

        /// <summary>
        /// The value as a person reads it: a mail or phone URI loses its scheme, so
        /// "mailto:help@example.com" shows as "help@example.com"; web addresses stay whole.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                if (string.IsNullOrEmpty(value))
                    return value;
                if (value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                    return value.Substring("mailto:".Length);
                if (value.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                    return value.Substring("tel:".Length);
                return value;
            }
        }

        public int CompareTo(Contact other)
        {
            if (other == null)
                return 1;
            int result = Type.CompareTo(other.Type);
            if (result == 0)
                result = string.CompareOrdinal(Value, other.Value);
            return result;
        }

        public bool Equals(Contact other)
        {
            if (other == null)
                return false;
            return Type == other.Type && string.Equals(Value, other.Value);
        }

        public Contact Clone()
        {
            var clone = new Contact();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Contact update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Type = update.Type;
                Value = update.Value;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
