using System;
using System.Collections.Generic;

namespace Dorladex.Controls {
    /// <summary>
    /// Supplies a grid's cells from a list of items: GetItems gives one control per item, and the
    /// events tell the grid when items come, go or all change. Every cell gets the same sizing,
    /// alignment, size and margin.
    /// </summary>
    internal abstract class GridItemProvider : IDisposable {
        protected GridItemProvider() {
            this.Sizing = MBGridSizing.Auto;
            this.Alignment = MBGridAlignment.Stretch;
            this.Margin = MBThickness.Empty;
        }

        public event EventHandler<GridItemProviderEventArgs> ItemAdded;
        public event EventHandler<GridItemProviderEventArgs> ItemRemoved;
        public event EventHandler ItemsReset;

        public MBGridSizing Sizing { get; set; }

        public MBGridAlignment Alignment { get; set; }

        public float Size { get; set; }

        public MBThickness Margin { get; set; }

        public abstract IEnumerable<Control> GetItems();

        public abstract void Dispose();

        protected void OnItemAdded(Control item, int index) {
            var handler = ItemAdded;
            if (handler != null) {
                handler(this, new GridItemProviderEventArgs(item, index));
            }
        }

        protected void OnItemRemoved(Control item, int index) {
            var handler = ItemRemoved;
            if (handler != null) {
                handler(this, new GridItemProviderEventArgs(item, index));
            }
        }

        protected void OnItemsReset() {
            var handler = ItemsReset;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
