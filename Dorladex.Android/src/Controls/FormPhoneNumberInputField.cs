/*
 * Phone-pad input field. The first time its text parses as a phone number, it rewrites the text in
 * display form and calls View.Complete.
 */
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class FormPhoneNumberInputField : FormInputField
    {
        private bool completed;

        public FormPhoneNumberInputField()
        {
            KeyboardType = MBKeyboardType.PhonePad;
        }

        protected override void OnTextChanged()
        {
            PhoneNumber number = null;
            if (PhoneNumber.TryParse(Text, out number))
            {
                if (!completed)
                {
                    completed = true;
                    Text = number.ToDisplay();
                    View.Complete();
                }
            }
            else
            {
                // Any unparsable text re-arms completion, so deleting a digit and retyping it
                // formats and completes again.
                completed = false;
            }
        }
    }
}
