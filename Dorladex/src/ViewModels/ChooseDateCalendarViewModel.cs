/*
 * Backs a date picker whose range, initial value, header, help link and two shortcut dates come
 * from string navigation parameters, which the base class parses with the round-trip "o" pattern.
 * The start date is DateTime.Now.GetDateOf() or InitialValue, raised to MinDate if earlier.
 * Choosing a date on the calendar or through a shortcut goes through Select. Select may ask the
 * user to confirm dates near or past JumpDate2 before Complete returns the date through the
 * callback and navigates back. The isDone flag, set by Complete and OnWillBeDisposed, makes later
 * selections and cancels do nothing.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;
using System.Windows.Input;

namespace Dorladex.ViewModels
{
    public class ChooseDateCalendarViewModel : ViewModel
    {
        private DateTime date;
        private bool isDone;

        private readonly ICommand cancelCommand;
        private readonly ICommand selectCommand;
        private readonly ICommand helpCommand;
        private readonly ICommand jumpDate1Command;
        private readonly ICommand jumpDate2Command;

        public ChooseDateCalendarViewModel()
        {
            cancelCommand = new Command(Cancel);
            jumpDate1Command = new Command(SelectJumpDate1);
            jumpDate2Command = new Command(SelectJumpDate2);
            selectCommand = new Command<DateTime>(Select);
            helpCommand = new Command(Help);
        }

        public ICommand SelectCommand
        {
            get
            {
                return selectCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                return helpCommand;
            }
        }

        public string HelpCommandText
        {
            get
            {
                return GetParameter("HelpText");
            }
        }

        public bool IsHelpCommandVisible
        {
            get
            {
                return HasParameter("HelpText") && HasParameter("HelpTopicID");
            }
        }

        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                // The equality check avoids raising Date again when the value is unchanged.
                if (this.date != value)
                {
                    this.date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        public bool IsDone
        {
            get
            {
                return isDone;
            }
        }

        /// <summary>
        /// A missing or empty HeaderText parameter falls back to Strings.ChooseDate.
        /// </summary>
        public string HeaderText
        {
            get
            {
                string header = GetParameter("HeaderText");

                if (String.IsNullOrEmpty(header))
                {
                    header = Strings.ChooseDate;
                }

                return header;
            }
        }

        /// <summary>
        /// Null when the MinDate parameter is missing. The text is parsed again on every read, not
        /// cached.
        /// </summary>
        public DateTime? MinDate
        {
            get
            {
                return GetParameterAsDateTime("MinDate");
            }
        }

        public DateTime? MaxDate
        {
            get
            {
                return GetParameterAsDateTime("MaxDate");
            }
        }

        /// <summary>
        /// The shortcut is hidden (null) when the parameter is missing or lies outside
        /// MinDate..MaxDate; a missing bound is open-ended through DateTime.MinValue or MaxValue.
        /// For example, a JumpDate1 before MinDate yields null.
        /// </summary>
        public DateTime? JumpDate1
        {
            get
            {
                var value = GetParameterAsDateTime("JumpDate1");
                if (value != null && value >= (MinDate ?? DateTime.MinValue) && value <= (MaxDate ?? DateTime.MaxValue))
                {
                    return value;
                }

                return null;
            }
        }

        public ICommand JumpDate1Command
        {
            get
            {
                return jumpDate1Command;
            }
        }

        public string JumpDate1Text
        {
            get
            {
                return GetParameter("JumpDate1Text");
            }
        }

        /// <summary>
        /// Applies the same range filter as JumpDate1. Select also treats this value as the due
        /// date for its confirmation prompts.
        /// </summary>
        public DateTime? JumpDate2
        {
            get
            {
                var value = GetParameterAsDateTime("JumpDate2");
                if (value != null && value >= (MinDate ?? DateTime.MinValue) && value <= (MaxDate ?? DateTime.MaxValue))
                {
                    return value;
                }

                return null;
            }
        }

        public ICommand JumpDate2Command
        {
            get
            {
                return jumpDate2Command;
            }
        }

        public string JumpDate2Text
        {
            get
            {
                return GetParameter("JumpDate2Text");
            }
        }

        /// <summary>
        /// Writes the field directly, then raises PropertyChanged with an empty name, which by
        /// INotifyPropertyChanged convention tells bindings that every property may have changed.
        /// </summary>
        protected override void OnInitialized()
        {
            this.date = GetInitialDate();
            OnPropertyChanged("");
        }

        /// <summary>
        /// Marks the picker finished before reporting cancellation, so a later Select or Cancel is
        /// ignored.
        /// </summary>
        protected override void OnWillBeDisposed()
        {
            this.isDone = true;
            base.InvokeCancelCallback();
        }

        /// <summary>
        /// InvokeValue replaces the current date when present, and the result is raised to MinDate
        /// when earlier. For example, an InitialValue two days before MinDate becomes MinDate.
        /// </summary>
        private DateTime GetInitialDate()
        {
            DateTime result = DateTime.Now.GetDateOf();
            DateTime? value = GetParameterAsDateTime("InitialValue");
            if (value.HasValue)
            {
                result = value.Value;
            }

            if (this.MinDate.HasValue)
            {
                if (result < this.MinDate.Value)
                {
                    result = this.MinDate.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// The chosen date is stored and announced before any prompt, so it stays shown while the
        /// user confirms; Complete then reports this.Date.
        /// </summary>
        private void Select(DateTime date)
        {
            if (this.isDone)
            {
                return;
            }

            this.date = date;
            OnPropertyChanged("Date");

            var dueDate = JumpDate2;
            {
                // Prompts only when a due date exists and both the chosen date and the due date
                // lie after DateTime.Today. Otherwise the date completes immediately.
                if (dueDate != null && this.date > DateTime.Today && dueDate > DateTime.Today)
                {
                    // A date past the due date asks the PayAfterDueDate question. A date after
                    // dueDate.GetBusinessDaysBefore(1), but not past the due date, asks
                    // PayOnDueDate. Each passes Complete as the action to run on confirmation.
                    if (this.date > dueDate)
                    {
                        this.MessageBox.ShowConfirmation(Strings.PayAfterDueDateTitle, Strings.PayAfterDueDateDescription, Strings.CommandYes, Strings.CommandNo, Complete, null);
                        return;
                    }
                    else if (this.date > dueDate.Value.GetBusinessDaysBefore(1))
                    {
                        this.MessageBox.ShowConfirmation(Strings.PayOnDueDateTitle, Strings.PayOnDueDateDescription, Strings.CommandYes, Strings.CommandNo, Complete, null);
                        return;
                    }
                }
            }

            Complete();
        }

        /// <summary>
        /// When the shortcut is hidden (null), GetValueOrDefault passes DateTime's default value to
        /// Select.
        /// </summary>
        private void SelectJumpDate1()
        {
            Select(JumpDate1.GetValueOrDefault());
        }

        private void SelectJumpDate2()
        {
            Select(JumpDate2.GetValueOrDefault());
        }

        /// <summary>
        /// isDone is set before the callback so re-entrant commands are ignored, then the date is
        /// returned and the screen is popped.
        /// </summary>
        private void Complete()
        {
            this.isDone = true;
            this.InvokeCallback(this.Date);
            this.Navigator.Back();
        }

        /// <summary>
        /// Reuses OnWillBeDisposed to mark the picker done and fire the cancel callback, then
        /// navigates back; does nothing after completion.
        /// </summary>
        private void Cancel()
        {
            if (!isDone)
            {
                OnWillBeDisposed();
                this.Navigator.Back();
            }
        }

        private void Help()
        {
            Navigator.ViewHelpTopicPopup(GetParameter("HelpTopicID"));
        }
    }
}
