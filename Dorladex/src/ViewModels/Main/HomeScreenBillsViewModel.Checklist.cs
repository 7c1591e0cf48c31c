using System.Linq;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public partial class HomeScreenBillsViewModel
    {
        /// <summary>
        /// Billers that were picked but are not linked yet are linked one after another; with none
        /// picked, a biller is chosen first.
        /// </summary>
        private void ChecklistSyncBiller()
        {
            this.Analytics.OnChecklistSyncBillerClicked();
            if (this.Client.Billers.Any(b => b.Type.IsSuggestion()))
            {
                this.Navigator.LinkNextBiller();
            }
            else
            {
                this.Navigator.ChooseService(RecordType.Bill, false);
            }
        }
    }
}
