/*
 * Lays cells out left to right in a single row. PositionViews keeps only cells that are view-less
 * or visible and sums the Star weights among them. MeasureCells then sizes each kept cell,
 * AdjustCells shares the leftover width among Star cells, and PositionCells advances along x to
 * total the width and, when asked, set each view's frame. The sizes list runs parallel to the kept
 * cells, so each step reads sizes[i] for cells[i].
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Dorladex;
using System;
using System.Collections.Generic;

namespace Dorladex.Controls {
    internal class MBHorizontalGrid : MBGrid {
        public MBHorizontalGrid() {
        }

        public MBHorizontalGrid(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
        }

        protected override MBSizeF PositionViews(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight, bool position) {
            List<MBGridCell> cells_all = this.Cells;
            float stars = 0f;

            // Hidden cells are dropped before measuring, so they take no width and their Star
            // weight does not count.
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

            List<MBSizeF> sizes = MeasureCells(cells, size);

            // Star cells are widened only when the width mode is not Minimal and the visible
            // weights sum above zero; otherwise they keep their measured width.
            if ((modeWidth != MBMeasureMode.Minimal) && (stars > 0f)) {
                AdjustCells(cells, sizes, size, stars);
            }

            return PositionCells(cells, sizes, size, position);
        }

        private List<MBSizeF> MeasureCells(List<MBGridCell> cells, MBSizeF size) {
            // Views are measured against a width of 65535 and the given height, unless their
            // sizing is fixed.
            MBSizeF checkSize = new MBSizeF(65535f, size.Height);
            List<MBSizeF> sizes = new List<MBSizeF>();
            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];
                if (cell.View != null) {
                    MBSizeF cellSize = checkSize;
                    // Fixed widths are set before measuring, so the view is measured at that
                    // width.
                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed: {
                            cellSize.Width = MBMetrics.Scale(cell.Size);
                        } break;
                        case MBGridSizing.FixedNoScale: {
                            cellSize.Width = cell.Size;
                        } break;
                    }

                    cellSize = MeasureCell(cell, cellSize);

                    // The fixed width is forced again after measuring, so the width the view
                    // reports never changes a fixed cell's width.
                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed: {
                            cellSize.Width = MBMetrics.Scale(cell.Size);
                        } break;

                        case MBGridSizing.FixedNoScale: {
                            cellSize.Width = cell.Size;
                        } break;
                    }

                    // Margin width is added to every view cell, so later steps treat sizes as
                    // outer widths.
                    cellSize.Width += cell.Margin.ScaledWidth;

                    sizes.Add(cellSize);
                } else {
                    // View-less cells still add a size entry, so sizes stays as long as cells
                    // and the indexes in later loops match.
                    switch (cell.Sizing) {
                        case MBGridSizing.Fixed:
                        case MBGridSizing.FixedOverflow: {
                            sizes.Add(new MBSizeF(MBMetrics.Scale(cell.Size), 0f));
                        } break;

                        case MBGridSizing.FixedNoScale: {
                            sizes.Add(new MBSizeF(cell.Size, 0));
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

        private MBSizeF MeasureCell(MBGridCell cell, MBSizeF size) {
            MBSizeF sizeCell = size;
            // Edge-to-edge cells get the full height; other cells lose the vertical padding.
            if (!cell.IsEdgeToEdge) {
                sizeCell.Height -= this.Padding.ScaledHeight;
            }

            MBMeasureMode modeWidth = cell.Sizing.IsFixed() ? MBMeasureMode.Exactly : MBMeasureMode.AtMost;
            MBSizeF sizeView = cell.View.Measure(sizeCell, modeWidth, MBMeasureMode.AtMost);

            // Stretch cells take the whole available cell height instead of the view's own, except
            // when the height is exactly 65535.
            if ((size.Height != 65535f) && (cell.Alignment == MBGridAlignment.Stretch)) {
                sizeView.Height = sizeCell.Height;
            }

            return sizeView;
        }

        /// <summary>
        /// Leftover width is size.Width minus horizontal padding minus every non-Star cell's width,
        /// margins included. Example: a width of 300, padding of 20, one Fixed cell of 80, and Star
        /// cells with weights 1 and 3 leave 200, or 50 per star. The Star cells then get 50 and 150
        /// plus their own margins. A negative leftover gives each Star cell only its margin width.
        /// </summary>
        private void AdjustCells(List<MBGridCell> cells, List<MBSizeF> sizes, MBSizeF size, float stars) {
            float f = size.Width;
            f -= this.Padding.ScaledWidth;

            for (int i = 0, ii = cells.Count; i < ii; i++) {
                if (cells[i].Sizing != MBGridSizing.Star) {
                    f -= sizes[i].Width;
                }
            }

            float perStar = Math.Max(0, f / stars);

            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];

                if (cell.Sizing != MBGridSizing.Star) {
                    continue;
                }

                MBSizeF size_cell = sizes[i];
                size_cell.Width = perStar * cell.Size + cell.Margin.ScaledWidth;

                // The view is measured again at its new width, so its height follows the final
                // width.
                if (cell.View != null) {
                    MBSizeF newSize = new MBSizeF(size_cell.Width, size.Height);
                    size_cell.Height = MeasureCell(cell, newSize).Height;
                }

                sizes[i] = size_cell;
            }
        }

        /// <summary>
        /// Starts at the left padding and adds each cell's width. View-less cells still advance x
        /// and act as spacers.
        /// </summary>
        private MBSizeF PositionCells(List<MBGridCell> cells, List<MBSizeF> sizes, MBSizeF size, bool position) {
            float fHeight = 0f;
            float fWidth = this.Padding.ScaledLeft;

            bool isEdgeToEdge = false;
            for (int i = 0, ii = cells.Count; i < ii; i++) {
                MBGridCell cell = cells[i];
                if (cell.View != null) {
                    MBSizeF size_cell = sizes[i];
                    if (position) {
                        PositionCell(cell, fWidth, size, size_cell);
                    }

                    // FixedOverflow cells advance by their scaled Size rather than their measured
                    // width, so a view's width can exceed the space it advances.
                    if (cell.Sizing == MBGridSizing.FixedOverflow) {
                        fWidth += MBMetrics.Scale(cell.Size);
                    } else {
                        fWidth += size_cell.Width;
                    }

                    fHeight = Math.Max(fHeight, size_cell.Height);
                } else {
                    fWidth += sizes[i].Width;
                }

                // A single edge-to-edge cell removes the vertical padding from the row height.
                isEdgeToEdge |= cell.IsEdgeToEdge;
            }

            fWidth += this.Padding.ScaledRight;
            if (!isEdgeToEdge) {
                fHeight += this.Padding.ScaledHeight;
            }

            return new MBSizeF(fWidth, fHeight);
        }

        private void PositionCell(MBGridCell cell, float x, MBSizeF size, MBSizeF sizeView) {
            float y = 0f;
            float height = sizeView.Height;
            float width = sizeView.Width;

            // Center uses the Center helper on the full height, ignoring padding. End aligns to
            // the bottom, above the bottom padding unless the cell is edge-to-edge. Every other
            // alignment, Stretch included, starts below the top padding unless the cell is
            // edge-to-edge.
            switch (cell.Alignment) {
                case MBGridAlignment.Center: {
                    y += size.Height.Center(sizeView.Height);
                } break;

                case MBGridAlignment.End: {
                    if (!cell.IsEdgeToEdge) {
                        y += size.Height - sizeView.Height - this.Padding.ScaledBottom;
                    } else {
                        y += size.Height - sizeView.Height;
                    }
                } break;

                default: {
                    if (!cell.IsEdgeToEdge) {
                        y += this.Padding.ScaledTop;
                    }
                } break;
            }

            MBThickness cellMargin = cell.Margin;
            // FixedOverflow views are centred in their scaled slot instead of being offset by the
            // left margin; the margin still shrinks width and height.
            if (cell.Sizing == MBGridSizing.FixedOverflow) {
                x += MBMetrics.Scale(cell.Size).Center(width);
            } else {
                x += cellMargin.ScaledLeft;
            }
            y += cellMargin.ScaledTop;
            height -= cellMargin.ScaledHeight;
            width -= cellMargin.ScaledWidth;

            // The frame is the cell's outer size less its margins.
            cell.View.SetFrame(new MBRectangleF(x, y, width, height), false);
        }
    }
}
