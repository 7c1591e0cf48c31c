/*
 * Holds an ordered list of MBGridCell entries and keeps the view's subviews and layout in step
 * with it, leaving the measuring and placing of cells to subclasses through PositionViews. Add,
 * Insert and Remove each update the list, attach or detach the cell's view, run the OnCellAdded or
 * OnCellRemoved hook, and request layout and redraw. OnMeasure calls PositionViews with position
 * false to get a size. OnLayout calls it with position true to set frames within the current
 * frame.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Dorladex;
using System;
using System.Collections.Generic;

namespace Dorladex.Controls {
    internal abstract class MBGrid : MBView {
        /// <summary>
        /// Cells returns this list itself, so changes made through it skip the hooks and layout
        /// requests below.
        /// </summary>
        private readonly List<MBGridCell> cells;
        private MBThickness padding;

        public MBGrid() {
            this.cells = new List<MBGridCell>();
            this.padding = MBThickness.Empty;
        }

        public MBGrid(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) {
        }

        public MBThickness Padding {
            get {
                return this.padding;
            }
            set {
                this.padding = value;
                this.SetNeedsLayout();
            }
        }

        public List<MBGridCell> Cells {
            get {
                return this.cells;
            }
        }

        public void Add(MBGridCell cell) {
            this.cells.Add(cell);

            if (cell.View != null) {
                AddSubview(cell.View);
            }

            // Edge-to-edge is decided once, when the cell is added; the base IsEdgeToEdge returns
            // false.
            cell.IsEdgeToEdge = IsEdgeToEdge(cell);
            OnCellAdded(cell);
            this.SetNeedsLayoutOnSuperviews();
            SetNeedsDisplay();
        }

        public void Insert(MBGridCell cell, int index) {
            this.cells.Insert(index, cell);

            if (cell.View != null) {
                AddSubview(cell.View);
            }

            cell.IsEdgeToEdge = IsEdgeToEdge(cell);
            OnCellAdded(cell);
            this.SetNeedsLayoutOnSuperviews();
            SetNeedsDisplay();
        }

        public void Remove(MBGridCell cell) {
            if (this.cells.Remove(cell)) {
                Android.Views.View view = cell.View;
                if (view != null) {
                    view.RemoveFromSuperview();
                }
                OnCellRemoved(cell);
                this.SetNeedsLayoutOnSuperviews();
                SetNeedsDisplay();
            }
        }

        /// <summary>
        /// With removeViews false, the hooks still run and the list is cleared, but subviews stay
        /// attached and no layout is requested. Otherwise every subview is removed, not only cell
        /// views.
        /// </summary>
        public void RemoveAll(bool removeViews = true) {
            for (int i = 0, ii = this.cells.Count; i < ii; i++) {
                OnCellRemoved(this.cells[i]);
            }

            this.cells.Clear();

            if (removeViews) {
                RemoveAllSubviews();
                this.SetNeedsLayoutOnSuperviews();
                SetNeedsDisplay();
            }
        }

        protected virtual void OnCellAdded(MBGridCell cell) {
        }

        protected virtual void OnCellRemoved(MBGridCell cell) {
        }

        protected virtual bool IsEdgeToEdge(MBGridCell cell) {
            return false;
        }

        /// <summary>
        /// An empty grid measures as MBSizeF.Empty and skips PositionViews.
        /// </summary>
        protected override MBSizeF OnMeasure(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight) {
            if (this.cells.Count == 0) {
                return MBSizeF.Empty;
            }

            return PositionViews(size, modeWidth, modeHeight, false);
        }

        protected override void OnLayout(bool changed) {
            if (this.cells.Count == 0) {
                return;
            }

            MBRectangleF frame = GetRelativeFrame();
            PositionViews(frame.Size, MBMeasureMode.AtMost, MBMeasureMode.AtMost, true);
        }

        protected abstract MBSizeF PositionViews(MBSizeF size, MBMeasureMode modeWidth, MBMeasureMode modeHeight, bool position);
    }
}
