using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Dorladex.Data;

namespace Dorladex.Controls {
    /// <summary>
    /// Grid item provider over a bound list: RenderCallback makes the control of each item, and
    /// a list that raises change events keeps the grid in step. The provider disposes the controls
    /// it made once they leave the grid.
    /// </summary>
    internal class GridItemProvider<T> : GridItemProvider {
        private Binding itemsBinding;
        private IEnumerable<T> items;
        private List<Control> controls;

        public Func<T, Control> RenderCallback { get; set; }

        public Binding ItemsBinding {
            get {
                return this.itemsBinding;
            }
            set {
                if (this.itemsBinding != value) {
                    if (this.itemsBinding != null) {
                        this.itemsBinding.Dispose();
                    }

                    this.itemsBinding = value;

                    if (this.itemsBinding != null) {
                        this.itemsBinding.Target = this;
                        this.itemsBinding.TargetPath = "Items";
                        this.itemsBinding.UpdateTarget();
                    }
                }
            }
        }

        public IEnumerable<T> Items {
            get {
                return this.items;
            }
            set {
                if (this.items != value) {
                    var notifying = this.items as INotifyCollectionChanged;
                    if (notifying != null) {
                        notifying.CollectionChanged -= OnCollectionChanged;
                    }

                    this.items = value;

                    notifying = this.items as INotifyCollectionChanged;
                    if (notifying != null) {
                        notifying.CollectionChanged += OnCollectionChanged;
                    }

                    Reset();
                }
            }
        }

        /// <summary>
        /// The controls are made when first asked for, so RenderCallback can be set after the
        /// items.
        /// </summary>
        public override IEnumerable<Control> GetItems() {
            if (this.controls == null) {
                this.controls = this.items == null ? new List<Control>() : this.items.Select(Render).ToList();
            }

            return this.controls;
        }

        public override void Dispose() {
            ItemsBinding = null;
            Items = null;
        }

        private Control Render(T item) {
            return RenderCallback(item);
        }

        /// <summary>
        /// The grid lets go of the old controls first, then they are disposed.
        /// </summary>
        private void Reset() {
            var old = this.controls;
            this.controls = null;
            OnItemsReset();

            if (old != null) {
                foreach (Control control in old) {
                    control.Dispose();
                }
            }
        }

        /// <summary>
        /// Single adds and removes are passed on one by one; any other change rebuilds every cell.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (this.controls == null) {
                return;
            }

            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewStartingIndex >= 0) {
                        int index = e.NewStartingIndex;
                        foreach (T item in e.NewItems) {
                            Control control = Render(item);
                            this.controls.Insert(index, control);
                            OnItemAdded(control, index);
                            index++;
                        }
                        return;
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldStartingIndex >= 0) {
                        for (int i = 0; i < e.OldItems.Count; i++) {
                            Control control = this.controls[e.OldStartingIndex];
                            this.controls.RemoveAt(e.OldStartingIndex);
                            OnItemRemoved(control, e.OldStartingIndex);
                            control.Dispose();
                        }
                        return;
                    }
                    break;
            }

            Reset();
        }
    }
}
