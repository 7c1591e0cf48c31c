/*
 * Holds one catalogue biller as a bindable model. Its scalar setters raise a notification only
 * when the value changes, while Proofs is a lazily created collection whose setter stores a value
 * without notification. ToBillerCategory folds the two category flag sets into one display
 * category. Equals goes by Id alone, and CompareTo sorts by name, ignoring case, with the ordinal
 * Id breaking ties. Clone merges into a blank record. Merge copies every scalar field, replaces
 * the proofs only when their sequence differs, and reports whether anything changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A biller known to the service catalogue, which the user can add. Equality uses Id only;
    /// records sort by name.
    /// </summary>
    public class Record : Model, IComparable<Record>, IEquatable<Record>, IMergeable<Record>, ICloneable<Record>
    {
        private string id;
        private string name;
        private RecordType type;
        private RecordStatus status;
        private RecordCategories categories;
        private RecordCategories2 categories2;
        private string websiteUrl;
        private string logoId;
        private string brandColor;
        private string brandAccentColor;
        /// <summary>
        /// Stays null until Proofs is first read or assigned.
        /// </summary>
        private ObservableCollection<Proof> proofs;

        public Record()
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

        public RecordStatus Status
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

        public RecordCategories Categories
        {
            get { return categories; }
            set
            {
                if (categories != value)
                {
                    categories = value;
                    OnPropertyChanged("Categories");
                }
            }
        }

        public RecordCategories2 Categories2
        {
            get { return categories2; }
            set
            {
                if (categories2 != value)
                {
                    categories2 = value;
                    OnPropertyChanged("Categories2");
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

        /// <summary>
        /// The biller's brand colors, empty for a biller without branding.
        /// </summary>
        public string BrandColor
        {
            get { return brandColor; }
            set
            {
                if (brandColor != value)
                {
                    brandColor = value;
                    OnPropertyChanged("BrandColor");
                }
            }
        }

        public string BrandAccentColor
        {
            get { return brandAccentColor; }
            set
            {
                if (brandAccentColor != value)
                {
                    brandAccentColor = value;
                    OnPropertyChanged("BrandAccentColor");
                }
            }
        }

        /// <summary>
        /// What the biller asks for to link an account.
        /// </summary>
        public ObservableCollection<Proof> Proofs
        {
            get
            {
                // Created on first read, so the getter returns null only after null has been
                // assigned through the setter.
                if (proofs == null)
                    proofs = new ObservableCollection<Proof>();
                return proofs;
            }
            set
            {
                // Unlike the other properties, this setter neither compares nor notifies, so views
                // bound to Proofs see no change when the collection is swapped.
                proofs = value;
            }
        }

        /// <summary>
        /// The one display category that the record's category flags map to.
        /// </summary>
        public BillerCategory ToBillerCategory()
        {
            // Both flag sets go to RecordCategoriesExt together, so one record yields exactly one
            // display category.
            return RecordCategoriesExt.ToBillerCategory(Categories, Categories2);
        }

        public int CompareTo(Record other)
        {
            if (other == null)
                return 1;
            // Names compare ordinally with case ignored, so "water co" and "WATER CO" tie and the
            // Id decides.
            int result = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Record other)
        {
            if (other == null)
                return false;
            // Records with the same Id are equal even when name, status or proofs differ.
            return string.Equals(Id, other.Id);
        }

        public Record Clone()
        {
            var clone = new Record();
            // Merge fills the blank record's proof collection with the source's items, so the
            // clone gets a collection of its own rather than a shared one.
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Record update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            using (var tracker = GetTracker())
            {
                // Id is copied too, so a merge can change which biller this record stands for.
                Id = update.Id;
                Name = update.Name;
                Type = update.Type;
                Status = update.Status;
                Categories = update.Categories;
                Categories2 = update.Categories2;
                WebsiteUrl = update.WebsiteUrl;
                LogoId = update.LogoId;
                BrandColor = update.BrandColor;
                BrandAccentColor = update.BrandAccentColor;
                // The proofs are compared in order and replaced as a whole when they differ.
                if (!Proofs.SequenceEqual(update.Proofs))
                {
                    // Clearing and refilling the existing collection keeps its instance, so
                    // references already held to Proofs stay valid. Reading update.Proofs also
                    // creates an empty collection on the update when it had none.
                    Proofs.Clear();
                    Proofs.AddRange(update.Proofs);
                    // Raised by hand because the proofs change without going through a setter.
                    OnPropertyChanged("Proofs");
                }
                // The result is true when the tracker counted any change, including the proof
                // notification raised above.
                return tracker.ChangeCount > 0;
            }
        }
    }
}
