/*
 * Wraps one Biller for the first-run linking list, turning its SyncStatus, Type, bills and
 * sub-services into flags, a status line and a toast text for display. The constructor subscribes
 * to the biller's change events, and OnDisposed removes that subscription. Biller changes are
 * forwarded as this object's own notifications, and a SyncStatus change also re-raises the derived
 * flags and Details. The logo is fetched lazily on first read of Logo, and the loaded logo's own
 * Data changes are relayed as Logo changes.
 */
using System.ComponentModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.ViewModels.StartNew
{
  public class FirstRunLinkBillerViewModel : ViewModel
  {
    /// <summary>
    /// A random entry is chosen per toast and formatted with Details as its single argument.
    /// </summary>
    private static readonly string[] ToastMessagesError =
    {
      Strings.LinkBillersErrorToast1Format,
      Strings.LinkBillersErrorToast2Format,
      Strings.LinkBillersErrorToast3Format
    };
    private static readonly string[] ToastMessagesSuccess =
    {
      Strings.LinkBillersSuccessToast1Format,
      Strings.LinkBillersSuccessToast2Format,
      Strings.LinkBillersSuccessToast3Format
    };

    private readonly Biller biller;
    /// <summary>
    /// Cached logo, filled by the Client.LoadLogo callback; logoLoading stops repeated reads of
    /// Logo from starting a second load while one is pending.
    /// </summary>
    private Logo logo;
    private bool logoLoading;

    public FirstRunLinkBillerViewModel(Biller biller)
    {
      this.biller = biller;
      // Removed again in OnDisposed so the biller does not keep raising events into a disposed
      // view model.
      this.biller.PropertyChanged += OnBillerPropertyChanged;
    }

    public string RecordId
    {
      get { return biller.RecordId; }
    }

    public string Title
    {
      get { return biller.DisplayName; }
    }

    /// <summary>
    /// Verification, Locked, Offline and Outage count as linking here and as errors in IsError, so
    /// such a row reports both at once.
    /// </summary>
    public bool IsLinking
    {
      get
      {
        switch (biller.SyncStatus)
        {
          case SyncStatus.BackgroundSyncing:
          case SyncStatus.Verification:
          case SyncStatus.Locked:
          case SyncStatus.HotSyncing:
          case SyncStatus.Offline:
          case SyncStatus.Outage:
          case SyncStatus.U2FTransferringThenRecapture:
            return true;
          default:
            return false;
        }
      }
    }

    /// <summary>
    /// An OnlineBank biller is treated as linked whatever its SyncStatus.
    /// </summary>
    public bool IsLinked
    {
      get
      {
        if (biller.Type == BillerType.OnlineBank)
        {
          return true;
        }
        switch (biller.SyncStatus)
        {
          case SyncStatus.ConfirmedTemplate:
          case SyncStatus.ConfirmedUserSuggestion:
          case SyncStatus.FutureMobileRecapture:
          case SyncStatus.FutureDorladexGone:
          case SyncStatus.DorladexGone:
            return true;
          default:
            return false;
        }
      }
    }

    public bool IsError
    {
      get
      {
        switch (biller.SyncStatus)
        {
          case SyncStatus.Verification:
          case SyncStatus.Locked:
          case SyncStatus.FutureMobileRecapture:
          case SyncStatus.Offline:
          case SyncStatus.Outage:
            return true;
          default:
            return false;
        }
      }
    }

    /// <summary>
    /// Precedence is archived, then OnlineBank, then SyncStatus; statuses not listed in the switch
    /// yield null.
    /// </summary>
    public string Details
    {
      get
      {
        if (biller.Archived)
        {
          return Strings.ServiceStatusArchived;
        }
        if (biller.Type == BillerType.OnlineBank)
        {
          if (biller.NextReminderDueDate.HasValue)
          {
            return string.Format(Strings.ServiceStatusLinkedHasBill, biller.NextReminderDueDate.Value.ToDateString());
          }
          else
          {
            return Strings.ServiceStatusReminderNoDate;
          }
        }
        switch (biller.SyncStatus)
        {
          case SyncStatus.Suggestion:
            // For a Suggestion, the wording depends on biller type, and only the fallback text
            // names the category.
            if (biller.Type == BillerType.Bank)
            {
              return Strings.ServiceStatusConfirmedUserSuggestion;
            }
            else if (biller.Type == BillerType.TvInternetPhone || biller.Type == BillerType.CreditCardLoan)
            {
              return Strings.ServiceStatusConfirmedCategorySuggestion;
            }
            else
            {
              return string.Format(Strings.ServiceStatusConfirmedSetupShort, biller.Category.ToName());
            }
          case SyncStatus.SuggestionBillerNotFound:
            return Strings.ServiceStatusDismissedSetup;
          case SyncStatus.SuggestionCategoryNotInZip:
            return string.Format(Strings.ServiceStatusForwarded, biller.ForwardedTo);
          case SyncStatus.BackgroundSyncing:
          case SyncStatus.HotSyncing:
          case SyncStatus.U2FTransferringThenRecapture:
            return Strings.ServiceStatusPending;
          case SyncStatus.Locked:
            return Strings.ServiceStatusLocked;
          case SyncStatus.Outage:
            return Strings.ServiceStatusOutage;
          case SyncStatus.DorladexGone:
            return Strings.ServiceStatusProofsValid;
          case SyncStatus.Verification:
          case SyncStatus.Offline:
            return Strings.ServiceStatusProofsNeeded;
          case SyncStatus.ConfirmedTemplate:
          case SyncStatus.FutureMobileRecapture:
          case SyncStatus.ConfirmedUserSuggestion:
            if (biller.UnpaidBills.Any())
            {
              // Descending by DueDate, so the bill with the latest due date is the one shown.
              Bill bill = biller.UnpaidBills.OrderByDescending(b => b.DueDate).FirstOrDefault();
              if (bill != null)
              {
                return string.Format(Strings.ServiceStatusLinkedHasBill, bill.DueDate.ToDateString());
              }
            }
            // Any credit-card-style sub-service gives the "no bill" text, whatever the total
            // sub-service count.
            int crAccounts = biller.SubServices.Where(s => s.Type == SubServiceType.CreditCard || s.Type == SubServiceType.CreditCardDynamicPayment).Count();
            if (crAccounts >= 1)
            {
              return Strings.ServiceStatusLinkedNoBill;
            }
            else
            {
              int accounts = biller.SubServices.Count;
              // For example, three non-credit sub-services give the multiple-accounts format with
              // 3.ToWord() as its argument.
              switch (accounts)
              {
                case 0:
                  return Strings.ServiceStatusSyncedAccountNone;
                case 1:
                  return Strings.ServiceStatusSyncedAccountSingle;
                default:
                  return string.Format(Strings.ServiceStatusSyncedAccountMultiple, accounts.ToWord());
              }
            }
          default:
            return null;
        }
      }
    }

    /// <summary>
    /// IsError is tested before IsLinked, so FutureMobileRecapture, which both report, gets an
    /// error-style message.
    /// </summary>
    public string ToastMessage
    {
      get
      {
        if (IsError)
        {
          return string.Format(RandomNumberUtility.PickRandom(ToastMessagesError), Details);
        }
        if (IsLinked)
        {
          return string.Format(RandomNumberUtility.PickRandom(ToastMessagesSuccess), Details);
        }
        return Details;
      }
    }

    public Logo Logo
    {
      get
      {
        // The first read starts the load and returns null; the callback's assignment through the
        // setter then raises "Logo" so bindings read it again.
        if (logo == null && !logoLoading && !IsDisposed)
        {
          logoLoading = true;
          Client.LoadLogo(biller, logo =>
          {
            logoLoading = false;
            Logo = logo;
          });
        }
        return logo;
      }
      private set
      {
        // Moves the Data listener from the old logo to the new one so only the current logo can
        // raise Logo changes here.
        if (logo != value)
        {
          if (logo != null)
          {
            logo.PropertyChanged -= OnLogoPropertyChanged;
          }
          logo = value;
          if (logo != null)
          {
            logo.PropertyChanged += OnLogoPropertyChanged;
          }
          OnPropertyChanged("Logo");
        }
      }
    }

    public Biller Biller
    {
      get { return biller; }
    }

    public SyncStatus SyncStatus
    {
      get { return biller.SyncStatus; }
    }

    public BillerType Type
    {
      get { return biller.Type; }
    }

    protected override void OnDisposed()
    {
      biller.PropertyChanged -= OnBillerPropertyChanged;
      // Going through the setter detaches the logo listener as well as clearing the field.
      Logo = null;
      base.OnDisposed();
    }

    private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Every biller property name is re-raised as-is, so same-named pass-throughs such as
      // SyncStatus and Type refresh; DisplayName is not translated to Title.
      OnPropertyChanged(e.PropertyName);
      switch (e.PropertyName)
      {
        case "SyncStatus":
          OnPropertyChanged("Details");
          OnPropertyChanged("IsError");
          OnPropertyChanged("IsLinked");
          OnPropertyChanged("IsLinking");
          break;
      }
    }

    private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "Data":
          // Re-raising Logo lets an image binding re-read the logo after its data arrives.
          OnPropertyChanged("Logo");
          break;
      }
    }
  }
}
