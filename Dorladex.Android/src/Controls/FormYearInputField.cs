/*
 * Keeps a four-character, number-pad text field in step with an integer year. Assigning BirthYear
 * rewrites the text, while typing parses the text back into the year without rewriting it. The
 * year can be driven by a Binding, whose validation errors reach OnValidationError only when
 * validation is enabled at the moment the binding is assigned.
 */
using Dorladex.Data;
using System.Globalization;

namespace Dorladex.Controls
{
    /// <summary>
    /// Four-digit year field bound as a number; an empty field is year 0.
    /// </summary>
    internal sealed class FormYearInputField : FormInputField
    {
        private const int YearLength = 4;
        private Binding birthYearBinding;
        private int birthYear;

        public FormYearInputField()
        {
            KeyboardType = MBKeyboardType.NumberPad;
            // With four characters and only digits accepted by the parse below, a typed year stays
            // within 0 to 9999.
            MaxLength = YearLength;
        }

        public int BirthYear
        {
            get { return birthYear; }
            set
            {
                if (birthYear != value)
                {
                    birthYear = value;
                    // Year 0 shows as an empty field.
                    Text = birthYear == 0 ? string.Empty : birthYear.ToString(CultureInfo.InvariantCulture);
                    OnPropertyChanged(nameof(BirthYear));
                }
            }
        }

        public Binding BirthYearBinding
        {
            get { return birthYearBinding; }
            set
            {
                if (birthYearBinding != value)
                {
                    if (birthYearBinding != null)
                    {
                        // The handler is unhooked before disposal, so errors from the replaced
                        // binding stop reaching this field.
                        birthYearBinding.ValidationError -= OnValidationError;
                        birthYearBinding.Dispose();
                    }
                    birthYearBinding = value;
                    if (birthYearBinding != null)
                    {
                        // This is checked only on assignment, so changing IsValidationEnabled
                        // later leaves the handler as it was.
                        if (IsValidationEnabled)
                        {
                            birthYearBinding.NotifyOnValidationError = true;
                            birthYearBinding.ValidationError += OnValidationError;
                        }
                        birthYearBinding.Target = this;
                        birthYearBinding.TargetPath = nameof(BirthYear);
                        birthYearBinding.UpdateTarget();
                    }
                }
            }
        }

        protected override void OnDisposed()
        {
            // Going through the setter unhooks and disposes the binding.
            BirthYearBinding = null;

            base.OnDisposed();
        }

        /// <summary>
        /// Typing sets the year without rewriting the text; text that is not a number counts as
        /// no year.
        /// </summary>
        protected override void OnTextChanged()
        {
            int result;
            // NumberStyles.None accepts digits only, so "1987" gives 1987, while "", "-5" or "
            // 198" give 0.
            birthYear = int.TryParse(Text, NumberStyles.None, CultureInfo.InvariantCulture, out result) ? result : 0;
            // This is raised on every text change, even when the parsed year stays the same.
            OnPropertyChanged(nameof(BirthYear));
        }
    }
}
