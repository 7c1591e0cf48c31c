/*
 * Sensitive number-pad field for a security code, set to dismiss when maximum length is reached.
 */
namespace Dorladex.Controls
{
    internal class FormSecurityCodeInputField : FormInputField
    {
        public FormSecurityCodeInputField()
        {
            IsDismissedOnMaxLength = true;
            IsSensitive = true;
            KeyboardType = MBKeyboardType.NumberPad;
        }
    }
}
