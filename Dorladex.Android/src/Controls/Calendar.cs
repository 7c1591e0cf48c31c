/*
 * Exposes an MBCalendar view as a bindable control. MinDate, MaxDate and SelectedDate read and
 * write straight through to the view, and each setter raises a property change only when the value
 * differs. A date the user taps comes back through the view's SelectedDateChanged event, which
 * re-announces SelectedDate and runs Command with that date. SelectedDateBinding attaches a
 * binding that targets SelectedDate, and disposal drops the binding and the event hook before the
 * base cleanup.
 */
using System;

namespace Dorladex.Controls
{
    internal class Calendar : Control<MBCalendar>
    {
        private ICommand command;

        /// <summary>
        /// Runs only for taps reported by the view; setting SelectedDate from code reaches
        /// MBCalendar.MoveToDate, which raises no SelectedDateChanged, so the command is not run
        /// then.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return command;
            }
            set
            {
                if (command != value)
                {
                    command = value;
                    OnPropertyChanged("Command");
                }
            }
        }

        public DateTime? MinDate
        {
            get
            {
                return View.MinDate;
            }
            set
            {
                if (value != View.MinDate)
                {
                    View.MinDate = value;
                    OnPropertyChanged("MinDate");
                }
            }
        }

        public DateTime? MaxDate
        {
            get
            {
                return View.MaxDate;
            }
            set
            {
                if (value != View.MaxDate)
                {
                    View.MaxDate = value;
                    OnPropertyChanged("MaxDate");
                }
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return View.SelectedDate;
            }
            set
            {
                if (value != View.SelectedDate)
                {
                    View.SelectedDate = value;
                    OnPropertyChanged("SelectedDate");
                }
            }
        }

        private Data.Binding selectedDateBinding;
        public Data.Binding SelectedDateBinding
        {
            get
            {
                return selectedDateBinding;
            }
            set
            {
                if (value != selectedDateBinding)
                {
                    // Replacing a binding disposes the old one first; the new one is pointed at
                    // SelectedDate, and UpdateTarget copies its current source value in at once.
                    if (selectedDateBinding != null) selectedDateBinding.Dispose();
                    selectedDateBinding = value;
                    if (selectedDateBinding != null)
                    {
                        selectedDateBinding.Target = this;
                        selectedDateBinding.TargetPath = "SelectedDate";
                        selectedDateBinding.UpdateTarget();
                    }
                    OnPropertyChanged("SelectedDateBinding");
                }
            }
        }

        public Calendar() : this(new MBCalendar())
        {
        }

        protected Calendar(MBCalendar calendar) : base(calendar)
        {
            InitializeTheme();
        }

        public void MoveToDate(DateTime date)
        {
            SelectedDate = date;
        }

        protected override void OnDisposed()
        {
            // Assigning null goes through the setter, which disposes the current binding.
            SelectedDateBinding = null;
            View.SelectedDateChanged -= OnSelectedDateChanged;
            base.OnDisposed();
        }

        private void OnSelectedDateChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedDate");
            if (command != null)
            {
                command.Execute(SelectedDate);
            }
        }

        private void InitializeTheme()
        {
            View.SelectedDateChanged += OnSelectedDateChanged;
        }
    }
}
