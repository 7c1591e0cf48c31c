using System.Linq;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
    public partial class ChooseSubscriptionAccountViewModel
    {
        #region Names

        private static class PropertyNames
        {
            public const string SelectedItem = "SelectedItem";
        }

        /// <summary>
        /// The parameter names that Navigator.ChooseSubscriptionAccount sets.
        /// </summary>
        private static class Parameters
        {
            public const string InitialValue = "InitialValue";
        }

        #endregion
        #region Private

        /// <summary>
        /// The account types that the user's accounts offer for paying the subscription, each
        /// once.
        /// </summary>
        private AccountType[] GetAvailableAccountTypes()
        {
            return Client
                .Accounts
                .Where(a => a.Status != AccountStatus.Deleted)
                .Select(a => a.Type)
                .Distinct()
                .ToArray();
        }

        #endregion
    }
}
