/*
 * Grid control backed by an MBHorizontalGrid, either newly created or supplied by the caller.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using Dorladex;

namespace Dorladex.Controls {
    internal class HorizontalGrid : Grid {
        public HorizontalGrid() : base(new MBHorizontalGrid()) {
        }

        public HorizontalGrid(MBHorizontalGrid grid) : base(grid) {
        }
    }
}
