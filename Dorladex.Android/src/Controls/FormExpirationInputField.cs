/*
 * Numeric, sensitive input of up to five characters that, once its text parses as an expiration
 * date, rewrites it in display form and signals completion.
 */
using Dorladex.Models;

namespace Dorladex.Controls
{
    internal class FormExpirationInputField
        : FormInputField
    {
        public FormExpirationInputField()
        {
            IsSensitive = true;
            KeyboardType = MBKeyboardType.NumberPad;
            MaxLength = 5;
        }

        bool completed;

        protected override void OnTextChanged()
        {
            ExpirationDate date;
            if (ExpirationDate.TryParse(Text, out date))
            {
                // The flag makes the rewrite and Complete run once per valid entry; setting Text
                // below can raise this handler again, which then does nothing.
                if (!completed)
                {
                    completed = true;
                    Text = date.ToDisplay();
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
