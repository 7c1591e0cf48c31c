/*
 * Builds the first-run screen that groups the user's billers into two live-filtered lists and
 * reports setup progress from them. Initialization asks the client to load billers, then wraps the
 * client's biller collection twice. Suggestions that are neither dropped nor forwarded go into the
 * confirmed list, and every non-suggestion biller goes into the other list. Progress, description
 * text and the Has/IsReady flags are all computed from the two lists' counts, with fallbacks until
 * loading finishes. Selecting an item routes by the biller's sync status, and each item view model
 * mirrors its biller's changes and fetches its logo on first read.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Dorladex.Collections;

using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Start
{
    public class ConnectBillersViewModel : ViewModel
    {
        private readonly ICommand selectCommand;
        private readonly ICommand searchCommand;
        /// <summary>
        /// Both lists stay null until the LoadBillers callback runs and become null again on
        /// disposal, so every derived property checks them first.
        /// </summary>
        private FilteredProjectedObservableCollection<Biller, ConnectBillersBillerViewModel> billersConfirmed;
        private FilteredProjectedObservableCollection<Biller, ConnectBillersBillerViewModel> billersOther;

        public ConnectBillersViewModel()
        {
            selectCommand = new Command<ConnectBillersBillerViewModel>(Select);
            searchCommand = new Command(Search);
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand SearchCommand
        {
            get { return searchCommand; }
        }

        /// <summary>
        /// Progress starts at 5 and adds 95 spread evenly across all billers, counting those in the
        /// other list. For 1 other and 3 confirmed the total is 4, so 5 + 95 / 4 × 1 = 28.75, which
        /// rounds to 29. When every biller is in the other list the result is 100. Before loading,
        /// or with no billers at all, it stays at 5.
        /// </summary>
        public int CompletionPercentage
        {
            get
            {
                if (billersConfirmed != null && billersOther != null)
                {
                    // 5% for entering app, 95% for total fixes
                    int fixedBillers = billersOther.Count;

                    int totalCards = fixedBillers + billersConfirmed.Count;
                    if (totalCards > 0)
                    {
                        float percentage = 5;
                        percentage += (95.0f / totalCards) * fixedBillers;
                        // Math.Min keeps float rounding from ever reporting more than 100.
                        return Math.Min(100, (int)Math.Round(percentage));
                    }
                }

                return 5;
            }
        }

        /// <summary>
        /// Before loading this returns a one-space placeholder.
        /// </summary>
        public string Description
        {
            get
            {
                if (billersConfirmed != null && billersOther != null)
                {
                    int confirmedBillers = billersConfirmed.Count;
                    int fixedBillers = billersOther.Count;
                    int totalSuggestions = confirmedBillers + fixedBillers;

                    string description = string.Empty;

                    if (totalSuggestions == 0)
                    {
                        description = Strings.FirstRunSetupNoneDescription;
                    }
                    else if (fixedBillers == totalSuggestions)
                    {
                        if (fixedBillers >= 4)
                        {
                            description = Strings.FirstRunSetupFullDoneDescription;
                        }
                        else
                        {
                            description = fixedBillers > 1 ? Strings.FirstRunSetupDoneDescription : Strings.FirstRunSetupOneDoneDescription;
                            description += "\n" + Strings.FirstRunSetupAddMore;
                        }
                    }
                    else
                    {
                        // Reaching here means at least one confirmed biller remains, so exactly
                        // one picks the singular text.
                        description = confirmedBillers > 1 ? Strings.FirstRunSetupDescription : Strings.FirstRunSetupOneDescription;
                    }

                    return description;
                }

                return " ";
            }
        }

        public ObservableCollection<ConnectBillersBillerViewModel> ItemsConfirmed
        {
            get { return billersConfirmed; }
        }

        public ObservableCollection<ConnectBillersBillerViewModel> ItemsOther
        {
            get { return billersOther; }
        }

        public bool HasConfirmedItems
        {
            get { return billersConfirmed != null && billersConfirmed.Count > 0; }
        }

        public bool HasOtherItems
        {
            get { return billersOther != null && billersOther.Count > 0; }
        }

        public bool IsReady
        {
            get { return billersConfirmed != null && billersOther != null; }
        }

        /// <summary>
        /// Re-evaluated for each change raised through OnPropertyChanged, because the override
        /// below also raises CanSubmit.
        /// </summary>
        public bool CanSubmit
        {
            get { return !IsBusy && !IsDisposed; }
        }

        protected override void OnInitialized()
        {
            // The callback clears IsBusy even when the view model was disposed meanwhile.
            IsBusy = true;

            Client.LoadBillers(error =>
            {
                IsBusy = false;
                // Disposal has already run, so collections created now would stay subscribed to
                // Client.Billers and never be disposed.
                if (IsDisposed)
                {
                    return;
                }

                // Suggestions that were dropped or forwarded fail this filter and, being
                // suggestions, also fail the other list's filter, so they appear in neither.
                billersConfirmed = new FilteredProjectedObservableCollection<Biller, ConnectBillersBillerViewModel>(Client.Billers,
                    b => b.Type.IsSuggestion() && b.SyncStatus != SyncStatus.Dropped && b.SyncStatus != SyncStatus.Forwarded,
                    b => new ConnectBillersBillerViewModel(b));
                billersOther = new FilteredProjectedObservableCollection<Biller, ConnectBillersBillerViewModel>(Client.Billers,
                    b => !b.Type.IsSuggestion(),
                    b => new ConnectBillersBillerViewModel(b));

                // An empty property name signals that every property changed, refreshing all
                // bindings that depend on the new lists.
                OnPropertyChanged("");
            });

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (billersConfirmed != null)
            {
                billersConfirmed.Dispose();
                billersConfirmed = null;
            }

            if (billersOther != null)
            {
                billersOther.Dispose();
                billersOther = null;
            }

            base.OnDisposed();
        }

        /// <summary>
        /// Raising CanSubmit after every change keeps its binding current without each setter
        /// naming it.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            base.OnPropertyChanged("CanSubmit");
        }

        /// <summary>
        /// Synced or matched billers open their summary, and in-progress or problem states open the
        /// reminder or service view. Every other status, for example Unsynced, Dropped or
        /// RestProofsNeeded, starts the add-service flow for bills.
        /// </summary>
        private void Select(ConnectBillersBillerViewModel model)
        {
            Biller biller = model.Biller;

            switch (biller.SyncStatus)
            {
                case SyncStatus.RestMatched:
                case SyncStatus.RestSyncCompleted:
                    Navigator.ViewServiceSummary(biller, true);
                    break;
                case SyncStatus.Pending:
                case SyncStatus.Scraping:
                case SyncStatus.Rescraping:
                case SyncStatus.AccountLocked:
                case SyncStatus.RestSyncCompletedWithoutData:
                case SyncStatus.RestProofsValid:
                case SyncStatus.RestOutage:
                case SyncStatus.Syncing:
                    if (biller.Type == BillerType.SingleBill)
                    {
                        Navigator.ViewReminder(biller);
                    }
                    else
                    {
                        Navigator.ViewService(biller);
                    }
                    break;
                default:
                    Navigator.AddService(biller, RecordType.Bill, true);
                    break;
            }
        }

        private void Search()
        {
            Navigator.ChooseService(RecordType.Bill, true);
        }
    }

    /// <summary>
    /// Wraps one biller for display. The constructor subscribes to the biller's PropertyChanged and
    /// OnDisposed unsubscribes, so an item that is never disposed stays attached to its biller.
    /// </summary>
    public class ConnectBillersBillerViewModel : ViewModel
    {
        private readonly Biller biller;
        private Logo logo;
        private bool logoLoading;

        public ConnectBillersBillerViewModel(Biller biller)
        {
            this.biller = biller;
            this.biller.PropertyChanged += OnBillerPropertyChanged;
        }

        public Biller Biller
        {
            get { return biller; }
        }

        public BillerCategory BillerCategory
        {
            get { return biller.Category; }
        }

        public string Title
        {
            get { return biller.DisplayName; }
        }

        /// <summary>
        /// Precedence is archived first, then single-bill reminders, then sync status. For example,
        /// a synced biller with 3 sub-services gets the multiple text with 3 passed through ToWord.
        /// Statuses not listed return null.
        /// </summary>
        public string Details
        {
            get
            {
                if (biller.Archived)
                {
                    return Strings.ServiceStatusArchived;
                }

                if (biller.Type == BillerType.SingleBill)
                {
                    if (biller.NextReminderDueDate != null)
                    {
                        return string.Format(Strings.ServiceStatusReminder, biller.NextReminderDueDate.Value.ToDateString());
                    }
                    else
                    {
                        return Strings.ServiceStatusReminderNoDate;
                    }
                }

                switch (biller.SyncStatus)
                {
                    case SyncStatus.Unsynced:
                        // Unsynced text depends on the suggestion type, and any other type gets a
                        // category text, shortened on narrow devices.
                        if (biller.Type == BillerType.UserSuggestion)
                        {
                            return Strings.ServiceStatusConfirmedUserSuggestion;
                        }
                        else if (biller.Type == BillerType.CategorySuggestion || biller.Type == BillerType.UserSuggestionCategory)
                        {
                            return Strings.ServiceStatusConfirmedCategorySuggestion;
                        }
                        else
                        {
                            return DeviceInfo.IsNarrow ? string.Format(Strings.ServiceStatusConfirmedSetupShort, biller.Category.ToName()) : string.Format(Strings.ServiceStatusConfirmedSetup, biller.Category.ToName());
                        }
                    case SyncStatus.Dropped:
                        return Strings.ServiceStatusDismissedSetup;
                    case SyncStatus.Forwarded:
                        return string.Format(Strings.ServiceStatusForwarded, biller.ForwardedTo);
                    case SyncStatus.Pending:
                    case SyncStatus.Scraping:
                    case SyncStatus.Rescraping:
                        return Strings.ServiceStatusPending;
                    case SyncStatus.AccountLocked:
                        return Strings.ServiceStatusLocked;
                    case SyncStatus.RestOutage:
                        return Strings.ServiceStatusOutage;
                    case SyncStatus.RestProofsValid:
                        return Strings.ServiceStatusProofsValid;
                    case SyncStatus.RestProofsRejected:
                    case SyncStatus.RestProofsNeeded:
                        return Strings.ServiceStatusProofsNeeded;
                    case SyncStatus.RestSyncCompletedWithoutData:
                    case SyncStatus.RestMatched:
                    case SyncStatus.RestSyncCompleted:
                        int subServices = biller.SubServices.Count;
                        switch (subServices)
                        {
                            case 0:
                                return Strings.ServiceStatusSyncedNone;
                            case 1:
                                return string.Format(Strings.ServiceStatusSyncedSingle, subServices.ToWord());
                            default:
                                return string.Format(Strings.ServiceStatusSyncedMultiple, subServices.ToWord());
                        }
                }

                return null;
            }
        }

        public Logo Logo
        {
            get
            {
                // Starts at most one load at a time, and returns null until the callback stores a
                // logo. A callback that delivers null leaves both fields cleared, so the next read
                // starts another load.
                if (logo == null && logoLoading == false && IsDisposed == false)
                {
                    logoLoading = true;
                    // Inside the callback, logo is the lambda parameter and not the field;
                    // assigning through the Logo setter stores it and raises the change.
                    Client.LoadLogo(biller, logo =>
                    {
                        logoLoading = false;
                        Logo = logo;
                    });
                }
                return logo;
            }

            // Moves the Data-change subscription from the old logo to the new one so that only the
            // current logo can raise notifications here.
            private set
            {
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

        protected override void OnDisposed()
        {
            biller.PropertyChanged -= OnBillerPropertyChanged;
            // Setting null detaches from the current logo's events.
            Logo = null;
            base.OnDisposed();
        }

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Details and Title read several biller fields, so any biller change refreshes all
            // properties.
            OnPropertyChanged("");
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change to the logo's Data re-raises Logo, prompting image bindings to
                // read it again.
                case "Data":
                    OnPropertyChanged("Logo");
                    break;
            }
        }
    }
}
