/*
 * Fills a state picker with States.All and, when InitialValue holds an abbreviation, preselects
 * the matching state before the base picker initializes.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels
{
    public class ChooseStateViewModel : PickerViewModel<State>
    {
        protected override void OnInitialized()
        {
            this.Values = States.All;

            if (HasParameter("InitialValue"))
            {
                State selectedState = State.FromAbbreviation(GetParameter("InitialValue"));
                SelectByValue(selectedState);
            }

            base.OnInitialized();
        }
    }
}
