/*
 * Backs a screen where the user enters a money amount, checks it against optional bounds read from
 * string navigation parameters, and returns it to the caller through the base class callback. Hard
 * bounds block submission in every case: HardMinAmount defaults to zero and HardMaxAmount to
 * Decimal.MaxValue. Soft bounds block submission unless the matching allow flag is set, and in
 * that case Done asks the user to confirm before completing. Every property change also re-raises
 * CanSubmit, so bound controls re-check it. The isDone flag is shared by Done, Complete, Cancel
 * and OnWillBeDisposed, so once it is set a further Done or Cancel does nothing.
 */
using System;
using Dorladex.Models;
using Dorladex.Resources;
using System.Windows.Input;

namespace Dorladex.ViewModels
{
    public class ChooseAmountViewModel : ViewModel
    {
        private readonly ICommand doneCommand;
        private readonly ICommand cancelCommand;
        private readonly ICommand helpCommand;
        private decimal amount;
        /// <summary>
        /// Set by Complete or OnWillBeDisposed; Done and Cancel return early once it is true.
        /// </summary>
        private bool isDone;

        public ChooseAmountViewModel()
        {
            doneCommand = new Command(Done);
            cancelCommand = new Command(Cancel);
            helpCommand = new Command(Help);
        }

        public ICommand DoneCommand
        {
            get
            {
                return doneCommand;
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

        /// <summary>
        /// Null when no HelpText parameter was passed, because GetParameter returns null for a
        /// missing key.
        /// </summary>
        public string HelpCommandText
        {
            get
            {
                return GetParameter("HelpText");
            }
        }

        /// <summary>
        /// Requires both the label and the topic, since Help passes HelpTopicID to the navigator.
        /// </summary>
        public bool IsHelpCommandVisible
        {
            get
            {
                return HasParameter("HelpText") && HasParameter("HelpTopicID");
            }
        }

        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                // The equality check skips the change notification, and with it the CanSubmit
                // re-evaluation in OnPropertyChanged, when the value is unchanged.
                if (this.amount != value)
                {
                    this.amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        /// <summary>
        /// An explicit Description parameter wins. Otherwise a currency range message is built from
        /// the effective minimum and maximum. With neither bound, the missing or empty parameter
        /// value is returned unchanged.
        /// </summary>
        public string Description
        {
            get
            {
                string description = GetParameter("Description");

                if (String.IsNullOrEmpty(description))
                {
                    decimal? minAmount = GetMinAmount();
                    decimal? maxAmount = GetMaxAmount();

                    // For example, SoftMinAmount 10 and SoftMaxAmount 500 with neither allow flag
                    // fill the min-max format with 10 and 500.
                    if (minAmount.HasValue && maxAmount.HasValue)
                    {
                        description = GetMinMaxErrorDescription();
                    }
                    else if (minAmount.HasValue)
                    {
                        description = GetMinErrorDescription();
                    }
                    else if (maxAmount.HasValue)
                    {
                        description = GetMaxErrorDescription();
                    }
                }
                return description;
            }
        }

        public bool CanSubmit
        {
            get
            {
                decimal? softMinAmount = GetSoftMinAmount();
                decimal? softMaxAmount = GetSoftMaxAmount();

                bool lessThanMinimumAllowed = GetLessThanMinimumAllowed();

                // A missing HardMinAmount counts as 0, so a negative amount always fails. With
                // SoftMinAmount 25 and LessThanMinAllowed false, an amount of 20 fails; with the
                // flag true it passes this check.
                if (this.amount < GetHardMinAmount() || (!lessThanMinimumAllowed && softMinAmount.HasValue && softMinAmount.Value > amount))
                {
                    return false;
                }

                bool moreThanMaximumAllowed = GetMoreThanMaximumAllowed();
                // Mirrors the minimum check. A missing HardMaxAmount is Decimal.MaxValue, so only
                // a soft maximum can reject in that case.
                if (this.amount > GetHardMaxAmount() || (!moreThanMaximumAllowed && softMaxAmount.HasValue && softMaxAmount.Value < amount))
                {
                    return false;
                }

                return true;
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
        /// Any property change also announces CanSubmit, so a view bound to it refreshes after
        /// Amount changes without the setter naming it.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        /// <summary>
        /// Assigns the field directly, so no PropertyChanged is raised here; decimal.Parse in the
        /// base class throws if the text is not a number.
        /// </summary>
        protected override void OnInitialized()
        {
            if (HasParameter("InitialAmount"))
            {
                amount = GetParameterAsDecimal("InitialAmount");
            }
        }

        /// <summary>
        /// Marks the dialog finished before reporting cancellation, so a later Done or Cancel is
        /// ignored.
        /// </summary>
        protected override void OnWillBeDisposed()
        {
            this.isDone = true;
            base.InvokeCancelCallback();
        }

        /// <summary>
        /// True only when LessThanMinAllowed is present and reads "true", ignoring case.
        /// </summary>
        private bool GetLessThanMinimumAllowed()
        {
            return HasParameter("LessThanMinAllowed") && GetParameterAsBoolean("LessThanMinAllowed");
        }

        private bool GetMoreThanMaximumAllowed()
        {
            return HasParameter("HardMaxAmount") && GetParameterAsBoolean("MoreThanMaxAllowed");
        }

        private decimal? GetSoftMinAmount()
        {
            if (HasParameter("SoftMinAmount"))
            {
                return GetParameterAsDecimal("SoftMinAmount");
            }
            return null;
        }

        /// <summary>
        /// A missing hard minimum defaults to zero, so CanSubmit rejects negative amounts even
        /// without this parameter.
        /// </summary>
        private decimal GetHardMinAmount()
        {
            if (HasParameter("HardMinAmount"))
            {
                return GetParameterAsDecimal("HardMinAmount");
            }
            return Decimal.Zero;
        }

        private decimal? GetSoftMaxAmount()
        {
            if (HasParameter("SoftMaxAmount"))
            {
                return GetParameterAsDecimal("SoftMaxAmount");
            }
            return null;
        }

        /// <summary>
        /// A missing hard maximum defaults to Decimal.MaxValue, which leaves no upper hard limit.
        /// </summary>
        private decimal GetHardMaxAmount()
        {
            if (HasParameter("HardMaxAmount"))
            {
                return GetParameterAsDecimal("HardMaxAmount");
            }
            return Decimal.MaxValue;
        }

        /// <summary>
        /// When going under the minimum is allowed, the shown minimum is the hard floor (zero if
        /// unset), which always has a value. Otherwise it is the soft minimum, or null.
        /// </summary>
        private decimal? GetMinAmount()
        {
            if (GetLessThanMinimumAllowed())
            {
                return GetHardMinAmount();
            }

            return GetSoftMinAmount();
        }

        /// <summary>
        /// When going over the maximum is allowed, the hard maximum is shown; otherwise the soft
        /// maximum, or null.
        /// </summary>
        private decimal? GetMaxAmount()
        {
            if (GetMoreThanMaximumAllowed())
            {
                return GetHardMaxAmount();
            }

            return GetSoftMaxAmount();
        }

        /// <summary>
        /// Description calls this only after checking that both bounds have values, so .Value does
        /// not throw here.
        /// </summary>
        private string GetMinMaxErrorDescription()
        {
            return String.Format(Strings.CurrencyMinMaxFormat, GetMinAmount().Value.ToCurrencyUsd(), GetMaxAmount().Value.ToCurrencyUsd());
        }

        private string GetMinErrorDescription()
        {
            return String.Format(Strings.CurrencyMinFormat, GetMinAmount().Value.ToCurrencyUsd());
        }

        private string GetMaxErrorDescription()
        {
            return String.Format(Strings.CurrencyMaxFormat, GetMaxAmount().Value.ToCurrencyUsd());
        }

        /// <summary>
        /// The confirmation paths pass Complete as the continuation and return without setting
        /// isDone, so nothing is reported until the user confirms.
        /// </summary>
        private void Done()
        {
            if (isDone)
            {
                return;
            }

            // Example: with LessThanMinAllowed true, SoftMinAmount 50 and an amount of 30,
            // ConfirmPayLessThanOwed is shown. An amount of 60 falls through.
            if (GetLessThanMinimumAllowed())
            {
                decimal minValue = 0;
                decimal? softMinAmount = GetSoftMinAmount();
                decimal? softMaxAmount = GetSoftMaxAmount();

                if (softMinAmount.HasValue)
                {
                    minValue = softMinAmount.Value;
                }
                else if (softMaxAmount.HasValue)
                {
                    minValue = softMaxAmount.Value;
                }

                if (this.amount < minValue)
                {
                    MessageBox.ConfirmPayLessThanOwed(Complete);
                    return;
                }
            }

            // Example: with the overage allowed, SoftMaxAmount 100 and an amount of 120 call
            // ConfirmPayMoreThanOwed(100, 120, Complete).
            if (GetMoreThanMaximumAllowed())
            {
                decimal? softMaxAmount = GetSoftMaxAmount();

                if (softMaxAmount.HasValue && this.amount > softMaxAmount.Value)
                {
                    MessageBox.ConfirmPayMoreThanOwed(softMaxAmount.Value, this.amount, Complete);
                    return;
                }
            }

            Complete();
        }

        /// <summary>
        /// isDone is set before the callback, so a re-entrant Done or Cancel during the callback or
        /// navigation is ignored. The amount is then delivered through the _CallbackID lookup in
        /// InvokeCallback and the screen is popped.
        /// </summary>
        private void Complete()
        {
            isDone = true;
            InvokeCallback(amount);
            Navigator.Back();
        }

        /// <summary>
        /// Reuses OnWillBeDisposed to mark the dialog done and fire the cancel callback, then
        /// navigates back; does nothing after completion.
        /// </summary>
        private void Cancel()
        {
            if (!isDone)
            {
                OnWillBeDisposed();
                Navigator.Back();
            }
        }

        private void Help()
        {
            Navigator.ViewHelpTopicPopup(GetParameter("HelpTopicID"));
        }
    }
}
