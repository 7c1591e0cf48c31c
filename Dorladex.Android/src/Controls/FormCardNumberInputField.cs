/*
 * Number-pad input field marked sensitive. The first time its text parses as a card number, it
 * rewrites the text in display form and calls View.Complete.
 */
using Dorladex.Data;
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class FormCardNumberInputField : FormInputField
    {
        private bool completed;

        public FormCardNumberInputField()
        {
            IsSensitive = true;
            KeyboardType = MBKeyboardType.NumberPad;
        }

        protected override void OnTextChanged()
        {
            CardNumber number = null;
            if (CardNumber.TryParse(Text, out number))
            {
                if (!completed)
                {
                    // Set before Text is rewritten, so that if the assignment re-enters this
                    // method with parsable text, the formatting and completion are not repeated.
                    completed = true;
                    Text = number.ToDisplay();
                    View.Complete();
                }
            }
            else
            {
                completed = false;
            }
        }
    }
}
