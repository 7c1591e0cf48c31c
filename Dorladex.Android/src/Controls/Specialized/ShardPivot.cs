/*
 * Generic base for a pivot control. Its items are a run of struct values from MinValue to
 * MaxValue, stepped by the subclass's GetNext and labeled by GetText, optionally preceded by
 * StartValue and followed by EndValue. Setting any of these four values rebuilds the item list and
 * pushes it to the wrapped MBShardPivot. SelectedItem flows both ways: the setter writes it to the
 * view, and the view's SelectedItemChanged event copies it back and raises a notification. Every
 * value property has a Binding counterpart that uses the dispose, retarget, update pattern.
 * OnDisposed releases all the bindings and unhooks the event.
 */
using System;
using System.Collections.Generic;

using Dorladex.Data;

namespace Dorladex.Controls.Specialized
{
    /// <summary>
    /// UpdateItems compares bounds with Comparer&lt;T&gt;.Default, whose Compare throws
    /// ArgumentException if T implements neither IComparable&lt;T&gt; nor IComparable.
    /// </summary>
    internal abstract class ShardPivot<T> : Control<MBShardPivot> where T : struct
    {
        private T minValue;

        private Binding minValueBinding;

        private T maxValue;

        private Binding maxValueBinding;

        /// <summary>
        /// Null means there is no leading item before minValue.
        /// </summary>
        private T? startValue;

        private Binding startValueBinding;

        /// <summary>
        /// Null means there is no trailing item after maxValue.
        /// </summary>
        private T? endValue;

        private Binding endValueBinding;

        /// <summary>
        /// Starts as default(T) until it is set or until the view reports a selection.
        /// </summary>
        private T selectedItem;

        private Binding selectedItemBinding;

        public ShardPivot()
            : base(new MBShardPivot())
        {
            InitializeTheme();
        }

        public T MinValue
        {
            get { return minValue; }
            set
            {
                // Struct Equals compares by value, so assigning an equal value skips the rebuild
                // and the notification.
                if (minValue.Equals(value))
                    return;

                minValue = value;
                // The items are rebuilt before the notification, so handlers see the view already
                // updated.
                UpdateItems();
                OnPropertyChanged("MinValue");
            }
        }

        public Binding MinValueBinding
        {
            get { return minValueBinding; }
            set
            {
                if (minValueBinding == value)
                    return;

                if (minValueBinding != null)
                    minValueBinding.Dispose();
                minValueBinding = value;
                if (minValueBinding != null)
                {
                    minValueBinding.Target = this;
                    minValueBinding.TargetPath = "MinValue";
                    minValueBinding.UpdateTarget();
                }

                OnPropertyChanged("MinValueBinding");
            }
        }

        public T MaxValue
        {
            get { return maxValue; }
            set
            {
                if (maxValue.Equals(value))
                    return;

                maxValue = value;
                UpdateItems();
                OnPropertyChanged("MaxValue");
            }
        }

        public Binding MaxValueBinding
        {
            get { return maxValueBinding; }
            set
            {
                if (maxValueBinding == value)
                    return;

                if (maxValueBinding != null)
                    maxValueBinding.Dispose();
                maxValueBinding = value;
                if (maxValueBinding != null)
                {
                    maxValueBinding.Target = this;
                    maxValueBinding.TargetPath = "MaxValue";
                    maxValueBinding.UpdateTarget();
                }

                OnPropertyChanged("MaxValueBinding");
            }
        }

        public T? StartValue
        {
            get { return startValue; }
            set
            {
                // Nullable Equals treats two nulls as equal. For example, changing from null to 3
                // rebuilds the items and adds a leading item.
                if (startValue.Equals(value))
                    return;

                startValue = value;
                UpdateItems();
                OnPropertyChanged("StartValue");
            }
        }

        public Binding StartValueBinding
        {
            get { return startValueBinding; }
            set
            {
                if (startValueBinding == value)
                    return;

                if (startValueBinding != null)
                    startValueBinding.Dispose();
                startValueBinding = value;
                if (startValueBinding != null)
                {
                    startValueBinding.Target = this;
                    startValueBinding.TargetPath = "StartValue";
                    startValueBinding.UpdateTarget();
                }

                OnPropertyChanged("StartValueBinding");
            }
        }
        
        public T? EndValue
        {
            get { return endValue; }
            set
            {
                if (endValue.Equals(value))
                    return;

                endValue = value;
                UpdateItems();
                OnPropertyChanged("EndValue");
            }
        }

        public Binding EndValueBinding
        {
            get { return endValueBinding; }
            set
            {
                if (endValueBinding == value)
                    return;

                if (endValueBinding != null)
                    endValueBinding.Dispose();
                endValueBinding = value;
                if (endValueBinding != null)
                {
                    endValueBinding.Target = this;
                    endValueBinding.TargetPath = "EndValue";
                    endValueBinding.UpdateTarget();
                }

                OnPropertyChanged("EndValueBinding");
            }
        }

        public T SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem.Equals(value))
                    return;

                // Selection does not rebuild the items, so each item's selected flag stays as
                // GetIsSelected computed it in the last UpdateItems.
                selectedItem = value;
                View.SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public Binding SelectedItemBinding
        {
            get { return selectedItemBinding; }
            set
            {
                if (selectedItemBinding == value)
                    return;

                if (selectedItemBinding != null)
                    selectedItemBinding.Dispose();
                selectedItemBinding = value;
                if (selectedItemBinding != null)
                {
                    selectedItemBinding.Target = this;
                    selectedItemBinding.TargetPath = "SelectedItem";
                    selectedItemBinding.UpdateTarget();
                }

                OnPropertyChanged("SelectedItemBinding");
            }
        }

        protected abstract T GetNext(T value);

        /// <summary>
        /// Supplies the label shown for each item, including the start and end values.
        /// </summary>
        protected abstract string GetText(T value);

        /// <summary>
        /// By default only the item equal to selectedItem is marked; overrides can mark others.
        /// </summary>
        protected virtual bool GetIsSelected(T value)
        {
            return value.Equals(selectedItem);
        }

        /// <summary>
        /// GetNext must reach maxValue exactly from minValue. If it passes over maxValue, this loop
        /// never ends. While minValue is after maxValue, as when one bound is set before the other,
        /// the items are left as they are. When min equals max, one item is produced.
        /// </summary>
        protected virtual void UpdateItems()
        {
            if (Comparer<T>.Default.Compare(minValue, maxValue) > 0)
                return;

            var items = new List<MBShardPivot.MBShardPivotItem>();
            if (startValue.HasValue)
                items.Add(new MBShardPivot.MBShardPivotItem(startValue.Value, GetText(startValue.Value), GetIsSelected(startValue.Value)));
            // Example with int-like values stepping by 1, Min 1, Max 3, Start 0 and End 4: the
            // items come out as 0, 1, 2, 3, 4.
            T item = minValue;
            while (true)
            {
                items.Add(new MBShardPivot.MBShardPivotItem(item, GetText(item), GetIsSelected(item)));
                if (item.Equals(maxValue))
                    break;
                item = GetNext(item);
            }
            if (endValue.HasValue)
                items.Add(new MBShardPivot.MBShardPivotItem(endValue.Value, GetText(endValue.Value), GetIsSelected(endValue.Value)));
            // The whole list is replaced on every rebuild, not changed item by item.
            View.SetItems(items);
        }

        protected override void OnDisposed()
        {
            // Each binding is released through its setter, and the view event is unhooked before
            // the base disposal.
            EndValueBinding = null;
            MaxValueBinding = null;
            MinValueBinding = null;
            StartValueBinding = null;
            SelectedItemBinding = null;
            View.SelectedItemChanged -= OnSelectedItemChanged;
            base.OnDisposed();
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            // The field is written directly rather than through the setter, so the value is not
            // written back to the view and the items are not rebuilt.
            selectedItem = (T)View.SelectedItem;
            OnPropertyChanged("SelectedItem");
        }

        private void InitializeTheme()
        {
            // Hooked once at construction and unhooked in OnDisposed.
            View.SelectedItemChanged += OnSelectedItemChanged;
        }
    }
}
