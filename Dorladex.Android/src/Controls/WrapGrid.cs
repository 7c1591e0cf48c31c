/*
 * Exposes the spacing of the MBWrapGrid view it wraps as a property that raises a change notice
 * whenever the spacing is set.
 */
namespace Dorladex.Controls {
    /// <summary>
    /// Row-wrapping layout control backed by MBWrapGrid.
    /// </summary>
    internal class WrapGrid : Grid {
        public WrapGrid() : base(new MBWrapGrid()) {
        }

        public float Spacing {
            get {
                return ((MBWrapGrid)this.View).Spacing;
            }
            set {
                ((MBWrapGrid)this.View).Spacing = value;
                // Raised on every set, even when the new value equals the old one.
                OnPropertyChanged("Spacing");
            }
        }
    }
}
