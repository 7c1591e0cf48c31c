/*
 * Drives the summary screen for one biller. OnInitialized loads the biller named by the
 * "ServiceID" parameter and subscribes to its changes. It then calls Refresh, which asks the
 * client to refresh the service and has Populate build one SummarySubServiceViewModel row per
 * sub-service, and MarkAsRead, which schedules a deferred mark-as-read call. The biller field is
 * the state everything reads: display properties are computed from it on each access and return
 * null or false until it is set. Commands hand off to the navigator, and the biller-dependent ones
 * expect loading to have finished. OnDisposed disposes the rows and detaches from the biller.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
    public class ServiceSummaryViewModel : ViewModel
    {
        /// <summary>
        /// The command instances are created once in the constructor and only exposed through
        /// getters, so bindings see the same objects for the view model's lifetime.
        /// </summary>
        private readonly ICommand doneCommand;
        private readonly ICommand helpCommand;
        private readonly ICommand inviteCommand;
        private readonly ICommand reminderCommand;
        private readonly ICommand syncCommand;
        private readonly ICommand updateCommand;
        private readonly ICommand websiteCommand;
        private readonly ICommand termsOfServiceCommand;
        private readonly ICommand accountCommand;

        /// <summary>
        /// Null until the LoadBiller callback in OnInitialized assigns it, and set back to null in
        /// OnDisposed; every property getter checks it first.
        /// </summary>
        private Biller biller;
        /// <summary>
        /// Rebuilt by Populate after a refresh, exposed as Items, and disposed in OnDisposed.
        /// </summary>
        private ProjectedObservableCollection<SubService, SummarySubServiceViewModel> subservices;
        /// <summary>
        /// Pending is true while the one-second deferral is queued; markedAsRead is set when the
        /// client call completes, even with an error, so later MarkAsRead calls return at once.
        /// </summary>
        private bool markAsReadPending;
        private bool markedAsRead;
        /// <summary>
        /// Mirrors biller.GetIsSyncInProgress(); OnBillerPropertyChanged uses it to hold back
        /// general notifications during a sync.
        /// </summary>
        private bool syncing;
        private Logo logo;
        /// <summary>
        /// Stops a second LoadLogo request from starting while one is still outstanding.
        /// </summary>
        private bool logoLoading;

        public ServiceSummaryViewModel()
        {
            accountCommand = new Command(Account);
            doneCommand = new Command(Close);
            helpCommand = new Command(this.Help);
            inviteCommand = new Command(Invite);
            reminderCommand = new Command(Reminder);
            syncCommand = new Command(Sync);
            termsOfServiceCommand = new Command(this.TermsOfService);
            updateCommand = new Command(Update);
            websiteCommand = new Command(ViewWebsite);
        }

        #region Properties

        /// <summary>
        /// Lazy: the first read after the biller is loaded starts an asynchronous load and returns
        /// null. When the callback assigns Logo, the setter raises a Logo change, so bindings read
        /// again and get the loaded instance. If the biller has no LogoId, nothing is requested and
        /// null is returned.
        /// </summary>
        public Logo Logo
        {
            get
            {
                if (logo == null && !logoLoading && !IsDisposed && biller != null)
                {
                    string logoId = biller.LogoId;
                    if (!string.IsNullOrEmpty(logoId))
                    {
                        logoLoading = true;
                        // The lambda parameter hides the field, and the assignment goes through
                        // the setter, so the PropertyChanged subscription follows the loaded
                        // instance.
                        Client.LoadLogo(logoId, (logo) =>
                        {
                            logoLoading = false;
                            Logo = logo;
                        });
                    }
                }
                return logo;
            }
            private set
            {
                // Moves the PropertyChanged subscription from the old logo to the new one, so only
                // the current logo's changes reach OnLogoPropertyChanged.
                if (logo != value)
                {
                    if (logo != null) logo.PropertyChanged -= OnLogoPropertyChanged;
                    logo = value;
                    if (logo != null) logo.PropertyChanged += OnLogoPropertyChanged;
                    OnPropertyChanged(nameof(Logo));
                }
            }
        }

        public bool IsFirstRun
        {
            // Read from the navigation parameters on each access. It selects the return route in
            // Close and is handed to every row built by Populate.
            get { return HasParameter("FirstRun"); }
        }

        public bool IsReady
        {
            get
            {
                // False before loading and while the biller's Detailed flag is false; Notice and
                // IsAttentionRequired are gated the same way.
                return biller != null && biller.Detailed;
            }
        }

        public ICommand DoneCommand
        {
            get { return doneCommand; }
        }

        public ICommand HelpCommand
        {
            get { return helpCommand; }
        }

        public ICommand InviteCommand
        {
            get { return inviteCommand; }
        }

        public bool IsReminderCommandVisible
        {
            get
            {
                // Reminder and Account visibility split on category: a loaded bank-account biller
                // shows only Account, any other loaded biller shows only Reminder, and neither
                // shows before loading.
                return biller != null && biller.Category != BillerCategory.BankAccount;
            }
        }

        public ICommand ReminderCommand
        {
            get { return reminderCommand; }
        }

        public bool IsAccountCommandVisible
        {
            get
            {
                return biller != null && biller.Category == BillerCategory.BankAccount;
            }
        }

        public ICommand AccountCommand
        {
            get { return accountCommand; }
        }

        public ICommand SyncCommand
        {
            get { return syncCommand; }
        }

        public ICommand UpdateCommand
        {
            get { return updateCommand; }
        }

        public ICommand ViewWebsiteCommand
        {
            get { return websiteCommand; }
        }

        public ICommand TermsOfServiceCommand
        {
            get { return termsOfServiceCommand; }
        }

        public string TermsOfServiceCommandText
        {
            get
            {
                if (biller != null) return string.Format(Strings.AddBillerPermission, biller.DisplayName);
                return null;
            }
        }

        public ObservableCollection<SummarySubServiceViewModel> Items
        {
            get { return subservices; }
        }

        public string Title
        {
            get
            {
                if (biller != null)
                {
                    // Reminder billers show the bare display name; other types have it formatted
                    // into ServiceSummaryTitle.
                    if (biller.Type == Models.BillerType.Reminder)
                    {
                        return biller.DisplayName;
                    }
                    return string.Format(Strings.ServiceSummaryTitle, biller.DisplayName);
                }
                return null;
            }
        }

        public string Notice
        {
            get
            {
                // Checks run in priority order: archived notice, then the migrated-record message,
                // then the biller's own Notice, then a status-specific text. For example, Locked
                // with an empty Notice gives SummaryLockedFormat, while Locked with a non-empty
                // Notice returns that Notice.
                if (biller != null && biller.Detailed)
                {
                    if (biller.Archived)
                    {
                       return Strings.ServiceArchivedNotice;
                    }

                    var status = biller.SyncStatus;
                    // The migrated-record message wins only for IdentificationRequired and only
                    // when it is non-empty; otherwise the checks below still apply.
                    if (status == SyncStatus.IdentificationRequired && !string.IsNullOrEmpty(biller.MigratedRecordMessage))
                    {
                        return biller.MigratedRecordMessage;
                    }
                    if (!string.IsNullOrEmpty(biller.Notice))
                    {
                        return biller.Notice;
                    }
                    switch (status)
                    {
                        case SyncStatus.Login:
                        case SyncStatus.Identification:
                            // Login and Identification produce the syncing text only when
                            // LastSynced.IsEmpty() reports true; otherwise break leaves the result
                            // null.
                            if (biller.LastSynced.IsEmpty()) return string.Format(Strings.SyncingBillsFormat, biller.DisplayName);
                            break;
                        case SyncStatus.Closed: return string.Format(Strings.ClosedBillsFormat, biller.DisplayName);
                        case SyncStatus.Locked: return string.Format(Strings.SummaryLockedFormat, biller.DisplayName);
                        case SyncStatus.Outage: return string.Format(Strings.SummaryOutageFormat, biller.DisplayName);
                        case SyncStatus.Pending: return string.Format(Strings.PendingBillsFormat, biller.DisplayName);
                        case SyncStatus.ChallengeFailure: return string.Format(Strings.SummaryInvalidProofsFormat, biller.DisplayName);
                        case SyncStatus.ChallengeRequired: return string.Format(Strings.SummaryMissingProofsFormat, biller.DisplayName);
                        case SyncStatus.Success:
                            if (!biller.Detailed) break;
                            int total = biller.ProofsValidTotal;
                            int count = biller.ProofsValidCount;
                            // Worked example: with total 3, a count of 0 or 1 uses the single
                            // format with 3, a count of 2 uses the multi format with 2 and 3, and
                            // a count of 3 or more uses ProofsValidBillsFormat.
                            if (count < total) 
                            {
                                if (count <= 1)
                                    return string.Format(Strings.ProofsValidSingleBillsFormat, biller.DisplayName, total);
                                return string.Format(Strings.ProofsValidMultiBillsFormat, biller.DisplayName, count, total);
                            }
                            return string.Format(Strings.ProofsValidBillsFormat, biller.DisplayName);
                    }
                }
                return null;
            }
        }

        public string InviteDescription
        {
            get
            {
                if (biller != null)
                {
                    if (biller.Category == BillerCategory.BankAccount)
                    {
                        return string.Format(Strings.SummaryInviteBankDescription, biller.DisplayName);
                    }
                    else
                    {
                        return string.Format(Strings.SummaryInviteDescription, biller.DisplayName);
                    }
                }
                return null;
            }
        }

        public bool IsAttentionRequired
        {
            get
            {
                // Uses the same Detailed and Archived gates as Notice. Only the five statuses
                // listed below return true.
                if (biller != null && biller.Detailed)
                {
                    if (biller.Archived) return false;
                    var status = biller.SyncStatus;
                    switch (status)
                    {
                        case SyncStatus.ChallengeRequired:
                        case SyncStatus.ChallengeFailure:
                        case SyncStatus.Locked:
                        case SyncStatus.Outage:
                        case SyncStatus.IdentificationRequired:
                            return true;
                    }
                }
                return false;
            }
        }

        public bool IsPendingProofsValid
        {
            // Waiting and Reached test the same conditions and differ only in count < total versus
            // count >= total. When those conditions hold, exactly one is true, so this property is
            // then true.
            get { return IsPendingProofsValidWaiting || IsPendingProofsValidReached; }
        }

        public bool IsPendingProofsValidWaiting
        {
            get
            {
                return biller != null && biller.Detailed && !biller.Archived && biller.SyncStatus == SyncStatus.Success && biller.ProofsValidCount < biller.ProofsValidTotal;
            }
        }

        public bool IsPendingProofsValidReached
        {
            get
            {
                return biller != null && biller.Detailed && !biller.Archived && biller.SyncStatus == SyncStatus.Success && biller.ProofsValidCount >= biller.ProofsValidTotal;
            }
        }

        public bool IsLocked
        {
            get
            {
                // Unlike IsAttentionRequired, this and IsLockedOrOutage do not require Detailed;
                // only Archived suppresses them.
                if (biller != null)
                {
                    if (biller.Archived) return false;
                    if (biller.SyncStatus == SyncStatus.Locked) return true;
                }
                return false;
            }
        }

        public bool IsLockedOrOutage
        {
            get
            {
                if (biller != null)
                {
                    if (biller.Archived) return false;
                    if (biller.SyncStatus == SyncStatus.Locked || biller.SyncStatus == SyncStatus.Outage) return true;
                }
                return false;
            }
        }

        public bool IsSyncing
        {
            get { return syncing; }
            private set
            {
                // Raises IsSyncing only when the value actually flips.
                if (syncing != value)
                {
                    syncing = value;
                    OnPropertyChanged(nameof(IsSyncing));
                }
            }
        }

        public bool CanUpdate
        {
            get
            {
                // True only for non-archived billers whose status is a challenge failure or a
                // required challenge. Update passes false as the third argument to UpdateService,
                // where Sync passes true.
                if (biller != null)
                {
                    if (biller.Archived) return false;
                    var status = biller.SyncStatus;
                    if (status == SyncStatus.ChallengeFailure || status == SyncStatus.ChallengeRequired) return true;
                }
                return false;
            }
        }

        public string ServiceId
        {
            get
            {
                return biller != null ? biller.Id : null;
            }
        }

        public bool IsReminder
        {
            get { return biller != null && biller.Type == Models.BillerType.Reminder; }
        }

        #endregion

        protected override void OnInitialized()
        {
            // IsBusy stays set until the LoadBiller callback runs. The callback clears it before
            // the disposal check.
            IsBusy = true;

            string billerID = GetParameter("ServiceID");
            Client.LoadBiller(billerID, null, null, delegate(Biller biller)
            {
                IsBusy = false;
                if (IsDisposed) return;
                
                // A null biller leaves nothing to show, so the screen navigates back through
                // Close.
                if (biller == null)
                {
                    Close();
                    return;
                }

                this.biller = biller;
                this.biller.PropertyChanged += OnBillerPropertyChanged;
                // Assigned to the field, so no separate IsSyncing notification is raised here; the
                // parameterless OnPropertyChanged at the end of the callback follows instead.
                this.syncing = biller.GetIsSyncInProgress();

                // Order matters here: the biller must be assigned before Refresh and MarkAsRead,
                // because both dereference it.
                Refresh();
                MarkAsRead();

                OnPropertyChanged();
            });
        }

        protected override void OnDisposed()
        {
            // Rows hold their own subscriptions on the biller, so disposing the collection lets
            // them detach. Clearing biller afterwards makes the getters return their defaults, and
            // pending callbacks stop at their IsDisposed checks.
            if (subservices != null)
            {
                subservices.Dispose();
                subservices = null;
            }
            if (biller != null)
            {
                biller.PropertyChanged -= OnBillerPropertyChanged;
                biller = null;
            }
        }

        private void Refresh()
        {
            IsBusy = true;
            // The error argument is not inspected, so Populate runs after any refresh outcome and
            // builds rows from the biller as it stands.
            Client.RefreshService(biller.Id, (error) =>
            {
                IsBusy = false;
                if (IsDisposed) return;
                Populate();
            });
        }

        private void Populate()
        {
            // Rows are ordered by ServiceName after RemoveArticle, with Id breaking ties so equal
            // names keep a fixed order. The query is only enumerated on the non-reminder path.
            var items = biller.SubServices.OrderBy(s => s.ServiceName.RemoveArticle()).ThenBy(s => s.Id);
            // Reminder billers ignore SubServices and get one synthetic row named after the
            // biller.
            if (biller.Type == Models.BillerType.Reminder)
            {
                // The synthetic row is of type Bill, so its HasBill is true. For reminder billers,
                // the row's PopulateBill takes the biller's first unpaid bill instead of matching
                // on this Id.
                var item = new SubService()
                {
                    Id = new Guid().ToString(),
                    Type = SubServiceType.Bill,
                    ServiceName = biller.DisplayName
                };
                subservices = new ProjectedObservableCollection<SubService, SummarySubServiceViewModel>(new[] { item }, s => new SummarySubServiceViewModel(biller, s, IsFirstRun));
            }
            else
            {
                subservices = new ProjectedObservableCollection<SubService, SummarySubServiceViewModel>(items, s => new SummarySubServiceViewModel(biller, s, IsFirstRun));
            }
            // Notifies after the new collection is in place, so Items bindings pick up the rebuilt
            // rows.
            OnPropertyChanged();
        }

        private void MarkAsRead()
        {
            // Returns at once while a deferral is queued or after a completed call, so repeated
            // calls lead to at most one completed mark-as-read.
            if (markAsReadPending || markedAsRead) return;

            markAsReadPending = true;
            Defer(TimeSpan.FromMilliseconds(1000), () =>
            {
                markAsReadPending = false;
                // The deferred action can fire after disposal, when biller is already null, so it
                // stops here.
                if (IsDisposed) return;
                Client.MarkServiceSummaryAsRead(biller, (error) =>
                {
                    markedAsRead = true;
                    if (error == null)
                    {
                        // The home screen is refreshed only after a successful mark; the result of
                        // that refresh is ignored.
                        Client.RefreshHomeScreen(delegate(ServiceError error2, bool cached) { });
                    }
                });
            });
        }

        private void Close()
        {
            // First-run sessions return to the first-run flow; otherwise the user goes back to the
            // billers list.
            if (IsFirstRun)
            {
                Navigator.BackToFirstRunOrEntryPoint();
            }
            else
            {
                Navigator.BackToBillersOrEntryPoint();
            }
        }

        private void Invite()
        {
            Navigator.ViewShare(false, false, false, false, null, null);
        }

        private void Reminder()
        {
            Navigator.AddReminder(biller, false);
        }

        private void Account()
        {
            Navigator.AddAccount(AccountType.Checking);
        }

        private void ViewWebsite()
        {
            // Uses the first contact of type Web; a biller without one makes this command do
            // nothing.
            var contact = biller.Contacts.FirstOrDefault(c => c.Type == ContactType.Web);
            if (contact != null)
            {
                Navigator.Launch(contact, biller.DisplayName, biller.Number);
            }
        }

        private void Help()
        {
            Navigator.ViewHelpTopic(new HelpTopic() { Id = "5b1fa05f853a4154b06f676e101d0839" });
        }

        private void Sync()
        {
            // When the identification code was updated, navigation waits for the user's
            // confirmation and happens in the confirmation callback; otherwise it navigates
            // directly.
            if (biller.SyncExtendedStatus == SyncExtendedStatus.IdentificationCodeUpdated)
            {
                MessageBox.ConfirmIdentificationCodeSync(biller.DisplayName, () => Navigator.UpdateService(biller, false, true));
                return;
            }
            Navigator.UpdateService(biller, false, true);
        }

        private void TermsOfService()
        {
            Navigator.ViewHelpTopic(new HelpTopic() { Id = "ab753e6f7bb945b59f783cc99a9d46f4" });
        }

        private void Update()
        {
            Navigator.UpdateService(biller, false, false);
        }

        #region Event Handlers

        /// <summary>
        /// Change notifications are dropped while a sync is in progress, so bindings are
        /// not refreshed on every intermediate update.
        /// </summary>
        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsSyncing is refreshed first so the check below sees the current state. The same
            // event that ends a sync therefore also raises the general notification.
            IsSyncing = biller.GetIsSyncInProgress();
            if (!syncing) OnPropertyChanged();
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only changes to the logo's Data are forwarded, re-raised under the name
                // "BillerLogo"; other logo properties are ignored.
                case nameof(Logo.Data):
                    OnPropertyChanged("BillerLogo");
                    break;
            }
        }

        #endregion

    }
}
