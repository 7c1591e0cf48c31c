/*
 * Number-pad field with zip-code autofill. When its text first parses as a zip code, it replaces
 * the text with the code's string form. It calls View.Complete only if IsDismissedOnComplete is
 * true, which it is by default. Completion re-arms whenever the text stops parsing.
 */
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class FormZipCodeInputField : FormInputField
    {
        private bool completed;
        private bool isDismissedOnComplete;

        public FormZipCodeInputField()
        {
            KeyboardType = MBKeyboardType.NumberPad;
            TextAutoFillType = MBTextAutoFillType.ZipCode;
            // Completion dismisses by default; setting IsDismissedOnComplete to false keeps the
            // formatting but skips View.Complete.
            isDismissedOnComplete = true;
        }

        public bool IsDismissedOnComplete
        {
            get { return isDismissedOnComplete; }
            set
            {
                if (isDismissedOnComplete != value)
                {
                    isDismissedOnComplete = value;
                    OnPropertyChanged(nameof(IsDismissedOnComplete));
                }
            }
        }

        protected override void OnTextChanged()
        {
            ZipCode code = null;
            if (ZipCode.TryParse(Text, out code))
            {
                if (!completed)
                {
                    completed = true;
                    Text = code.ToString();
                    if (isDismissedOnComplete)
                    {
                        View.Complete();
                    }
                }
            }
            else
            {
                // Reset on unparsable text, so the next valid code is reformatted and, when
                // enabled, completes again.
                completed = false;
            }
        }
    }
}
