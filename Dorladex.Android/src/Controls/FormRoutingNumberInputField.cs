/*
 * Sensitive number-pad field that, when its text first parses as a routing number, replaces the
 * text with that number's string form and calls View.Complete.
 */
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class FormRoutingNumberInputField : FormInputField
    {
        private bool completed;

        public FormRoutingNumberInputField()
        {
            IsSensitive = true;
            KeyboardType = MBKeyboardType.NumberPad;
        }

        protected override void OnTextChanged()
        {
            RoutingNumber number = null;
            if (RoutingNumber.TryParse(Text, out number))
            {
                if (!completed)
                {
                    completed = true;
                    Text = number.ToString();
                    View.Complete();
                }
            }
            else
            {
                // Cleared on any unparsable text so that the next valid entry is formatted and
                // completed again.
                completed = false;
            }
        }
    }
}
