/*
 * Backs a day-of-month chooser. OnInitialized reads the header, an optional preselected day and at
 * most one disabled day from navigation parameters. The commands then report either a chosen day
 * or a cancellation through the base class callbacks and navigate back.
 */
using Dorladex.Navigation;
using Dorladex.Resources;
using System.Windows.Input;

namespace Dorladex.ViewModels
{
    public class ChooseDayOfMonthViewModel : ViewModel
    {
        private ICommand commandCancel;
        private ICommand commandSelect;
        private int? selectedDay;
        private string headerText;
        /// <summary>
        /// Never null after OnInitialized: it holds one element when Disabled is given and is empty
        /// otherwise.
        /// </summary>
        private int[] disabledDays;

        public ChooseDayOfMonthViewModel()
        {
            this.commandCancel = new Command(Cancel);
            this.commandSelect = new Command<int?>(Select);
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.commandCancel;
            }
        }

        public ICommand SelectCommand
        {
            get
            {
                return this.commandSelect;
            }
        }

        public int? SelectedDay
        {
            get
            {
                return this.selectedDay;
            }
            set
            {
                if (this.selectedDay != value)
                {
                    this.selectedDay = value;
                    OnPropertyChanged("SelectedDay");
                }
            }
        }

        public int[] DisabledDays
        {
            get
            {
                return this.disabledDays;
            }
        }

        public string HeaderText
        {
            get
            {
                return this.headerText;
            }
        }

        protected override void OnInitialized()
        {
            if (HasParameter("HeaderText"))
            {
                this.headerText = GetParameter("HeaderText");
            }
            else
            {
                // Used when no HeaderText parameter exists. An empty value passed explicitly is
                // kept as is.
                this.headerText = Strings.Choose;
            }

            if (HasParameter("InitialValue"))
            {
                // int.Parse in the base class throws on non-numeric text; the field is set
                // directly, with no change notification.
                this.selectedDay = GetParameterAsInt32("InitialValue");
            }

            if (HasParameter("Disabled"))
            {
                this.disabledDays = new int[] { GetParameterAsInt32("Disabled") };
            }
            else
            {
                this.disabledDays = new int[0];
            }
            base.OnInitialized();
        }

        protected override void OnWillBeDisposed()
        {
            base.InvokeCancelCallback();
        }

        /// <summary>
        /// Reports the cancellation first, then navigates back.
        /// </summary>
        private void Cancel()
        {
            base.InvokeCancelCallback();
            this.Navigator.Back();
        }

        /// <summary>
        /// A null value is ignored and the chooser stays open; a real day is returned through the
        /// callback before navigating back.
        /// </summary>
        private void Select(int? value)
        {
            if (value.HasValue)
            {
                base.InvokeCallback(value.Value);
                base.Navigator.Back();
            }
        }
    }
}
