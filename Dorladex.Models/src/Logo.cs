using System;
using Dorladex.Models.Core;

namespace Dorladex.Models {
    /// <summary>
    /// Represents a logo.
    /// </summary>
    public class Logo : Model, IComparable<Logo>, IEquatable<Logo>, IMergeable<Logo>, ICloneable<Logo> {
        private string id;
        private byte[] data;
        private DateTime updated;

        /// <summary>
        /// Creates a new instance of a Logo.
        /// </summary>
        public Logo() {
        }

        /// <summary>
        /// A unique identifier for a logo.
        /// </summary>
        public string Id {
            get {
                return this.id;
            }
            set {
                if (this.id != value) {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// The downloaded logo data.
        /// </summary>
        public byte[] Data {
            get {
                return this.data;
            }
            set {
                // Compares contents rather than references, so assigning an equal copy raises no
                // change event.
                if (!Logo.AreEqual(this.data, value)) {
                    this.data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// When the logo was last updated.
        /// </summary>
        public DateTime Updated {
            get {
                return this.updated;
            }
            set {
                if (this.updated != value) {
                    this.updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public int CompareTo(Logo other) {
            if (other == null)
                return 1;
            // Ordering and equality use Id alone; a null Id throws here and in Equals.
            return this.Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Returns whether the Id of the logos are the same.
        /// </summary>
        /// <param name="other">The other logo.</param>
        /// <returns>True if this logo's Id matches the other logo's Id.</returns>
        public bool Equals(Logo other) {
            if (other == null)
                return false;

            return this.Id.Equals(other.Id);
        }

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>A clone of this object.</returns>
		public Logo Clone() {
			Logo other = new Logo();
			// Merge copies the reference to Data, so the next line swaps in a separate copy of the
			// bytes to keep the clone independent.
			other.Merge(this);
            other.data = other.data.ClonePrimitive<byte>();
			return other;
		}

		/// <summary>
		/// Applies updates to this object.
		/// </summary>
		/// <param name="update">The updated object.</param>
		/// <returns>True if any changes were detected; otherwise, false.</returns>
		public bool Merge(Logo update) {
			if (update == null)
				throw new ArgumentNullException("update");

			// Check each individual property for changes;
			// this allows a change event to be generated when merging over top
			// of this object that contains the specific properties that changed
			using (ModelPropertyChangedTracker track = GetTracker()) {
                // Each setter raises its own event only on a real change, and the tracker counts
                // those events to decide the return value.
                this.Id = update.Id;
                this.Data = update.Data;
                this.Updated = update.Updated;
				return track.ChangeCount > 0;
			}
		}
    
        private static bool AreEqual(byte[] logo1, byte[] logo2) {
            // Equal references, including both being null, count as equal; after that, one null
            // array or different lengths make them unequal.
            if (logo1 == logo2) return true;
            if (logo1 == null) return false;
            if (logo2 == null) return false;
            if (logo1.Length != logo2.Length) return false;
            for (int i = 0, n = logo1.Length; i < n; i++)
                if (logo1 [i] != logo2 [i])
                    return false;
            return true;
        }
    }
}
