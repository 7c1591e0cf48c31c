/*
 * Wraps an MBDayOfMonthPicker view as a bindable control that tracks a selected day and a set of
 * disabled days. Either value can be driven by a Binding, which is pointed at the matching
 * property and pushes its source value in at once. When the view reports a new selection, the
 * control re-raises SelectedDay and runs the optional Command with that day. Disposal drops both
 * bindings and detaches from the view event.
 */
using System;
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal class DayOfMonthPicker : Control<MBDayOfMonthPicker>
    {
        private ICommand command;
        private Binding selectedDayBinding;
        private Binding disabledDaysBinding;

        public DayOfMonthPicker()
            : base(new MBDayOfMonthPicker())
        {
            InitializeTheme();
        }

        public ICommand Command
        {
            get => this.command;
            set {
                if (this.command != value)
                {
                    this.command = value;
                    this.OnPropertyChanged(nameof(this.Command));
                }
            }
        }

        public int[] DisabledDays
        {
            get => this.View.DisabledDays;
            set {
                if (value != this.View.DisabledDays)
                {
                    this.View.DisabledDays = value;
                    this.OnPropertyChanged(nameof(this.DisabledDays));
                }
            }
        }

        public Binding DisabledDaysBinding
        {
            get => this.disabledDaysBinding;
            set
            {
                if (value != this.disabledDaysBinding)
                {
                    // The old binding is disposed before it is replaced. TargetPath names
                    // DisabledDays, so UpdateTarget writes through that property's setter.
                    this.disabledDaysBinding?.Dispose();
                    this.disabledDaysBinding = value;
                    
                    if (this.disabledDaysBinding != null)
                    {
                        this.disabledDaysBinding.Target = this;
                        this.disabledDaysBinding.TargetPath = nameof(this.DisabledDays);
                        this.disabledDaysBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.DisabledDaysBinding));
                }
            }
        }

        public int? SelectedDay
        {
            get => this.View.SelectedDay;
            set
            {
                int? t = value;
                int? u = this.View.SelectedDay;
                // Compares the nullables by value and by presence. Null against 0 gives equal
                // defaults (0 and 0) but different HasValue, so it still counts as a change and is
                // stored.
                if (t.GetValueOrDefault() != u.GetValueOrDefault() || t.HasValue != u.HasValue)
                {
                    this.View.SelectedDay = value;
                    this.OnPropertyChanged(nameof(this.SelectedDay));
                }
            }
        }

        public Binding SelectedDayBinding
        {
            get => this.selectedDayBinding;
            set
            {
                if (value != this.selectedDayBinding)
                {
                    this.selectedDayBinding?.Dispose();
                    this.selectedDayBinding = value;

                    if (this.selectedDayBinding != null)
                    {
                        this.selectedDayBinding.Target = this;
                        this.selectedDayBinding.TargetPath = nameof(this.SelectedDay);
                        this.selectedDayBinding.UpdateTarget();
                    }

                    this.OnPropertyChanged(nameof(this.SelectedDayBinding));
                }
            }
        }

        /// <summary>
        /// Assigning null goes through the binding setters, which dispose the current bindings. The
        /// handler is removed so the view no longer calls back into this disposed control.
        /// </summary>
        protected override void OnDisposed()
        {
            this.DisabledDaysBinding = null;
            this.SelectedDayBinding = null;
            this.View.SelectedDayChanged -= this.OnSelectedDayChanged;

            base.OnDisposed();
        }

        /// <summary>
        /// Raises the notice first so bindings read the new SelectedDay, then passes that value,
        /// possibly null, to the command if one is set.
        /// </summary>
        private void OnSelectedDayChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(this.SelectedDay));

            if (this.command != null)
                this.command.Execute(this.SelectedDay);
        }

        private void InitializeTheme()
        {
            this.View.SelectedDayChanged += this.OnSelectedDayChanged;
        }
    }
}
