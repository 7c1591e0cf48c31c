/*
 * Wraps a Biller for the link-billers list, turning its type, sync status, bills and sub-services
 * into state flags and status text, and loading its logo on demand. The constructor subscribes to
 * the biller; each biller change is forwarded under the same name, and a SyncStatus change also
 * re-raises every property derived from it. The logo is fetched the first time Logo is read and
 * swapped in through the private setter, which moves the logo subscription; disposal detaches from
 * both biller and logo.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Start
{
  public class LinkBillersBillerViewModel : ViewModel
  {
    private readonly Biller biller;
    private Logo logo;
    /// <summary>
    /// True while a logo request is outstanding, so repeated reads do not start parallel loads.
    /// </summary>
    private bool logoLoading;

    public LinkBillersBillerViewModel(Biller biller)
    {
      this.biller = biller;

      biller.PropertyChanged += OnBillerPropertyChanged;
    }

    public Biller Biller
    {
      get { return biller; }
    }

    public BillerCategory BillerCategory
    {
      get { return biller.Category; }
    }

    public String Id
    {
      get { return biller.Id; }
    }

    public String Title
    {
      get { return biller.DisplayName; }
    }

    public SyncStatus SyncStatus
    {
      get { return biller.SyncStatus; }
    }

    public BillerType Type
    {
      get { return biller.Type; }
    }

    public Boolean IsSuggestion
    {
      get { return biller.Type.IsSuggestion(); }
    }

    public Boolean IsSyncing
    {
      get
      {
        switch (biller.SyncStatus)
        {
          case SyncStatus.Pending:
          case SyncStatus.PendingConfirmSetup:
          case SyncStatus.PendingPaymentAttempt:
            return true;
          default:
            return false;
        }
      }
    }

    public Boolean IsSynced
    {
      get
      {
        // Reminders count as synced whatever their status; PassedMoreAccountDetails counts as an
        // error, not as synced.
        if (biller.Type == BillerType.Reminder)
          return true;

        switch (biller.SyncStatus)
        {
          case SyncStatus.PassedAccountDetails:
          case SyncStatus.PassedSubServiceDetails:
            return true;
          default:
            return false;
        }
      }
    }

    public Boolean IsError
    {
      get
      {
        switch (biller.SyncStatus)
        {
          case SyncStatus.NeedsCredentialTest:
          case SyncStatus.NeedsInformation:
          case SyncStatus.NeedsMoreInformation:
          case SyncStatus.PassedMoreAccountDetails:
          case SyncStatus.Outage:
            return true;
          default:
            return false;
        }
      }
    }

    public String Details
    {
      get
      {
        // Archived wins over every other state, and reminders are described by their next due date
        // before the status is considered.
        if (biller.Archived)
          return Resources.Strings.ServiceStatusArchived;

        if (biller.Type == BillerType.Reminder)
        {
          if (biller.NextReminderDueDate.HasValue)
            return String.Format(Resources.Strings.ServiceStatusLinkedHasBill, biller.NextReminderDueDate.Value.ToDateString());
          return Resources.Strings.ServiceStatusReminderNoDate;
        }

        switch (biller.SyncStatus)
        {
          case SyncStatus.ConfirmedSetup:
            switch (biller.Type)
            {
              case BillerType.ConfirmedUserSuggestion: return Resources.Strings.ServiceStatusConfirmedUserSuggestion;
              case BillerType.ConfirmedCategorySuggestion:
              case BillerType.ConfirmedGenericSuggestion:
                return Resources.Strings.ServiceStatusConfirmedCategorySuggestion;
              default:
                // Narrow devices get the shorter format; both are filled with the category name.
                return DeviceInfo.IsNarrow ? String.Format(Resources.Strings.ServiceStatusConfirmedSetupShort, biller.Category.ToName()) : String.Format(Resources.Strings.ServiceStatusConfirmedSetup, biller.Category.ToName());
            }

          case SyncStatus.DismissedSetup:
            return Resources.Strings.ServiceStatusDismissedSetup;
            
          case SyncStatus.Forwarded:
            return String.Format(Resources.Strings.ServiceStatusForwarded, biller.ForwardedTo);

          case SyncStatus.Pending:
          case SyncStatus.PendingConfirmSetup:
          case SyncStatus.PendingPaymentAttempt:
            return Resources.Strings.ServiceStatusPending;

          case SyncStatus.NeedsCredentialTest:
            return Resources.Strings.ServiceStatusLocked;

          case SyncStatus.Outage:
            return Resources.Strings.ServiceStatusOutage;

          case SyncStatus.NeedsPermission:
            return Resources.Strings.ServiceStatusProofsValid;

          case SyncStatus.NeedsInformation:
          case SyncStatus.NeedsMoreInformation:
            return Resources.Strings.ServiceStatusProofsNeeded;

          case SyncStatus.PassedAccountDetails:
          case SyncStatus.PassedSubServiceDetails:
          case SyncStatus.PassedMoreAccountDetails:
              {
                // Picks the unpaid bill with the latest due date: for bills due on day 5 and day
                // 20, day 20 is shown.
                var unpaidBill = biller.UnpaidBills.Any() ? biller.UnpaidBills.OrderByDescending(b => b.DueDate).FirstOrDefault() : null;
                if (unpaidBill != null) return String.Format(Resources.Strings.ServiceStatusLinkedHasBill, unpaidBill.DueDate.ToDateString());

                // Any bill or payment sub-service means the account is linked but has no unpaid
                // bill; only otherwise are all sub-services counted, so three other sub-services
                // give the multiple text with the count passed through ToWord.
                var subServiceCount = biller.SubServices.Where(s => s.Type == SubServiceType.Bill || s.Type == SubServiceType.Payment).Count();
                if (subServiceCount >= 1) return Resources.Strings.ServiceStatusLinkedNoBill;

                subServiceCount = biller.SubServices.Count;
                switch (subServiceCount)
                {
                  case 0: return Resources.Strings.ServiceStatusSyncedAccountNone;
                  case 1: return Resources.Strings.ServiceStatusSyncedAccountSingle;
                  default: return String.Format(Resources.Strings.ServiceStatusSyncedAccountMultiple, subServiceCount.ToWord());
                }
              }
        }

        // Statuses not listed above produce null.
        return null;
      }
    }

    public String DetailsDisplay
    {
      get
      {
        // Next's upper bound is exclusive, so this picks 0, 1 or 2 to choose one of three
        // templates; each read may return different text.
        var switcher = new Random().Next(0, 3);
        // Error is checked before synced, and text that is neither is returned unwrapped.
        if (IsError)
        {
          switch (switcher)
          {
            case 0: return String.Format(Resources.Strings.LinkBillersErrorToast1Format, Details);
            case 1: return String.Format(Resources.Strings.LinkBillersErrorToast2Format, Details);
            case 2: return String.Format(Resources.Strings.LinkBillersErrorToast3Format, Details);
          }
        }
        if (IsSynced)
        {
          switch (switcher)
          {
            case 0: return String.Format(Resources.Strings.LinkBillersSuccessToast1Format, Details);
            case 1: return String.Format(Resources.Strings.LinkBillersSuccessToast2Format, Details);
            case 2: return String.Format(Resources.Strings.LinkBillersSuccessToast3Format, Details);
          }
        }

        return Details;
      }
    }

    public Logo Logo
    {
      get
      {
        // A read with no logo, no request outstanding and no disposal starts one load and returns
        // null meanwhile; if the load yields null, a later read starts another.
        if (logo == null && !logoLoading && !IsDisposed)
        {
          logoLoading = true;

          Client.LoadLogo(biller, logo =>
          {
            logoLoading = false;

            // Assigns through the setter so the change is raised and the logo's Data changes are
            // watched.
            Logo = logo;
          });
        }

        return logo;
      }
      private set
      {
        if (logo != value)
        {
          if (logo != null)
            logo.PropertyChanged -= OnLogoPropertyChanged;

          logo = value;

          if (logo != null)
            logo.PropertyChanged += OnLogoPropertyChanged;

          OnPropertyChanged("Logo");
        }
      }
    }

    protected override void OnDisposed()
    {
      biller.PropertyChanged -= OnBillerPropertyChanged;

      // Going through the setter detaches the logo handler.
      Logo = null;

      base.OnDisposed();
    }

    private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Wrapper properties named like the biller's, such as Id, Type and SyncStatus, update from
      // this forward.
      OnPropertyChanged(e.PropertyName);

      switch (e.PropertyName)
      {
        // Details, DetailsDisplay, IsError, IsSynced and IsSyncing derive from SyncStatus, so their
        // bindings must be told separately.
        case "SyncStatus":
          OnPropertyChanged("Details");
          OnPropertyChanged("DetailsDisplay");
          OnPropertyChanged("IsError");
          OnPropertyChanged("IsSynced");
          OnPropertyChanged("IsSyncing");
          break;
      }
    }

    private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Only new logo data re-raises Logo, so bindings redraw once data arrives in the existing
        // Logo object.
        case "Data":
          OnPropertyChanged("Logo");
          break;
      }
    }
  }
}
