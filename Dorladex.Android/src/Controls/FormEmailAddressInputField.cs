namespace Dorladex.Controls
{
    /// <summary>
    /// Email address field: email keyboard and autofill.
    /// </summary>
    internal class FormEmailAddressInputField : FormInputField
    {
        public FormEmailAddressInputField()
        {
            KeyboardType = MBKeyboardType.Email;
            TextAutoFillType = MBTextAutoFillType.Email;
        }
    }
}
