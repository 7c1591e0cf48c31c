/*
 * Presents the day picker view's settings as properties that notify listeners and can be driven by
 * bindings. Each plain property forwards to MBActionSheetDayPickerItem and raises a change only
 * when the value really differs. Each ...Binding property owns one Binding, aims it at this item
 * and the matching property, then updates it at once. Taps change the selection inside the view,
 * whose DaysSelectedChanged event is relayed here as a DaysSelected change. Disposal releases all
 * five bindings and detaches from that event.
 */
namespace Dorladex.Controls
{
    using System;
    using System.Linq;
    using Dorladex.Collections;
    using Dorladex.Data;

    internal class ActionSheetDayPickerItem : ActionSheetItem
    {
        /// <summary>
        /// Each binding belongs to this item. Assigning another one, or null, through its property
        /// disposes the one held before.
        /// </summary>
        private Binding daySelectedBackgroundColorBinding;
        private Binding dayPressedBackgroundColorBinding;
        private Binding maximumNumberOfDaysBinding;
        private Binding daysSelectedBinding;
        private Binding dismissesOnMaximumPickedBinding;

        /// <summary>
        /// The view created here is handed to the base, and View casts it back. InitializeTheme
        /// then subscribes to the view's selection event.
        /// </summary>
        public ActionSheetDayPickerItem()
            : base(new MBActionSheetDayPickerItem())
        {
            InitializeTheme();
        }

        public MBActionSheetDayPickerItem View
        {
            get
            {
                return (MBActionSheetDayPickerItem)base.View;
            }
        }

        public MBColor DaySelectedBackgroundColor
        {
            get
            {
                return View.DaySelectedBackgroundColor;
            }
            set
            {
                // Assigning an equal color does nothing, so listeners get no redundant change
                // notice.
                if (!MBColor.Equals(View.DaySelectedBackgroundColor, value))
                {
                    View.DaySelectedBackgroundColor = value;

                    OnPropertyChanged(nameof(DaySelectedBackgroundColor));
                }
            }
        }

        public Binding DaySelectedBackgroundColorBinding
        {
            get
            {
                return daySelectedBackgroundColorBinding;
            }
            set
            {
                // Reassigning the same binding does nothing. A different one first disposes the
                // binding held before.
                if (daySelectedBackgroundColorBinding != value)
                {
                    if (daySelectedBackgroundColorBinding != null)
                    {
                        daySelectedBackgroundColorBinding.Dispose();
                    }

                    daySelectedBackgroundColorBinding = value;

                    if (daySelectedBackgroundColorBinding != null)
                    {
                        // Target and TargetPath are set before UpdateTarget so the call acts on
                        // this item's property. The path is a plain string, so it must be kept in
                        // step with the property name if that is renamed.
                        daySelectedBackgroundColorBinding.Target = this;
                        daySelectedBackgroundColorBinding.TargetPath = "DaySelectedBackgroundColor";
                        daySelectedBackgroundColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(DaySelectedBackgroundColorBinding));
                }
            }
        }

        public MBColor DayPressedBackgroundColor
        {
            get
            {
                return View.DayPressedBackgroundColor;
            }
            set
            {
                if (!MBColor.Equals(View.DayPressedBackgroundColor, value))
                {
                    View.DayPressedBackgroundColor = value;

                    OnPropertyChanged(nameof(DayPressedBackgroundColor));
                }
            }
        }

        public Binding DayPressedBackgroundColorBinding
        {
            get
            {
                return dayPressedBackgroundColorBinding;
            }
            set
            {
                if (dayPressedBackgroundColorBinding != value)
                {
                    if (dayPressedBackgroundColorBinding != null)
                    {
                        dayPressedBackgroundColorBinding.Dispose();
                    }

                    dayPressedBackgroundColorBinding = value;

                    if (dayPressedBackgroundColorBinding != null)
                    {
                        dayPressedBackgroundColorBinding.Target = this;
                        dayPressedBackgroundColorBinding.TargetPath = "DayPressedBackgroundColor";
                        dayPressedBackgroundColorBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(DayPressedBackgroundColorBinding));
                }
            }
        }

        /// <summary>
        /// The view builds a new array on each read, so changing the returned array does not alter
        /// the selection.
        /// </summary>
        public int[] DaysSelected
        {
            get
            {
                return View.DaysSelected;
            }
            set
            {
                // A null value always passes, and the view's setter then clears its list.
                // Otherwise the comparison is order-sensitive: [5, 3] replacing [3, 5] counts as a
                // change. The view's setter raises no DaysSelectedChanged and resets its
                // replacement index to 0, so the notice below is the only one sent for a change
                // made in code.
                if (value == null || !View.DaysSelected.SequenceEqual(value))
                {
                    View.DaysSelected = value;

                    OnPropertyChanged(nameof(DaysSelected));
                }
            }
        }

        public Binding DaysSelectedBinding
        {
            get
            {
                return daysSelectedBinding;
            }
            set
            {
                if (daysSelectedBinding != value)
                {
                    if (daysSelectedBinding != null)
                    {
                        daysSelectedBinding.Dispose();
                    }

                    daysSelectedBinding = value;

                    if (daysSelectedBinding != null)
                    {
                        daysSelectedBinding.Target = this;
                        daysSelectedBinding.TargetPath = "DaysSelected";
                        daysSelectedBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(DaysSelectedBinding));
                }
            }
        }

        /// <summary>
        /// The view starts at 1. Once the selection is full, a tap on a new day overwrites entries
        /// in turn. For example, with a maximum of 2, DaysSelected set to [3, 9] and the index
        /// reset to 0, tapping 12 gives [12, 9], and a further new day then replaces 9.
        /// </summary>
        public int MaximumNumberOfDays
        {
            get
            {
                return View.MaximumNumberOfDays;
            }
            set
            {
                if (View.MaximumNumberOfDays != value)
                {
                    View.MaximumNumberOfDays = value;

                    OnPropertyChanged(nameof(MaximumNumberOfDays));
                }
            }
        }

        public Binding MaximumNumberOfDaysBinding
        {
            get
            {
                return maximumNumberOfDaysBinding;
            }
            set
            {
                if (maximumNumberOfDaysBinding != value)
                {
                    if (maximumNumberOfDaysBinding != null)
                    {
                        maximumNumberOfDaysBinding.Dispose();
                    }

                    maximumNumberOfDaysBinding = value;

                    if (maximumNumberOfDaysBinding != null)
                    {
                        maximumNumberOfDaysBinding.Target = this;
                        maximumNumberOfDaysBinding.TargetPath = "MaximumNumberOfDays";
                        maximumNumberOfDaysBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(MaximumNumberOfDaysBinding));
                }
            }
        }

        /// <summary>
        /// When on, the view calls OnClicked after any tap that changes the selection, if the count
        /// then equals MaximumNumberOfDays. With a maximum of 2, picking a second day dismisses.
        /// </summary>
        public bool DismissesOnMaximumPicked
        {
            get
            {
                return View.DismissesOnMaximumPicked;
            }
            set
            {
                if (View.DismissesOnMaximumPicked != value)
                {
                    View.DismissesOnMaximumPicked = value;

                    OnPropertyChanged(nameof(DismissesOnMaximumPicked));
                }
            }
        }

        public Binding DismissesOnMaximumPickedBinding
        {
            get
            {
                return dismissesOnMaximumPickedBinding;
            }
            set
            {
                if (dismissesOnMaximumPickedBinding != value)
                {
                    if (dismissesOnMaximumPickedBinding != null)
                    {
                        dismissesOnMaximumPickedBinding.Dispose();
                    }

                    dismissesOnMaximumPickedBinding = value;

                    if (dismissesOnMaximumPickedBinding != null)
                    {
                        dismissesOnMaximumPickedBinding.Target = this;
                        dismissesOnMaximumPickedBinding.TargetPath = "DismissesOnMaximumPicked";
                        dismissesOnMaximumPickedBinding.UpdateTarget();
                    }

                    OnPropertyChanged(nameof(DismissesOnMaximumPickedBinding));
                }
            }
        }

        /// <summary>
        /// Setting each binding to null goes through its setter, which disposes it. Removing the
        /// handler stops the view from calling back into this item.
        /// </summary>
        protected override void OnDisposed()
        {
            DaySelectedBackgroundColorBinding = null;
            DayPressedBackgroundColorBinding = null;
            DaysSelectedBinding = null;
            MaximumNumberOfDaysBinding = null;
            DismissesOnMaximumPickedBinding = null;

            View.DaysSelectedChanged -= OnDaysSelectedChanged;

            base.OnDisposed();
        }

        /// <summary>
        /// Relays selection changes made by taps, which the view reports only through its event, as
        /// a DaysSelected property change.
        /// </summary>
        private void OnDaysSelectedChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(DaysSelected));
        }

        /// <summary>
        /// The only setup needed here is this subscription. Colors, the maximum and the measured
        /// day texts are set up by the view itself.
        /// </summary>
        private void InitializeTheme()
        {
            View.DaysSelectedChanged += OnDaysSelectedChanged;
        }
    }
}
