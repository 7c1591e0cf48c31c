/*
 * Lays out cells in a single column for MBGrid. On each pass it drops hidden cells, measures the
 * rest against an unbounded height, shares the leftover height among Star cells by weight, then
 * stacks the cells downward from the top padding. MBGrid.OnMeasure runs the pass with position
 * false to get the size, and OnLayout runs it again with the current frame and position true,
 * which sets each view's frame. The cells and sizes lists stay index-aligned through every step,
 * so each helper must produce exactly one size per cell.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Dorladex;
using System;
using System.Collections.Generic;

namespace Dorladex.Controls {
    /// <summary>
    /// Column counterpart of MBHorizontalGrid: cells stack top to bottom, and width is the cross
    /// axis.
    /// </summary>
    internal class MBVerticalGrid : MBGrid {
        public MBVerticalGrid() {
        }

        public MBVerticalGrid(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
        }

        /// <summary>
        /// Returns the column's total size, padding included; with position true it also places
        /// each visible view, so the returned size and the placed frames come from the same
        /// calculation.
        /// </summary>
        protected override MBSizeF PositionViews(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight, bool position) {
            List<MBGridCell> cells_all = this.Cells;
            float stars = 0f;

            // Rebuilt on every pass, so a view whose visibility changes is picked up at the next
            // measure without editing Cells; hidden Star cells add nothing to stars.
            List<MBGridCell> cells = new List<MBGridCell>(cells_all.Count);
            for (int i = 0, ii = cells_all.Count; i < ii; i++) {
                MBGridCell cell = cells_all[i];
                if (cell.View == null || cell.View.GetVisibility()) {
                    cells.Add(cell);

                    if (cell.Sizing == MBGridSizing.Star) {
                        stars += cell.Size;
                    }
                }
            }

            // Non-star entries are final here; Star entries keep their natural height only when
            // AdjustCells is skipped.
            List<MBSizeF> sizes = MeasureCells(cells, size);

            // Star cells only expand when height is not measured minimally.
            if ((modeHeight != MBMeasureMode.Minimal) && (stars > 0f)) {
                AdjustCells(cells, sizes, size, stars);
            }

            return PositionCells(cells, sizes, size, position);
        }

        private List<MBSizeF> MeasureCells(List<MBGridCell> cells, MBSizeF size) {
            // 65535 marks height as unbounded; MeasureCell compares against this exact value.
            MBSizeF checkSize = new MBSizeF(size.Width, 65535f);
            List<MBSizeF> sizes = new List<MBSizeF>();
            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];
                if (cell.View != null) {
                    // The width stays the offered width for every sizing; only the height is
                    // pinned before measuring.
                    MBSizeF cellSize = checkSize;
                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed: {
                            cellSize.Height = MBMetrics.Scale(cell.Size);
                        } break;
                        case MBGridSizing.FixedNoScale: {
                            cellSize.Height = cell.Size;
                        } break;
                    }

                    // Height is forced back to the fixed size after measuring so the view cannot
                    // override it.
                    cellSize = MeasureCell(cell, cellSize);

                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed: {
                            cellSize.Height = MBMetrics.Scale(cell.Size);
                        } break;

                        case MBGridSizing.FixedNoScale: {
                            cellSize.Height = cell.Size;
                        } break;
                    }

                    // The stored slot height includes the vertical margin, which PositionCell
                    // subtracts again: a Fixed cell whose scaled size is 40, with 5 top and 5
                    // bottom margin, takes a 50 slot, and its view gets a 40 high frame starting 5
                    // below the slot's top.
                    cellSize.Height += cell.Margin.ScaledHeight;

                    sizes.Add(cellSize);
                } else {
                    // View-less Auto cells add an empty size, which keeps the indexes later
                    // loops use aligned with cells.
                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed:
                        case MBGridSizing.FixedOverflow: {
                            sizes.Add(new MBSizeF(0, MBMetrics.Scale(cell.Size)));
                        } break;

                        case MBGridSizing.FixedNoScale: {
                            sizes.Add(new MBSizeF(0, cell.Size));
                        } break;

                        case MBGridSizing.Star: {
                            sizes.Add(MBSizeF.Empty);
                        } break;


                        default: {
                            sizes.Add(MBSizeF.Empty);
                        } break;
                    }
                }
            }

            return sizes;
        }

        /// <summary>
        /// The width offered to the view excludes the grid's horizontal padding unless the cell is
        /// edge-to-edge. FixedOverflow is not IsFixed, so it is measured AtMost and keeps its own
        /// measured height.
        /// </summary>
        private MBSizeF MeasureCell(MBGridCell cell, MBSizeF size) {
            MBSizeF sizeCell = size;
            if (!cell.IsEdgeToEdge) {
                sizeCell.Width -= this.Padding.ScaledWidth;
            }

            MBMeasureMode modeHeight = cell.Sizing.IsFixed() ? MBMeasureMode.Exactly : MBMeasureMode.AtMost;
            MBSizeF sizeView = cell.View.Measure(sizeCell, MBMeasureMode.AtMost, modeHeight);

            // Fill stretches to available width, minus padding unless edge-to-edge, unless width
            // is unbounded.
            if ((size.Width != 65535f) && (cell.Alignment == MBGridAlignment.Stretch)) {
                sizeView.Width = sizeCell.Width;
            }

            return sizeView;
        }

        /// <summary>
        /// Runs after MeasureCells, whose non-star heights already include their margins, so those
        /// margins also shrink the space shared among stars.
        /// </summary>
        private void AdjustCells(List<MBGridCell> cells, List<MBSizeF> sizes, MBSizeF size, float stars) {
            // E.g. height 500, padding 20, fixed rows 100 and stars 1+1: each star row gets 190
            // plus its margin.
            float f = size.Height;
            f -= this.Padding.ScaledHeight;

            for (int i = 0, ii = cells.Count; i < ii; i++) {
                if (cells[i].Sizing != MBGridSizing.Star) {
                    f -= sizes[i].Height;
                }
            }

            // Negative remaining space gives star rows zero height.
            float perStar = Math.Max(0, f / stars);

            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];

                if (cell.Sizing != MBGridSizing.Star) {
                    continue;
                }

                // With perStar 50, a weight 2 cell with 4 total vertical margin gets a 104 slot
                // and its view a 100 high frame.
                MBSizeF size_cell = sizes[i];
                size_cell.Height = perStar * cell.Size + cell.Margin.ScaledHeight;

                if (cell.View != null) {
                    // Remeasured at the final height to get a consistent width.
                    MBSizeF newSize = new MBSizeF(size.Width, size_cell.Height);
                    size_cell.Width = MeasureCell(cell, newSize).Width;
                }

                sizes[i] = size_cell;
            }
        }

        /// <summary>
        /// Walks the cells top to bottom with a running y. With top and bottom padding 10 and
        /// visible slots of 40 and 60, the cells start at y 10 and 50 and the returned height is
        /// 120. Width is the widest slot plus horizontal padding.
        /// </summary>
        private MBSizeF PositionCells(List<MBGridCell> cells, List<MBSizeF> sizes, MBSizeF size, bool position) {
            float fHeight = this.Padding.ScaledTop;
            float fWidth = 0f;
            bool isEdgeToEdge = false;

            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];
                if (cell.View != null) {
                    MBSizeF size_cell = sizes[i];
                    if (position) {
                        PositionCell(cell, fHeight, size, size_cell);
                    }

                    // FixedOverflow advances by its scaled Size, not its measured height.
                    if (cell.Sizing == MBGridSizing.FixedOverflow) {
                        fHeight += MBMetrics.Scale(cell.Size);
                    } else {
                        fHeight += size_cell.Height;
                    }

                    fWidth = Math.Max(fWidth, size_cell.Width);
                } else {
                    // A view-less spacer only advances y and is left out of the width maximum.
                    fHeight += sizes[i].Height;
                }

                isEdgeToEdge |= cell.IsEdgeToEdge;
            }

            fHeight += this.Padding.ScaledBottom;
            // Horizontal padding is dropped from the width if any visible cell is edge-to-edge.
            if (!isEdgeToEdge) {
                fWidth += this.Padding.ScaledWidth;
            }

            return new MBSizeF(fWidth, fHeight);
        }

        /// <summary>
        /// y is the slot's top edge, passed by value, so offsets added here do not move later
        /// cells. Center alignment ignores padding, while Start and End add the left or right
        /// padding unless the cell is edge-to-edge.
        /// </summary>
        private void PositionCell(MBGridCell cell, float y, MBSizeF size, MBSizeF sizeView) {
            float x = 0f;
            float height = sizeView.Height;
            float width = sizeView.Width;

            switch (cell.Alignment) {
                case MBGridAlignment.Center: {
                    x += size.Width.Center(sizeView.Width);
                } break;

                case MBGridAlignment.End: {
                    if (!cell.IsEdgeToEdge) {
                        x += size.Width - sizeView.Width - this.Padding.ScaledRight;
                    } else {
                        x += size.Width - sizeView.Width;
                    }
                } break;

                default: {
                    if (!cell.IsEdgeToEdge) {
                        x += this.Padding.ScaledLeft;
                    }
                } break;
            }

            MBThickness cellMargin = cell.Margin;
            // The left margin always applies; only the vertical offset centres FixedOverflow views
            // in their slot.
            x += cellMargin.ScaledLeft;
            if (cell.Sizing == MBGridSizing.FixedOverflow) {
                y += MBMetrics.Scale(cell.Size).Center(height);
            } else {
                y += cellMargin.ScaledTop;
            }
            // Takes the margin back out of the slot, which MeasureCells or AdjustCells had grown
            // by the same vertical margin.
            height -= cellMargin.ScaledHeight;
            width -= cellMargin.ScaledWidth;

            cell.View.SetFrame(new MBRectangleF(x, y, width, height), false);
        }
    }
}
