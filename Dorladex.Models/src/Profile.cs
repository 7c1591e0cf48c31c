/*
 * Holds the user's personal details as a bindable model whose setters raise a notification only
 * when the value changes. DisplayName is derived from the preferred and full names, so the setters
 * of both also announce DisplayName. IsSpecified reports whether the home address has enough parts
 * to be used. Clone merges into a blank profile. Merge copies all nine fields inside a tracker and
 * returns whether the tracker counted any change.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// The user's personal details: name, birth year, social security number and home address.
    /// </summary>
    public class Profile : Model, IMergeable<Profile>, ICloneable<Profile>
    {
        private string name;
        private string preferredName;
        /// <summary>
        /// Zero until set; nothing in this class checks the range of the year.
        /// </summary>
        private int birthYear;
        private string socialSecurityNumber;
        private string address1;
        private string address2;
        private string city;
        private string state;
        private string zipCode;

        public Profile()
        {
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
                    // DisplayName has no field of its own, so a change to Name must announce it
                    // too, or bound views would show a stale name.
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string PreferredName
        {
            get { return preferredName; }
            set
            {
                if (preferredName != value)
                {
                    preferredName = value;
                    OnPropertyChanged("PreferredName");
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public int BirthYear
        {
            get { return birthYear; }
            set
            {
                if (birthYear != value)
                {
                    birthYear = value;
                    OnPropertyChanged("BirthYear");
                }
            }
        }

        public string SocialSecurityNumber
        {
            get { return socialSecurityNumber; }
            set
            {
                if (socialSecurityNumber != value)
                {
                    socialSecurityNumber = value;
                    OnPropertyChanged("SocialSecurityNumber");
                }
            }
        }

        public string Address1
        {
            get { return address1; }
            set
            {
                if (address1 != value)
                {
                    address1 = value;
                    OnPropertyChanged("Address1");
                }
            }
        }

        public string Address2
        {
            get { return address2; }
            set
            {
                if (address2 != value)
                {
                    address2 = value;
                    OnPropertyChanged("Address2");
                }
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                if (city != value)
                {
                    city = value;
                    OnPropertyChanged("City");
                }
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public string ZipCode
        {
            get { return zipCode; }
            set
            {
                if (zipCode != value)
                {
                    zipCode = value;
                    OnPropertyChanged("ZipCode");
                }
            }
        }

        /// <summary>
        /// The name the user prefers to be called, else the full name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A preferred name that is null, empty or only spaces counts as unset. For
                // example, a preferred name of two spaces gives the full name. The full name is
                // returned as it is, even when it is null.
                if (!string.IsNullOrWhiteSpace(preferredName))
                    return preferredName;
                return name;
            }
        }

        /// <summary>
        /// True once the home address is complete (first line, city, state and ZIP code), so it
        /// can fill in an account's address.
        /// </summary>
        public bool IsSpecified()
        {
            // Address2 is left out, so a profile with no second line still counts as complete. A
            // field that holds only whitespace counts as empty, so an address line of one space
            // fails the test.
            return !string.IsNullOrWhiteSpace(address1)
                && !string.IsNullOrWhiteSpace(city)
                && !string.IsNullOrWhiteSpace(state)
                && !string.IsNullOrWhiteSpace(zipCode);
        }

        public Profile Clone()
        {
            var clone = new Profile();
            // Merging into a blank profile copies each field through its setter, so the clone
            // starts with the same values, the social security number included.
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Each field is copied through its setter, so every field that changes raises its own
        /// notification. A change to Name or PreferredName also raises DisplayName.
        /// </summary>
        public bool Merge(Profile update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                Name = update.Name;
                PreferredName = update.PreferredName;
                BirthYear = update.BirthYear;
                SocialSecurityNumber = update.SocialSecurityNumber;
                Address1 = update.Address1;
                Address2 = update.Address2;
                City = update.City;
                State = update.State;
                ZipCode = update.ZipCode;
                // The result is true when the tracker counted at least one change during the copy.
                // It is read before the using block disposes the tracker.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
