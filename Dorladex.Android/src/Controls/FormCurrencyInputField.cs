/*
 * Currency entry field that keeps a decimal Amount and its text in step. Typing updates Amount
 * from text parsed with the current culture's currency style. Setting Amount, or losing focus,
 * rewrites the text as two-decimal currency. Edits are vetoed in OnTextChanging before they apply,
 * and an optional Binding pushes its source value into Amount.
 */
using Dorladex.Data;
using System.Globalization;

namespace Dorladex.Controls
{
    internal sealed class FormCurrencyInputField : FormInputField
    {
        private const decimal MaxAmount = 1000000000;
        /// <summary>
        /// Owned by this field: replacing it or disposing the field unsubscribes and disposes the
        /// previous binding.
        /// </summary>
        private Binding amountBinding;
        private decimal amount;

        public FormCurrencyInputField()
        {
            IsClearHidden = true;
            KeyboardType = MBKeyboardType.DecimalPad;
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    // Zero shows as empty text rather than a formatted zero, matching what
                    // OnLostFocus does.
                    if (amount == 0)
                    {
                        Text = string.Empty;
                    }
                    else
                    {
                        Text = value.ToString("c2");
                    }

                    OnPropertyChanged(nameof(Amount));
                }
            }
        }

        public Binding AmountBinding
        {
            get { return amountBinding; }
            set
            {
                if (amountBinding != value)
                {
                    if (amountBinding != null)
                    {
                        amountBinding.ValidationError -= OnValidationError;
                        amountBinding.Dispose();
                    }
                    amountBinding = value;
                    if (amountBinding != null)
                    {
                        // IsValidationEnabled is read only here, when the binding is assigned;
                        // changing it later does not add or remove the handler.
                        if (IsValidationEnabled)
                        {
                            amountBinding.NotifyOnValidationError = true;
                            amountBinding.ValidationError += OnValidationError;
                        }
                        amountBinding.Target = this;
                        amountBinding.TargetPath = nameof(Amount);
                        // Runs after Target and TargetPath are set, so the source value lands in
                        // Amount and the text is formatted immediately.
                        amountBinding.UpdateTarget();
                    }
                }
            }
        }

        protected override void OnDisposed()
        {
            AmountBinding = null;

            base.OnDisposed();
        }

        protected override void OnTextChanged()
        {
            // Text made only of '$', '.' and ',' characters counts as zero. Text that fails to
            // parse leaves the previous amount untouched. The field is written directly so that
            // typing does not reformat the text mid-edit.
            if (IsEmpty(Text))
            {
                amount = 0;
                OnPropertyChanged(nameof(Amount));
            }
            else
            {
                decimal result;
                if (decimal.TryParse(Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result))
                {
                    amount = result;
                    OnPropertyChanged(nameof(Amount));
                }
            }
        }

        protected override void OnTextChanging(MBFormInputFieldTextChangingEventArgs e)
        {
            if (IsEmpty(e.NewText))
            {
                return;
            }

            decimal result;
            if (decimal.TryParse(e.NewText, NumberStyles.Currency, CultureInfo.CurrentCulture, out result))
            {
                // Parsable text is still refused when it ends in three or more digits after a '.',
                // so "12.34" is accepted and "12.345" is rejected.
                if (RegexUtility.IsMatch(e.NewText, @"\.\d{3,}$"))
                {
                    e.IsAllowed = false;
                }
            }
            else
            {
                e.IsAllowed = false;
            }
        }

        protected override void OnLostFocus()
        {
            // On leaving the field, typed text such as "5" is normalized to the culture's
            // two-decimal currency form, for example "$5.00" under en-US.
            if (IsEmpty(Text) || amount == 0)
            {
                Text = string.Empty;
            }
            else
            {
                Text = amount.ToString("c2");
            }
        }

        private bool IsEmpty(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            // Catches the partial text left while a user starts typing, such as "$" or "$.", which
            // would not parse as a number.
            return RegexUtility.IsMatch(text, @"^[\$\.,]+$");
        }
    }
}
