using Dorladex.Models;

namespace Dorladex.ViewModels.Accounts
{
    /// <summary>
    /// Card owners are limited to BankConsumerChecking and Firm, and an "InitialValue" parameter
    /// selects one of them again.
    /// </summary>
    public class ChooseCardAccountOwnerTypeViewModel : PickerViewModel<AccountOwnerType>
    {
        #region Overrides

        protected override void OnInitialized()
        {

            this.Values = new[] { AccountOwnerType.BankConsumerChecking, AccountOwnerType.Firm };
            if (this.HasParameter("InitialValue"))
            {
                //Here we are checking for any initial value so that we can select the previous selected.
                var initialValue = (AccountOwnerType)this.GetParameterAsInt32("InitialValue");
                this.SelectByValue(initialValue);
            }

        }
            

        #endregion
    }
}
