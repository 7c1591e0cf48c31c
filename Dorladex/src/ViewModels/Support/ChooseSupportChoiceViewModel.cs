/*
 * Fills the picker from the "Choices" parameter as a string list, preselecting "InitialValue" only
 * when that parameter exists.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Support
{
	public class ChooseSupportChoiceViewModel : PickerViewModel<string>
	{
		protected override void OnInitialized()
		{
			Values = GetParameter("Choices").SimpleDeserializeList();

			if (HasParameter("InitialValue"))
			{
				var initialValue = GetParameter("InitialValue");
				SelectByValue(initialValue);
			}
			base.OnInitialized();
		}
	}
}
