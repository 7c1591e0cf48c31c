/*
 * Follow-up input variant whose field opens the number pad keyboard instead of the default one.
 */
namespace Dorladex.Controls.Specialized
{
	internal class FollowUpContentNumericInput : FollowUpContentInput
	{
		protected override FormInputField CreateInputField()
		{
			return new FormInputField()
			{
				KeyboardType = MBKeyboardType.NumberPad,
			};
		}
	}
}
