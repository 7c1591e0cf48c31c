/*
 * Holds a fetched agent picture as a model that raises a change notice only when a property's
 * value differs. Clone builds an empty image and merges this one into it, so copying and updating
 * both go through Merge. Merge makes its assignments inside a tracker and reports whether the
 * tracker counted any change.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// The picture of a support agent or article author, as fetched from the service. Equality uses
    /// Id only.
    /// </summary>
    public class AgentImage : Model, IEquatable<AgentImage>, IMergeable<AgentImage>, ICloneable<AgentImage>
    {
        private string id;
        private byte[] data;
        private DateTime updated;

        public AgentImage()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // String inequality here compares content, so setting an equal Id raises no
                // notice.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public byte[] Data
        {
            get { return data; }
            set
            {
                // This compares array references, so a new array with the same bytes would still
                // raise a change; Merge checks the content before it assigns.
                if (data != value)
                {
                    data = value;
                    OnPropertyChanged("Data");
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

        public bool Equals(AgentImage other)
        {
            if (other == null)
                return false;
            // Ordinal comparison of the Ids; two images whose Ids are both null count as equal.
            return string.Equals(Id, other.Id);
        }

        public AgentImage Clone()
        {
            var clone = new AgentImage();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// The image bytes are compared by content, so fetching the same picture again is no
        /// change.
        /// </summary>
        public bool Merge(AgentImage update)
        {
            if (update == null)
                throw new ArgumentNullException("update");
            // The property setters below run inside the tracker. The result is true when it
            // counted at least one change.
            using (var tracker = GetTracker())
            {
                Id = update.Id;
                // Assigns when either side is null or the bytes differ. On a clone, data starts
                // null, so the clone takes the source's array reference and both share one byte
                // array.
                if (data == null || update.Data == null || !data.SequenceEqual(update.Data))
                    Data = update.Data;
                Updated = update.Updated;
                return tracker.ChangeCount > 0;
            }
        }
    }
}
