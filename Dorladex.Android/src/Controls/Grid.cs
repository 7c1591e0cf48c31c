/*
 * Wraps an MBGrid view as a control whose cells come either from direct Add calls or from a
 * GridItemProvider. Every Add overload and RemoveAll throws InvalidOperationException while a
 * provider is set, so the provider then drives the cell list through its ItemAdded, ItemRemoved
 * and ItemsReset events. A cell that has a control goes through AddControl before its MBGridCell
 * reaches the view. On removal, the view drops the cell before RemoveControl or RemoveAllControls
 * runs. The grid disposes any provider it replaces, and the one still set when it is disposed.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Dorladex;
using System;
using System.Linq;

namespace Dorladex.Controls {
    internal abstract class Grid : Control<MBGrid> {
        /// <summary>
        /// Changed only through ItemProvider, which keeps the event subscriptions and disposal in
        /// step with this field.
        /// </summary>
        private GridItemProvider provider;

        protected Grid(MBGrid grid) : base(grid) {
        }

        public GridItemProvider ItemProvider {
            get {
                return this.provider;
            }
            set {
                // Assigning the same instance does nothing. Otherwise the old provider's cells are
                // cleared, its handlers are detached and it is disposed. Then the new provider is
                // subscribed before PopulateProviderItems runs. Setting null clears every cell and
                // leaves the grid ready for Add again.
                if (this.provider != value) {
                    if (this.provider != null) {
                        RemoveProviderItems();
                        this.provider.ItemAdded -= OnProviderItemAdded;
                        this.provider.ItemRemoved -= OnProviderItemRemoved;
                        this.provider.ItemsReset -= OnProviderItemsReset;
                        this.provider.Dispose();
                    }

                    this.provider = value;

                    if (this.provider != null) {
                        this.provider.ItemAdded += OnProviderItemAdded;
                        this.provider.ItemRemoved += OnProviderItemRemoved;
                        this.provider.ItemsReset += OnProviderItemsReset;
                        PopulateProviderItems();
                    }

                    OnPropertyChanged("ItemProvider");
                }
            }
        }

        /// <summary>
        /// Forwards to the view, whose setter requests a new layout, then raises the change
        /// notification.
        /// </summary>
        public MBThickness Padding {
            get {
                return this.View.Padding;
            }
            set {
                this.View.Padding = value;
                OnPropertyChanged("Padding");
            }
        }

        /// <summary>
        /// Adds a cell with no view. MBHorizontalGrid still reserves width for it from sizing and
        /// size.
        /// </summary>
        public void Add(MBGridSizing sizing, float size) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, size);
        }

        public void Add(MBGridSizing sizing, float size, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, size, control);
        }

        public void Add(MBGridSizing sizing, MBGridAlignment alignment, float size, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, alignment, size, control);
        }

        public void Add(MBGridSizing sizing, MBGridAlignment alignment, float size, MBThickness margin, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, alignment, size, margin, control);
        }

        /// <summary>
        /// An Auto sized cell.
        /// </summary>
        public void Add(Control control) {
            // Goes through the checked overload, so it also throws while a provider is set.
            Add(MBGridSizing.Auto, control);
        }

        public void Add(MBGridSizing sizing, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, control);
        }

        public void Add(MBGridSizing sizing, MBGridAlignment alignment, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, alignment, control);
        }

        public void Add(MBGridSizing sizing, MBGridAlignment alignment, MBThickness margin, Control control) {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot add cell when provider is active.");
            }

            OnAdd(sizing, alignment, margin, control);
        }

        /// <summary>
        /// While a provider is set this throws; setting ItemProvider to null clears the cells
        /// instead.
        /// </summary>
        public void RemoveAll() {
            if (this.provider != null) {
                throw new InvalidOperationException("Cannot remove all when provider is active.");
            }

            OnRemoveAll();
        }

        /// <summary>
        /// RemoveAll(false) empties the cell list and runs OnCellRemoved for each cell, but leaves
        /// subviews attached and requests no layout. The provider is unsubscribed before disposal
        /// so its events no longer reach this control.
        /// </summary>
        protected override void OnDisposed() {
            this.View.RemoveAll(false);

            if (this.provider != null) {
                this.provider.ItemAdded -= OnProviderItemAdded;
                this.provider.ItemRemoved -= OnProviderItemRemoved;
                this.provider.ItemsReset -= OnProviderItemsReset;
                this.provider.Dispose();
            }

            base.OnDisposed();
        }

        private void OnAdd(MBGridSizing sizing, float size) {
            this.View.Add(new MBGridCell(sizing, size));
        }

        private void OnAdd(MBGridSizing sizing, float size, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, size, control.UIView));
        }

        private void OnAdd(MBGridSizing sizing, MBGridAlignment alignment, float size, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, alignment, size, control.UIView));
        }

        private void OnAdd(MBGridSizing sizing, MBGridAlignment alignment, float size, MBThickness margin, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, alignment, size, margin, control.UIView));
        }

        private void OnAdd(MBGridSizing sizing, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, control.UIView));
        }

        private void OnAdd(MBGridSizing sizing, MBGridAlignment alignment, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, alignment, control.UIView));
        }

        private void OnAdd(MBGridSizing sizing, MBGridAlignment alignment, MBThickness margin, Control control) {
            AddControl(control);
            this.View.Add(new MBGridCell(sizing, alignment, margin, control.UIView));
        }

        /// <summary>
        /// The index goes straight to List.Insert in the view, so it must lie between 0 and the
        /// current cell count or ArgumentOutOfRangeException is thrown.
        /// </summary>
        private void OnInsert(int index, MBGridSizing sizing, MBThickness margin, Control control) {
            AddControl(control);
            this.View.Insert(new MBGridCell(sizing, margin, control.UIView), index);
        }

        /// <summary>
        /// The view drops its cells and all subviews before RemoveAllControls runs.
        /// </summary>
        private void OnRemoveAll() {
            this.View.RemoveAll();
            RemoveAllControls();
        }

        /// <summary>
        /// Clears every cell, including any added through Add before the provider was set, not only
        /// those the provider created.
        /// </summary>
        private void RemoveProviderItems() {
            OnRemoveAll();
        }

        /// <summary>
        /// Populated cells go through AddControl, like cells added through OnAdd and OnInsert.
        /// </summary>
        private void PopulateProviderItems() {
            // Every item gets the provider's Sizing, Alignment, Size and Margin, read again for
            // each cell.
            foreach (Control item in this.provider.GetItems()) {
                AddControl(item);
                this.View.Add(new MBGridCell(this.provider.Sizing, this.provider.Alignment, this.provider.Size, this.provider.Margin, item.UIView));
            }
        }

        /// <summary>
        /// Inserted cells use Auto sizing and the provider's Margin, with default alignment and
        /// size.
        /// </summary>
        private void OnProviderItemAdded(object sender, GridItemProviderEventArgs e) {
            OnInsert(e.Index, MBGridSizing.Auto, this.provider.Margin, e.Item);
        }

        private void OnProviderItemRemoved(object sender, GridItemProviderEventArgs e) {
            // Matches by view reference. An item whose UIView is in no cell is ignored, so
            // RemoveControl runs only for items that are shown.
            MBGridCell cell = this.View.Cells.Where(c => c.View == e.Item.UIView).FirstOrDefault();

            if (cell != null) {
                this.View.Remove(cell);
                RemoveControl(e.Item);
            }
        }

        /// <summary>
        /// Rebuilds from scratch: all cells are removed, then GetItems is enumerated again.
        /// </summary>
        private void OnProviderItemsReset(object sender, EventArgs e) {
            RemoveProviderItems();
            PopulateProviderItems();
        }
    }
}
