/*
 * Describes one document by Id, sub-service Id and name, and supports the sort, equality, merge
 * and clone contracts its interfaces declare. Clone and Merge work together: Clone starts from an
 * empty Document and merges the source into it, and Merge copies every property through the
 * notifying setters inside a tracker scope, reporting whether anything changed.
 */
using System;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A statement or other document a biller published for one of its sub-services. Equality uses
    /// Id only; documents sort by name.
    /// </summary>
    public class Document : Model, IComparable<Document>, IEquatable<Document>, IMergeable<Document>, ICloneable<Document>
    {
        private string id;
        private string subServiceId;
        private string name;

        public Document()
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

        public string SubServiceId
        {
            get { return subServiceId; }
            set
            {
                if (subServiceId != value)
                {
                    subServiceId = value;
                    OnPropertyChanged("SubServiceId");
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

        public int CompareTo(Document other)
        {
            // A null other sorts before any document.
            if (other == null)
                return 1;
            // Names compare ignoring case, so "Bill" and "bill" tie and fall through to the
            // ordinal Id comparison, keeping the order stable when names repeat.
            int result = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.CompareOrdinal(Id, other.Id);
            return result;
        }

        public bool Equals(Document other)
        {
            if (other == null)
                return false;
            // Ordinal, case-sensitive comparison; two documents whose Ids are both null count as
            // equal.
            return string.Equals(Id, other.Id);
        }

        public Document Clone()
        {
            var clone = new Document();
            clone.Merge(this);
            return clone;
        }

        public bool Merge(Document update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // The using block disposes the tracker even if a setter throws; the return value reads
            // ChangeCount before that disposal.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                SubServiceId = update.SubServiceId;
                Name = update.Name;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
