/*
 * PositionViews makes one pass over Cells, both to measure and, when position is true, to set
 * frames; it carries a cursor x,y, the current row height and the widest row through the loop.
 * Changing Spacing requests a new layout, which runs that pass again.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;

namespace Dorladex.Controls {
    /// <summary>
    /// Places its cells side by side in rows, starting a new row when the next cell does not fit
    /// the width; Spacing separates cells and rows.
    /// </summary>
    internal class MBWrapGrid : MBGrid {
        private float spacing;

        public MBWrapGrid() {
        }

        public MBWrapGrid(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
        }

        public float Spacing {
            get {
                return this.spacing;
            }
            set {
                this.spacing = value;
                this.SetNeedsLayout();
            }
        }

        /// <summary>
        /// Hidden cells and cells without a view take no place. The width reported is the widest
        /// row's.
        /// </summary>
        protected override MBSizeF PositionViews(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight, bool position) {
            float left = this.Padding.ScaledLeft;
            float right = size.Width - this.Padding.ScaledRight;
            float x = left;
            float y = this.Padding.ScaledTop;
            float rowHeight = 0f;
            float width = 0f;
            bool rowEmpty = true;

            List<MBGridCell> cells = this.Cells;
            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];
                if (cell.View == null || !cell.View.GetVisibility()) {
                    continue;
                }

                // Each view may be at most the content width minus its horizontal margins wide,
                // and as tall as the full given height.
                MBSizeF sizeView = cell.View.Measure(new MBSizeF(right - left - cell.Margin.ScaledWidth, size.Height), MBMeasureMode.AtMost, MBMeasureMode.AtMost);
                float cellWidth = sizeView.Width + cell.Margin.ScaledWidth;
                float cellHeight = sizeView.Height + cell.Margin.ScaledHeight;

                // A row that is still empty takes the cell even when it is too wide, so an
                // oversize cell gets a row of its own. Example: with width 100, spacing 10 and
                // cells 40, 40 and 30 wide, the first two land at x 0 and 50, and the third wraps
                // to x 0 on a new row.
                if (!rowEmpty && x + cellWidth > right) {
                    x = left;
                    y += rowHeight + this.spacing;
                    rowHeight = 0f;
                    rowEmpty = true;
                }

                if (position) {
                    cell.View.SetFrame(new MBRectangleF(x + cell.Margin.ScaledLeft, y + cell.Margin.ScaledTop, sizeView.Width, sizeView.Height), false);
                }

                x += cellWidth;
                // The widest row is measured before the spacing is added, so no trailing gap is
                // counted.
                width = Math.Max(width, x - left);
                x += this.spacing;
                rowHeight = Math.Max(rowHeight, cellHeight);
                rowEmpty = false;
            }

            // With no visible cells, the height is just the top and bottom padding.
            return new MBSizeF(width + this.Padding.ScaledWidth, y + rowHeight + this.Padding.ScaledBottom);
        }
    }
}
