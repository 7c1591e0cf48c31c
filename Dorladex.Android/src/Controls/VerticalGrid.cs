/*
 * Grid control backed by an MBVerticalGrid, either newly created or supplied by the caller.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using Dorladex;

namespace Dorladex.Controls {
    internal class VerticalGrid : Grid {
        public VerticalGrid() : base(new MBVerticalGrid()) {
        }

        public VerticalGrid(MBVerticalGrid grid) : base(grid) {
        }
    }
}
