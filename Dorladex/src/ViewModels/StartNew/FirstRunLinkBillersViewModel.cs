/*
 * Drives the first-run "link your billers" screen. On initialization it loads billers from Client,
 * then builds a sorted, filtered collection of FirstRunLinkBillerViewModel rows. It listens to
 * every row so the aggregate flags stay current and a toast appears when a row's SyncStatus turns
 * linked or erroneous. Commands route a chosen biller to the matching Navigator screen by type and
 * status. Next and an accepted Skip both go through Continue, which saves first-run progress,
 * reports status counts to Analytics and moves to the notifications step. OnDisposed unhooks all
 * row handlers and disposes the collection.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;
using Dorladex.Utilities;

namespace Dorladex.ViewModels.StartNew
{
  public class FirstRunLinkBillersViewModel : ViewModel
  {
    private readonly ICommand linkNextCommand;
    private readonly ICommand nextCommand;
    private readonly ICommand secureCommand;
    private readonly ICommand selectCommand;
    private readonly ICommand skipCommand;
    /// <summary>
    /// Null until LoadBillers succeeds; most members check for null, since bindings can read them
    /// before the load finishes or after it fails.
    /// </summary>
    private SortedFilteredProjectedObservableCollection<Biller, FirstRunLinkBillerViewModel> items;
    private bool loading;

    public FirstRunLinkBillersViewModel()
    {
      linkNextCommand = new Command(LinkNext);
      nextCommand = new Command(Next);
      secureCommand = new Command(Secure);
      selectCommand = new Command<FirstRunLinkBillerViewModel>(Select);
      skipCommand = new Command(Skip);
    }

    public ObservableCollection<FirstRunLinkBillerViewModel> Items
    {
      get { return items; }
    }

    public ICommand LinkNextCommand
    {
      get { return linkNextCommand; }
    }

    public ICommand NextCommand
    {
      get { return nextCommand; }
    }

    /// <summary>
    /// True once any row is linked or at least two are linking; one linking row and none linked
    /// leaves it hidden.
    /// </summary>
    public bool IsNextCommandVisible
    {
      get
      {
        if (items != null)
        {
          if (items.Any(i => i.IsLinked))
          {
            return true;
          }
          if (items.Count(i => i.IsLinking) >= 2)
          {
            return true;
          }
        }

        return false;
      }
    }

    public ICommand SecureCommand
    {
      get { return secureCommand; }
    }

    public ICommand SelectCommand
    {
      get { return selectCommand; }
    }

    public ICommand SkipCommand
    {
      get { return skipCommand; }
    }

    public bool HasLinkedItems
    {
      get { return items != null && items.Any(b => b.IsLinked); }
    }

    public bool HasLinkingItems
    {
      get { return items != null && items.Any(b => b.IsLinking); }
    }

    /// <summary>
    /// Stays false if loading failed, because items then remains null.
    /// </summary>
    public bool IsReady
    {
      get { return items != null && !loading; }
    }

    public bool IsLoading
    {
      get { return loading; }
      private set
      {
        if (loading != value)
        {
          loading = value;
          OnPropertyChanged("IsLoading");
        }
      }
    }

    protected override void OnInitialized()
    {
      Analytics.OnFirstRunLinkBillersViewed();

      // The loading indicator appears only if the load is still unfinished after 150 ms, so a fast
      // load never flashes it.
      Defer(TimeSpan.FromMilliseconds(150), () =>
      {
        if (!IsDisposed && !IsReady)
        {
          IsLoading = true;
        }
      });

      // The callback checks IsDisposed first because the screen may have closed while billers were
      // loading.
      Client.LoadBillers(error =>
      {
        if (IsDisposed)
        {
          return;
        }

        if (error != null)
        {
          MessageBox.ShowError(error, null);
          return;
        }

        // Arguments in order: source billers, a filter that hides TvInternetPhone, a comparer, a
        // projection to row view models, and two property-name lists that match what the filter
        // and comparer read.
        items = new SortedFilteredProjectedObservableCollection<Biller, FirstRunLinkBillerViewModel>(
          Client.Billers,
          b => b.Type != BillerType.TvInternetPhone,
          (b1, b2) =>
          {
            // First by linked, then by name
            int c = -b1.IsLinked.CompareTo(b2.IsLinked);
            if (c != 0)
            {
              return c;
            }
            return b1.Title.CompareTo(b2.Title);
          },
          b => new FirstRunLinkBillerViewModel(b),
          new[] { "Type" },
          new[] { "IsLinked", "Title" });
        // Subscribed before the rows are attached so later adds and removes keep each row's
        // handler in step.
        items.CollectionChanged += OnItemCollectionChanged;

        AttachItemEvents();

        // Monitor biller's that are currently linking
        foreach (FirstRunLinkBillerViewModel item in items)
        {
          // Only these statuses start monitoring; Verification and Offline rows wait for the user
          // instead.
          switch (item.SyncStatus)
          {
            case SyncStatus.BackgroundSyncing:
            case SyncStatus.Locked:
            case SyncStatus.HotSyncing:
            case SyncStatus.Outage:
            case SyncStatus.U2FTransferringThenRecapture:
              Client.MonitorServiceUntilCompleted(item.Biller, null);
              break;
          }
        }

        loading = false;
        // Raised after loading is cleared, so refreshed bindings see IsReady as true and the new
        // Items.
        OnPropertyChanged("");
      });
    }

    protected override void OnDisposed()
    {
      if (items != null)
      {
        DetachItemEvents();
        items.CollectionChanged -= OnItemCollectionChanged;
        // Rows are detached before the collection is disposed, so no handler outlives this view
        // model.
        items.Dispose();
        items = null;
      }

      base.OnDisposed();
    }

    private void Continue(bool skipped)
    {
      // Save state persistently before navigating
      Client.UpdateSettings(firstRunProgress: FirstRunProgress.LinkBillers);

      // Track
      BillerCollection billers = Client.Billers;
      // Each count below is one status group over all client billers, including TvInternetPhone
      // billers hidden from the list.
      int total = billers.Count(b =>
        b.SyncStatus == SyncStatus.ConfirmedTemplate ||
        b.SyncStatus == SyncStatus.ConfirmedUserSuggestion);
      int total_syncing = billers.Count(b =>
        b.SyncStatus == SyncStatus.HotSyncing ||
        b.SyncStatus == SyncStatus.BackgroundSyncing ||
        b.SyncStatus == SyncStatus.U2FTransferringThenRecapture);
      int total_mobile_recapture = billers.Count(b => b.SyncStatus == SyncStatus.FutureMobileRecapture);
      int total_locked = billers.Count(b => b.SyncStatus == SyncStatus.Locked);
      int total_dorladex_gone = billers.Count(b => b.SyncStatus == SyncStatus.FutureDorladexGone || b.SyncStatus == SyncStatus.DorladexGone);
      int total_offline = billers.Count(b => b.SyncStatus == SyncStatus.Offline);
      int total_verification_needed = billers.Count(b => b.SyncStatus == SyncStatus.Verification);
      int total_online_bank = billers.Count(b => b.Type == BillerType.OnlineBank);
      int total_suggestions = billers.Count(b => b.Type.IsSuggestion());
      Analytics.OnFirstRunLinkBillersCompleted(skipped, total, total_syncing, total_mobile_recapture, total_locked, total_dorladex_gone, total_offline, total_verification_needed, total_online_bank, total_suggestions);

      Navigator.FirstRunNotifications();
    }

    private void Next()
    {
      // Proceed with whatever you've linked
      Continue(false);
    }

    private void Skip()
    {
      Analytics.OnFirstRunLinkBillersSkipClicked();
      Navigator.FirstRunLinkBillersSkipPrompt(() =>
      {
        Analytics.OnFirstRunLinkBillersSkipDismissed();
      }, () =>
      {
        // Continue is deferred instead of being called inside the prompt's accept callback.
        Analytics.OnFirstRunLinkBillersSkipAccept();
        Defer(() => Continue(true));
      });
    }

    private void Secure()
    {
      Analytics.OnFirstRunLinkBillersSecureClicked();
      Navigator.ViewHelpTopicPopup("e4120759448048a5ad2bf2f580f2a586", "#5db6a4", "#68c5b3", "#ffffff");
    }

    private void LinkNext()
    {
      Analytics.OnFirstRunLinkBillersLinkClicked();
      LinkNextBiller();
    }

    private void LinkNextBiller()
    {
      // Rows are already sorted, so this is the first suggestion in linked-then-title order;
      // failing that, the first row needing verification or offline, and if neither exists nothing
      // happens.
      FirstRunLinkBillerViewModel item = items.FirstOrDefault(b => b.Type.IsSuggestion());
      if (item == null)
      {
        item = items.FirstOrDefault(b => b.SyncStatus == SyncStatus.Verification || b.SyncStatus == SyncStatus.Offline);
      }
      if (item != null)
      {
        SelectBiller(item);
      }
    }

    private void Select(FirstRunLinkBillerViewModel model)
    {
      Analytics.OnFirstRunLinkBillersBillerClicked(model.RecordId);
      SelectBiller(model);
    }

    /// <summary>
    /// OnlineBank always opens the summary; otherwise the status picks a summary, syncing prompt,
    /// credential update or add-service screen, with unlisted statuses falling to add.
    /// </summary>
    private void SelectBiller(FirstRunLinkBillerViewModel model)
    {
      if (model.Type == BillerType.OnlineBank)
      {
        Navigator.ViewServiceSummaryPopup(model.Biller, true);
        return;
      }
      switch (model.SyncStatus)
      {
        case SyncStatus.Locked:
        case SyncStatus.HotSyncing:
        case SyncStatus.FutureMobileRecapture:
        case SyncStatus.DorladexGone:
        case SyncStatus.Outage:
        case SyncStatus.NonOperational:
          Navigator.ViewServiceSummaryPopup(model.Biller, true);
          break;
        case SyncStatus.BackgroundSyncing:
        case SyncStatus.U2FTransferringThenRecapture:
          Navigator.ViewLinkBillersSyncingPrompt(model.Biller);
          break;
        case SyncStatus.Verification:
        case SyncStatus.Offline:
          Navigator.UpdateServiceBranded(model.Biller, true, false);
          break;
        case SyncStatus.ConfirmedTemplate:
        case SyncStatus.ConfirmedUserSuggestion:
          Navigator.ViewServiceSummaryPopup(model.Biller, true);
          break;
        default:
          Navigator.AddServiceBranded(model.Biller, RecordType.None, true);
          break;
      }
    }

    private void AttachItemEvents()
    {
      AttachItemEvents(items);
    }

    /// <summary>
    /// Takes IEnumerable so it can be fed either items or the NewItems/OldItems lists from change
    /// events.
    /// </summary>
    private void AttachItemEvents(IEnumerable list)
    {
      foreach (FirstRunLinkBillerViewModel item in list)
      {
        item.PropertyChanged += OnItemPropertyChanged;
      }
    }

    private void DetachItemEvents()
    {
      DetachItemEvents(items);
    }

    private void DetachItemEvents(IEnumerable list)
    {
      foreach (FirstRunLinkBillerViewModel item in list)
      {
        item.PropertyChanged -= OnItemPropertyChanged;
      }
    }

    /// <summary>
    /// After any change, including actions not handled by the switch, the three aggregate flags are
    /// re-raised because row membership affects all of them.
    /// </summary>
    private void OnItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
        {
          AttachItemEvents(e.NewItems);
          break;
        }
        case NotifyCollectionChangedAction.Remove:
        {
          DetachItemEvents(e.OldItems);
          break;
        }
        case NotifyCollectionChangedAction.Replace:
        {
          AttachItemEvents(e.NewItems);
          DetachItemEvents(e.OldItems);
          break;
        }
      }
      OnPropertyChanged("HasLinkedItems");
      OnPropertyChanged("HasLinkingItems");
      OnPropertyChanged("IsNextCommandVisible");
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any of our synthetic properties need refreshing?
      OnPropertyChanged("HasLinkedItems");
      OnPropertyChanged("HasLinkingItems");
      OnPropertyChanged("IsNextCommandVisible");

      // Success is tested before error, so a row that is both linked and erroneous, such as
      // FutureMobileRecapture, gets a Success-level toast.
      if (e.PropertyName == "SyncStatus")
      {
        var item = (FirstRunLinkBillerViewModel)sender;
        if (item.IsLinked)
        {
          Notifications.ShowNotificationToast(item.Title, item.ToastMessage, NotificationLevel.Success, null, () => OnToastSelected(item));
        }
        else if (item.IsError)
        {
          Notifications.ShowNotificationToast(item.Title, item.ToastMessage, NotificationLevel.Error, null, () => OnToastSelected(item));
        }
      }
    }

    private void OnToastSelected(FirstRunLinkBillerViewModel model)
    {
      // A toast can be tapped after this screen is disposed; the guard stops navigation from a
      // stale view model.
      if (!IsDisposed)
      {
        Select(model);
      }
    }
  }
}
