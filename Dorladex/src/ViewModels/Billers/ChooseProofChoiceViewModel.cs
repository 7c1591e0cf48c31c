/*
 * Picker over string choices that reads the Choices parameter as its list of values, pre-selects
 * InitialValue when it is given, and shows the Description parameter.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Billers
{
    public class ChooseProofChoiceViewModel : PickerViewModel<string>
    {
        public string Description
        {
            get { return GetParameter("Description"); }
        }

        protected override void OnInitialized()
        {
            Values = GetParameter("Choices").SimpleDeserializeList();

            if (HasParameter("InitialValue") == true)
            {
                var initialValue = GetParameter("InitialValue");
                SelectByValue(initialValue);
            }

            base.OnInitialized();
        }
    }
}
