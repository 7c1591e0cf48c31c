/*
 * Drives a screen where the user links billers to their account and follows each link's sync
 * progress. OnInitialized loads the billers and the suggested billers, then builds a sorted,
 * filtered list of item view models from Client.Billers and watches each item for SyncStatus
 * changes. The commands read that list to choose a biller and pass it to Select, which opens a
 * screen based on the biller's type and SyncStatus. Complete reports a summary to Analytics,
 * clears the statistics, saves a setting, and then navigates to the entry point. The billers field
 * stays null until loading finishes and is set back to null on dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Analytics;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
    public class LinkBillersViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand continueCommand;
        private readonly ICommand linkNowCommand;
        private readonly ICommand skipCommand;
        private readonly ICommand helpCommand;
        private readonly ICommand collapseOrExpandCommand;
        private readonly ICommand backCommand;

        /// <summary>
        /// Live view of Client.Billers: Ignored and Deleting billers are left out, each biller is
        /// wrapped in a LinkBillersBillerViewModel, and items are ordered by the comparer built in
        /// OnInitialized.
        /// </summary>
        private SortedFilteredProjectedObservableCollection<Biller, LinkBillersBillerViewModel> billers;
        /// <summary>
        /// Suggested billers in the order the service returned them; the comparer uses each
        /// biller's position here to rank billers that are not synced.
        /// </summary>
        private Biller[] suggestions;

        public LinkBillersViewModel()
        {
            backCommand = new Command(Back);
            collapseOrExpandCommand = new Command(CollapsedOrExpanded);
            continueCommand = new Command(Continue);
            helpCommand = new Command(Help);
            linkNowCommand = new Command(LinkNow);
            selectCommand = new Command<LinkBillersBillerViewModel>(Select);
            skipCommand = new Command(Skip);
        }

        public ICommand CollapseOrExpandCommand
        {
            get { return collapseOrExpandCommand; }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand ContinueCommand
        {
            get { return continueCommand; }
        }

        public ICommand LinkNowCommand
        {
            get { return linkNowCommand; }
        }

        public ICommand SkipCommand
        {
            get { return skipCommand; }
        }

        public ICommand HelpCommand
        {
            get { return helpCommand; }
        }

        public ICommand BackCommand
        {
            get { return backCommand; }
        }

        /// <summary>
        /// Starts at 5 and adds an equal share of the other 95 for each synced item. For example, 4
        /// items with 2 synced gives 5 + 23.75 * 2 = 52.5, which Math.Round's default to-even
        /// rounding turns into 52. Math.Min keeps float error from pushing the value past 100 when
        /// every item is synced.
        /// </summary>
        public int CompletionPercentage
        {
            get
            {
                if (billers != null)
                {
                    var itemsConfirmed = billers.Where(b => b.IsSynced).Count();
                    var itemsCount = billers.Count;

                    if (itemsCount > 0)
                    {
                        var itemsMaximum = 5f;

                        itemsMaximum += (95f / itemsCount) * itemsConfirmed;

                        return Math.Min(100, (int)Math.Round(itemsMaximum));
                    }
                }

                // Reached both before the list is loaded and when it holds no items.
                return 5;
            }
        }

        public string ContinueText
        {
            get
            {
                // The next-bill label is shown whenever at least one item counts toward
                // HasConfirmedItems or needs proofs or new credentials.
                if (HasConfirmedItems || HasProofsMissingInvalidItems)
                    return Strings.CommandLinkNextBill;

                return Strings.CommandContinue;
            }
        }

        public string LinkNextText
        {
            get
            {
                if (HasLinkedItems || HasLinkingItems)
                    return Strings.CommandLinkNextBill;

                return Strings.CommandLinkBillNow;
            }
        }

        public ObservableCollection<LinkBillersBillerViewModel> Items
        {
            get { return billers; }
        }

        public bool HasConfirmedItems
        {
            get
            {
                if (billers != null)
                {
                    // Counts items whose IsSynced is false.
                    var itemsConfirmed = billers.Where(b => !b.IsSynced).Count();

                    return itemsConfirmed > 0;
                }

                return false;
            }
        }

        public bool HasLinkedItems
        {
            get
            {
                if (billers != null)
                {
                    var itemsLinked = billers.Where(b => b.IsSynced).Count();

                    return itemsLinked > 0;
                }

                return false;
            }
        }

        public bool HasLinkingItems
        {
            get
            {
                if (billers != null)
                {
                    var itemsLinked = billers.Where(b => b.IsSyncing).Count();

                    return itemsLinked > 0;
                }

                return false;
            }
        }

        public bool HasProofsMissingInvalidItems
        {
            get
            {
                if (billers != null)
                {
                    // Items in either of these two states need user input, so Select sends them to
                    // the update-service screen.
                    var itemsProofsMissingInvalid = billers.Where(b => b.SyncStatus == SyncStatus.ProofsMissing || b.SyncStatus == SyncStatus.CredentialsInvalid).Count();

                    return itemsProofsMissingInvalid > 0;
                }

                return false;
            }
        }

        public bool IsReady
        {
            get { return billers != null; }
        }

        public bool CanSubmit
        {
            // Re-read by bindings on every notification, because the OnPropertyChanged override
            // raises it after each property change.
            get { return !IsBusy && !IsDisposed; }
        }

        public bool IsFirstRun
        {
            get { return HasParameter("FirstRun"); }
        }

        public bool ShowContinueButton
        {
            get { return true; }
        }

        public bool ShowSkipButton
        {
            // The skip button appears only on a first-run visit, when the FirstRun parameter is
            // present, and only while HasConfirmedItems is true.
            get { return HasConfirmedItems && IsFirstRun; }
        }

        public bool ShowTopSkipButton
        {
            get { return ShowSkipButton && HasLinkedItems; }
        }

        public bool ShowLinkedSkipButton
        {
            get { return false; }
        }

        protected override void OnInitialized()
        {
            // Kept busy until LoadBillers answers. The flag is cleared in that callback before the
            // disposed check, so it is reset even if the view closes while loading.
            IsBusy = true;

            Client.IncrementStatistics(countTotalLinkViewed: 1);

            // Starts a refresh with an empty callback; the screen does not wait for it and builds
            // its list from the LoadBillers result.
            Client.RefreshBillers(true, delegate { });

            Client.LoadBillers(delegate(ServiceError error1)
            {
                IsBusy = false;

                if (IsDisposed)
                    return;

                // The callback's billers parameter shadows the field, so the field is reached
                // through this.billers below.
                Client.LoadSuggestedSyncBillers(delegate(Biller[] billers, ServiceError error2)
                {
                    if (IsDisposed)
                        return;

                    // A null result becomes an empty array so the comparer's IndexOf calls always
                    // have an array to search.
                    suggestions = billers ?? new Biller[0];

                    this.billers = new SortedFilteredProjectedObservableCollection<Biller, LinkBillersBillerViewModel>(
                        source: Client.Billers,
                        filter: b => b.SyncStatus != SyncStatus.Ignored && b.SyncStatus != SyncStatus.Deleting,
                        comparer: delegate(LinkBillersBillerViewModel b1, LinkBillersBillerViewModel b2)
                        {
                            // bool.CompareTo puts true after false, so negating it puts synced
                            // billers first.
                            var ro = -b1.IsSynced.CompareTo(b2.IsSynced);

                            if (ro != 0)
                                return ro;

                            // Synced billers are ordered by their Updated value, newest first.
                            if (b1.IsSynced && b2.IsSynced)
                                return -b1.Biller.Updated.CompareTo(b2.Biller.Updated);

                            // Billers that are not synced are ordered by their position in
                            // suggestions as IndexOf reports it, and then by Title.
                            var ri1 = suggestions.IndexOf(b => b.RecordId == b1.Biller.RecordId);
                            var ri2 = suggestions.IndexOf(b => b.RecordId == b2.Biller.RecordId);

                            var r1 = ri1.CompareTo(ri2);

                            if (r1 != 0)
                                return r1;

                            return b1.Title.CompareTo(b2.Title);
                        },
                        projector: delegate(Biller b)
                        {
                            return new LinkBillersBillerViewModel(b);
                        },
                        needsSortProperties: new[]
                        {
                            "SyncStatus"
                        },
                        needsFilterProperties: new[]
                        {
                            "SyncStatus",
                            "Title"
                        });

                    // Billers that were already pending or authenticating when the list was built
                    // are handed to MonitorServiceUntilCompleted so their status keeps updating.
                    foreach (var item in this.billers)
                    {
                        switch (item.SyncStatus)
                        {
                            case SyncStatus.Pending:
                            case SyncStatus.Authenticating:
                            case SyncStatus.MigrationAuthenticating:
                                Client.MonitorServiceUntilCompleted(item.Biller, null);
                                break;
                        }
                    }

                    // Attached after the list exists, so every item present now gets a
                    // PropertyChanged handler; OnItemsCollectionChanged handles later additions.
                    AttachItemEvents();

                    // Sent after the list is built because the percentage, texts, Has* flags and
                    // button visibility are all computed from it.
                    OnPropertyChanged("");

                    // On the first visit the setting is turned on and the method returns, so a
                    // BillerID parameter is not acted on during that visit.
                    if (!Client.LocalSettings.IsInFirstRunLinkBillers)
                    {
                        Client.UpdateLocalSettings(
                            isInFirstRunLinkBillers: true
                        );

                        return;
                    }

                    if (HasParameter("BillerID"))
                    {
                        // The biller named by the BillerID parameter is opened 750 ms later
                        // instead of right away.
                        Defer(
                            TimeSpan.FromMilliseconds(750),
                            delegate
                            {
                                LoadBiller();
                            }
                        );
                    }
                });
            });

            // Runs right after the asynchronous calls start, not after they finish, so billers may
            // still be null while commands are already bound.
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            Client.ClearProofSuggestions();

            // The null check covers a view disposed before loading finished. Handlers are detached
            // before the list is disposed and cleared, while the list can still be enumerated.
            if (billers != null)
            {
                DetachItemEvents();

                billers.Dispose();
                billers = null;
            }

            base.OnDisposed();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Raising CanSubmit on every notification keeps it in step with IsBusy and IsDisposed,
            // whichever property actually changed.
            base.OnPropertyChanged("CanSubmit");
        }

        private void LoadBiller()
        {
            var billerId = GetParameter("BillerID");
            // When no item's Id matches the parameter, nothing happens.
            var b = billers.Where(b1 => b1.Id == billerId).FirstOrDefault();

            if (b != null)
                Select(b);
        }

        private void Select(LinkBillersBillerViewModel model)
        {
            var biller = model.Biller;

            // Direct-connect billers always open the summary popup, whatever their SyncStatus.
            if (biller.Type == BillerType.BillerDirectConnect)
            {
                Analytics.OnLinkBillersSyncSummaryViewed();
                Navigator.ViewServiceSummaryPopup(biller, true);
            }
            else
            {
                switch (biller.SyncStatus)
                {
                    // These states open the summary popup without logging an analytics event,
                    // unlike the Authenticated and Synced case below.
                    case SyncStatus.MigrationAuthenticating:
                    case SyncStatus.InvalidCredentialsAuthenticationFailed:
                    case SyncStatus.ServerBusy:
                    case SyncStatus.ServerBusyTooLong:
                    case SyncStatus.Error:
                    case SyncStatus.KnownError:
                        Navigator.ViewServiceSummaryPopup(biller, true);

                        break;

                    case SyncStatus.Pending:
                    case SyncStatus.Authenticating:
                        Analytics.OnLinkBillersSyncSummaryViewed();
                        Navigator.ViewLinkBillersSyncingPrompt(biller);

                        break;

                    case SyncStatus.ProofsMissing:
                    case SyncStatus.CredentialsInvalid:
                        Analytics.OnLinkBillersUpdateServiceViewed();
                        Navigator.UpdateServiceBranded(biller, true, false);

                        break;

                    case SyncStatus.Authenticated:
                    case SyncStatus.Synced:
                        Analytics.OnLinkBillersSyncSummaryViewed();
                        Navigator.ViewServiceSummaryPopup(biller, true);

                        break;

                    // Every other status, including billers never linked, opens the add-service
                    // screen with RecordType.None.
                    default:
                        Analytics.OnLinkBillersAddServiceViewed();

                        Navigator.AddServiceBranded(biller, RecordType.None, true);

                        break;
                }
            }

            // Sent after navigating so the derived properties are read again.
            OnPropertyChanged("");
        }

        private void LinkNow()
        {
            Analytics.OnLinkBillersLinkNow();

            // Picks the first matching item in the list's sort order: either a suggestion or a
            // biller that needs proofs or new credentials. If none matches, the command does
            // nothing.
            var b = billers.Where(b1 => b1.IsSuggestion || b1.SyncStatus == SyncStatus.ProofsMissing || b1.SyncStatus == SyncStatus.CredentialsInvalid).FirstOrDefault();

            if (b != null)
                Select(b);
        }

        private void Continue()
        {
            // Continue opens the next suggested biller while one is left and finishes the flow
            // once none remain.
            var b = billers.Where(b1 => b1.IsSuggestion).FirstOrDefault();

            if (b != null)
            {
                Analytics.OnLinkBillersLinkNextBiller();

                Select(b);
            }
            else
            {
                Analytics.OnLinkBillersContinue();

                Complete();
            }
        }

        private void Skip()
        {
            Analytics.OnLinkBillersDoItLater();

            // The prompt takes two callbacks: dismissing it only logs an event, and accepting it
            // ends the flow through Complete.
            Navigator.ViewLinkBillersSkipPrompt(
                delegate
                {
                    Analytics.OnLinkBillersDoItLaterDismiss();
                },
                delegate
                {
                    Analytics.OnLinkBillersDoItLaterAccept();

                    Complete();
                }
            );
        }

        /// <summary>
        /// When back is true the flow returns to the entry point with BackToEntryPoint; otherwise
        /// it goes forward with EntryPoint. Either way, navigation waits until UpdateSettings calls
        /// back.
        /// </summary>
        private void Complete(bool back = false)
        {
            IsBusy = true;

            var statistics = Client.Statistics;
            // These LINQ queries are lazy, so they are evaluated against the current items when
            // the counts and arrays below are built.
            var itemsError = billers.Where(b => b.IsError);
            var itemsConfirmed = billers.Where(b => b.IsSynced);
            var itemsLinking = billers.Where(b => b.IsSyncing);
            var itemsLinked = billers.Where(b => !b.IsError && !b.IsSynced && !b.IsSynced);

            var itemTypes = itemsError.Select(b => b.BillerCategory.ToString()).ToArray();
            var itemIds = itemsError.Select(b => b.Biller.RecordId).ToArray();

            var confirmedTypes = itemsLinked.Select(b => b.BillerCategory.ToString()).ToArray();
            var confirmedIds = itemsLinked.Select(b => b.Biller.RecordId).ToArray();

            var unpaidBills = itemsConfirmed.SelectMany(b => b.Biller.UnpaidBills);
            var balances = itemsConfirmed.SelectMany(b => b.Biller.Balances);
            // Earliest due date among the unpaid bills of synced items, skipping bills for which
            // IsNowOrSoon is true. The nullable cast makes FirstOrDefault return null when no bill
            // qualifies.
            var unpaidBillDate = unpaidBills.Where(b => !b.DueDate.IsNowOrSoon()).Select(b => (DateTime?)b.DueDate).OrderBy(b => b).FirstOrDefault();

            Analytics.OnLinkBillersOverview(
                itemsConfirmed.Count(),
                itemsLinking.Count(),
                itemsError.Count(),
                statistics.LinkBillersLinkViewed,
                statistics.LinkBillersPicked,
                statistics.LinkBillersAddBiller,
                statistics.LinkBillersAddBillerNoAdd,
                statistics.LinkBillersUpdateBiller,
                statistics.LinkBillersUpdateBillerNoAdd,
                statistics.LinkBillersBillerErrors,
                statistics.LinkBillersForgotPassword,
                statistics.LinkBillersSuggestedProofs,
                statistics.LinkBillersHelpViewed,
                unpaidBills.Count(),
                balances.Count(),
                unpaidBillDate,
                itemTypes,
                itemIds,
                confirmedTypes,
                confirmedIds,
                !IsFirstRun
            );

            // Cleared only after the Analytics call has read the counters, so each report covers
            // the counts collected since the previous clear.
            Client.ClearStatistics();

            Client.UpdateSettings(
                syncBillersViewed: true,
                callback: delegate(ServiceError e)
                {
                    IsBusy = false;

                    if(IsDisposed)
                        return;

                    if (back)
                        Navigator.BackToEntryPoint();
                    else
                        Navigator.EntryPoint();
                }
            );
        }

        private void Help()
        {
            Client.IncrementStatistics(countTotalHelpViewed: 1);

            Navigator.ViewHelpTopicPopup("050662a127af4d789404883ab017354a");
        }

        private void Back()
        {
            // Once the list is loaded, going back also records the summary and saves the setting
            // through Complete(true). Before loading finishes it is a plain back navigation.
            if (billers != null)
            {
                Complete(true);

                return;
            }

            Navigator.Back();
        }

        private void CollapsedOrExpanded()
        {
            Analytics.OnLinkBillersCollapseExpand();
        }

        private void AttachItemEvents()
        {
            billers.CollectionChanged += OnItemsCollectionChanged;

            foreach (var item in billers)
                item.PropertyChanged += OnItemPropertyChanged;
        }

        private void DetachItemEvents()
        {
            billers.CollectionChanged -= OnItemsCollectionChanged;

            foreach (var item in billers)
                item.PropertyChanged -= OnItemPropertyChanged;
        }

        /// <summary>
        /// Keeps exactly one PropertyChanged handler on every item in the list. Replace only sends
        /// a notification and does not move handlers, and any other action, such as Move or Reset,
        /// throws NotSupportedException.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    for (var i = 0; i < e.NewItems.Count; i++)
                        ((LinkBillersBillerViewModel)e.NewItems[i]).PropertyChanged += OnItemPropertyChanged;

                    OnPropertyChanged("");

                    break;

                case NotifyCollectionChangedAction.Remove:

                    for (var i = 0; i < e.OldItems.Count; i++)
                        ((LinkBillersBillerViewModel)e.OldItems[i]).PropertyChanged -= OnItemPropertyChanged;

                    OnPropertyChanged("");

                    break;

                case NotifyCollectionChangedAction.Replace:

                    OnPropertyChanged("");

                    break;

                default:

                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reacts only to SyncStatus changes. A newly synced item shows a success toast and an item
        /// in error shows a warning toast; tapping either toast opens that biller through Select
        /// unless the view has been disposed by then.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SyncStatus")
            {
                var item = (LinkBillersBillerViewModel)sender;

                if (item.IsSynced)
                {
                    Notifications.ShowNotificationToast(item.Title, item.DetailsDisplay, NotificationLevel.Success, null, delegate
                    {
                        if (IsDisposed)
                            return;

                        Select(item);
                    });

                    return;
                }

                // Errors also increase the biller-error counter that Complete later reports as
                // LinkBillersBillerErrors.
                if (item.IsError)
                {
                    Client.IncrementStatistics(countTotalBillerErrors: 1);

                    Notifications.ShowNotificationToast(item.Title, item.DetailsDisplay, NotificationLevel.Warning, null, delegate
                    {
                        if (IsDisposed)
                            return;

                        Select(item);
                    });
                }
            }
        }
    }
}
