/*
 * Offers the choice to confirm or skip linking billers, choosing explanatory text from the current
 * billers; each command runs its callback and then navigates back.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
  public class LinkBillersSkipViewModel : ViewModel
  {
    private readonly ICommand confirmCommand;
    private readonly ICommand skipCommand;

    public LinkBillersSkipViewModel()
    {
      confirmCommand = new Command(Confirm);
      skipCommand = new Command(Skip);
    }

    public ICommand ConfirmCommand
    {
      get { return confirmCommand; }
    }

    public ICommand SkipCommand
    {
      get { return skipCommand; }
    }

    public String Details
    {
      get
      {
        // Exactly one biller not dismissed gives the single text; otherwise more than one biller
        // with passed details gives the plural text, so three billers with one dismissed and two
        // passed yield the plural text.
        if (Client.Billers.Where(b => b.SyncStatus != SyncStatus.DismissedSetup).Count() == 1)
          return Resources.Strings.LinkBillersSkipOneDescription;

        if (Client.Billers.Where(b => b.SyncStatus == SyncStatus.PassedAccountDetails || b.SyncStatus == SyncStatus.PassedSubServiceDetails).Count() > 1)
          return Resources.Strings.LinkBillersSkipMoreDescription;

        return Resources.Strings.LinkBillersSkipDescription;
      }
    }

    protected override void OnInitialized()
    {
      OnPropertyChanged("");
    }

    private void Confirm()
    {
      InvokeCallback();
      Navigator.Back();
    }

    private void Skip()
    {
      InvokeCancelCallback();
      Navigator.Back();
    }
  }
}
