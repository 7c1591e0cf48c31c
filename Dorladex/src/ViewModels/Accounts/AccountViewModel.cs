/*
 * Backs an account detail screen. On initialization it loads the account whose ID comes from the
 * navigation parameters, subscribes to its change events and refreshes it through Client. It then
 * exposes display text, visibility flags and commands to the view. The command callbacks check
 * IsDisposed before touching the screen. Delete, hide and unhide set the shared operationPending
 * flag, and that flag is checked by those commands and by sync and refresh. A successful refresh
 * schedules a one-shot mark-as-read after a one-second delay.
 */
namespace Dorladex.ViewModels.Accounts
{
    using System;
    using System.ComponentModel;
    using Dorladex.Models;
    using Dorladex.Models.Core;
    using Dorladex.Resources;

    public class AccountViewModel : ViewModel
    {
        private readonly ICommand syncCommand;
        private readonly ICommand refreshCommand;
        private readonly ICommand deleteCommand;
        private readonly ICommand nicknameCommand;
        private readonly ICommand addressCommand;
        private readonly ICommand websiteCommand;
        private readonly ICommand unhideCommand;
        private readonly ICommand hideCommand;
        private readonly ICommand reportCommand;
        private Account account;
        /// <summary>
        /// True while a delete, hide or unhide call is in flight; every command that calls the
        /// service returns early while it is set.
        /// </summary>
        private bool operationPending;
        private Logo logo;
        /// <summary>
        /// Stops repeated reads of Logo from starting more than one LoadLogo call while one is
        /// outstanding.
        /// </summary>
        private bool logoLoading;
        /// <summary>
        /// Set once the mark-as-read request has been sent, so later successful refreshes do not
        /// send it again.
        /// </summary>
        private bool markedAsRead;
        /// <summary>
        /// True during the one-second delay in MarkAsRead, so refreshes that finish meanwhile do
        /// not schedule a second request.
        /// </summary>
        private bool markAsReadScheduled;
        /// <summary>
        /// Covers the gap between calling SyncAccount and its callback, before the account itself
        /// may report a sync in progress.
        /// </summary>
        private bool syncPending;

        public AccountViewModel()
        {
            this.addressCommand = new Command(UpdateAddress);
            this.deleteCommand = new Command(Delete);
            this.hideCommand = new Command(Hide);
            this.nicknameCommand = new Command(UpdateNickname);
            this.refreshCommand = new Command(Refresh);
            this.reportCommand = new Command(Report);
            this.syncCommand = new Command(Sync);
            this.unhideCommand = new Command(Unhide);
            this.websiteCommand = new Command(ViewWebsite);
        }

        /// <summary>
        /// A sync in progress takes precedence over the last sync time. With no account, or no
        /// BalanceSynced value, the result is null.
        /// </summary>
        public string LastUpdated
        {
            get
            {
                if (account != null)
                {
                    if (account.GetIsSyncInProgress())
                    {
                        return Strings.SyncingAccount;
                    }
                    if (account.BalanceSynced.HasValue)
                    {
                        DateTime lastSynced = account.BalanceSynced.Value;
                        return string.Format(Strings.LastSyncedFormat, lastSynced.ToMinutesHoursDatePastString());
                    }
                }
                return null;
            }
        }

        public bool IsReady
        {
            // IsSyncing relies on this check to make sure account is non-null before it
            // dereferences it.
            get { return account != null && account.Detailed; }
        }

        /// <summary>
        /// The logo for the account, or <c>null</c> if none.
        /// </summary>
        public Logo Logo
        {
            // Loads lazily: the first read with an account and no logo starts one LoadLogo call,
            // and reads return null until it completes. The callback assigns through the private
            // setter, so subscription and change notification happen there.
            get
            {
                if (account != null && logo == null)
                {
                    if (!logoLoading && !IsDisposed)
                    {
                        logoLoading = true;
                        Client.LoadLogo(account, delegate(Logo logo)
                        {
                            logoLoading = false;
                            Logo = logo;
                        });
                    }
                }
                return logo;
            }
            // Moves the PropertyChanged subscription from the old logo to the new one, so only the
            // current logo can raise Logo notifications. Setting null, as OnDisposed does, only
            // unsubscribes.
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

        public string Name
        {
            get { return account != null ? account.DisplayName : null; }
        }

        public string BalanceName
        {
            // A balance nickname, when present, replaces the balance name.
            get { return account != null ? (account.BalanceNickname ?? account.BalanceName) : null; }
        }

        public AccountType Type
        {
            get { return account != null ? account.Type : AccountType.Unknown; }
        }

        public string WebsiteUrl
        {
            get
            {
                if (account != null)
                {
                    string url = account.GetWebsiteUrl();
                    // For a detailed Bank or Card account with no website, the singular type label
                    // is returned in place of a URL. Other types return the empty or null url
                    // unchanged.
                    if (string.IsNullOrEmpty(url) && account.Detailed)
                    {
                        switch (account.Type)
                        {
                            case AccountType.Bank: return Strings.AccountTypeBankSingular;
                            case AccountType.Card: return Strings.AccountTypeCardSingular;
                        }
                    }
                    return url;
                }
                // Without an account a single space is returned rather than null.
                return " ";
            }
        }

        public ICommand WebsiteCommand
        {
            get { return websiteCommand; }
        }

        public ICommand HideCommand
        {
            get { return hideCommand; }
        }

        public ICommand UnhideCommand
        {
            get { return unhideCommand; }
        }

        public bool CanSubmit
        {
            // False before the account has loaded and after disposal.
            get { return account != null && !IsDisposed; }
        }

        public ICommand SyncCommand
        {
            get { return syncCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand; }
        }

        public ICommand NicknameCommand
        {
            get { return nicknameCommand; }
        }

        public ICommand AddressCommand
        {
            get { return addressCommand; }
        }

        public ICommand ReportCommand
        {
            get { return reportCommand; }
        }

        public string NicknameCommandText
        {
            get
            {
                if (account != null)
                {
                    // An empty or missing nickname gives the add wording, otherwise the update
                    // wording. The generic wording is used until the account loads.
                    return string.IsNullOrEmpty(account.Nickname) ? Strings.CommandAddNickname : Strings.CommandUpdateNickname;
                }
                return Strings.CommandNickname;
            }
        }

        public bool IsHidden
        {
            get { return account != null && account.Hidden; }
        }

        public bool IsPartial
        {
            get { return account != null && account.Status == AccountStatus.Partial; }
        }

        public bool IsRefreshCommandVisible
        {
            get
            {
                // Refresh is offered only for accounts with no ServiceId.
                return account != null && string.IsNullOrEmpty(account.ServiceId);
            }
        }

        public bool IsSyncCommandVisible
        {
            get
            {
                // Sync needs a detailed, non-hidden account with a ServiceId, and its SyncStatus
                // must allow syncing; every other case returns false.
                if (account != null && account.Detailed)
                {
                    if (account.Hidden)
                    {
                        return false;
                    }
                    if (!string.IsNullOrEmpty(account.ServiceId))
                    {
                        return account.SyncStatus.IsSyncAllowed();
                    }
                }
                return false;
            }
        }

        public bool IsSyncing
        {
            // True from the moment Sync is invoked (syncPending), and also while the account
            // reports a sync of its own.
            get { return IsReady && (syncPending || account.GetIsSyncInProgress()); }
        }

        public bool IsSyncPending
        {
            get { return syncPending; }
            set
            {
                // IsSyncing is derived from this flag, so both notifications are raised together.
                if (syncPending != value)
                {
                    syncPending = value;
                    OnPropertyChanged("IsSyncPending");
                    OnPropertyChanged("IsSyncing");
                }
            }
        }

        protected override void OnInitialized()
        {
            // Populate only starts the load; the account arrives later in a callback, after the
            // base initialization has run.
            Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // Unsubscribing keeps the account from calling back into a disposed view model.
            // Clearing Logo releases the logo subscription through its setter.
            if (account != null)
            {
                account.PropertyChanged -= OnAccountPropertyChanged;
                account = null;
            }
            Logo = null;
            base.OnDisposed();
        }

        private void Populate()
        {
            // NewAccountID, when present, overrides AccountID.
            string accountId = GetParameter("AccountID");
            if (HasParameter("NewAccountID"))
            {
                accountId = GetParameter("NewAccountID");
            }
            IsBusy = true;
            Client.LoadAccount(accountId, delegate(Account account)
            {
                IsBusy = false;
                if (IsDisposed)
                {
                    return;
                }
                // A missing account is logged and the screen navigates back.
                if (account == null)
                {
                    LogWarning("Account not found. AccountID={0}", accountId);
                    Close();
                    return;
                }
                this.account = account;
                this.account.PropertyChanged += OnAccountPropertyChanged;
                // An empty property name notifies every binding at once, since every property is
                // derived from account.
                OnPropertyChanged("");
                // The Refresh parameter decides whether errors from this first refresh are always
                // shown.
                bool force = HasParameter("Refresh");
                Refresh(force);
            });
        }

        private void Sync()
        {
            if (operationPending)
            {
                return;
            }
            // A status that needs user input opens the sync screen instead of syncing directly.
            if (account.SyncStatus == SyncStatus.Mfa)
            {
                Navigator.UpdateAccountSync(account);
                return;
            }
            // Setting IsSyncPending makes IsSyncing true immediately, before the account reports
            // its own sync state.
            IsBusy = true;
            IsSyncPending = true;
            Client.SyncAccount(account, delegate(ServiceError error)
            {
                IsBusy = false;
                IsSyncPending = false;
                if (IsDisposed)
                {
                    return;
                }
                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
            });
        }

        private void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// Errors are handled by case. If force is set, the error is shown. If force is not set and
        /// the account is not yet detailed, the error is shown and then the screen closes. If force
        /// is not set and the account is detailed, the error is silent. Success leads to
        /// MarkAsRead.
        /// </summary>
        private void Refresh(bool force)
        {
            if (operationPending)
            {
                return;
            }
            IsBusy = true;
            Client.RefreshAccount(force, account.Id, delegate(ServiceError error)
            {
                IsBusy = false;
                if (IsDisposed)
                {
                    return;
                }
                if (error != null)
                {
                    if (force)
                    {
                        MessageBox.ShowError(error, null);
                    }
                    else if (!account.Detailed)
                    {
                        MessageBox.ShowError(error, delegate
                        {
                            Close();
                        });
                    }
                }
                else
                {
                    // Marking as read happens only after a refresh has succeeded.
                    MarkAsRead();
                }
            });
        }

        private void Close()
        {
            Navigator.Back();
        }
        
        private void Delete()
        {
            if (operationPending)
            {
                return;
            }
            // Nothing is sent or locked until the user confirms; operationPending is set only
            // inside the confirmation callback.
            MessageBox.ConfirmDeleteAccount(account, delegate
            {
                operationPending = true;
                IsBusy = true;
                Client.RemoveAccount(account, delegate(ServiceError error)
                {
                    operationPending = false;
                    IsBusy = false;
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        MessageBox.ShowError(error, null);
                    }
                    else
                    {
                        // DisplayName is read from the account object this view model still holds
                        // after removal.
                        string message = string.Format(Strings.AccountRemovedDescriptionFormat, account.DisplayName);
                        Notifications.ShowNotificationToast(Strings.AccountRemoved, message, delegate
                        {
                            Navigator.BackToAccountsOrEntryPoint();
                        }, null);
                    }
                });
            });
        }

        private void UpdateNickname()
        {
            Navigator.ViewAccountNickname(account);
        }
        
        private void UpdateAddress()
        {
            Navigator.UpdateAccountAddress(account);
        }

        private void ViewWebsite()
        {
            if (account != null)
            {
                string url = account.GetWebsiteUrl();
                if (!string.IsNullOrEmpty(url))
                {
                    Navigator.Launch(url);
                }
            }
        }

        /// <summary>
        /// Sends at most one request per view model. markAsReadScheduled blocks duplicates during
        /// the delay, and markedAsRead blocks every later call once the request is sent.
        /// </summary>
        private void MarkAsRead()
        {
            if (markedAsRead || markAsReadScheduled)
            {
                return;
            }
            markAsReadScheduled = true;
            Defer(TimeSpan.FromSeconds(1), delegate
            {
                markAsReadScheduled = false;
                if (IsDisposed)
                {
                    return;
                }
                // If the screen is in the background when the delay ends, nothing is sent and
                // markedAsRead stays false, so a later successful refresh tries again.
                if (IsInBackground)
                {
                    return;
                }
                // Set before the call, so a failed request is only logged and never retried by
                // this view model.
                markedAsRead = true;
                Client.MarkAccountAsRead(account, delegate(ServiceError error)
                {
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        LogWarning("Unable to mark account as read. AccountID={0}", account.Id);
                    }
                });
            });
        }

        /// <summary>
        /// Takes the operationPending lock and busy state for the duration of the HideAccount call;
        /// an error is shown to the user.
        /// </summary>
        private void Hide()
        {
            if (operationPending)
            {
                return;
            }
            operationPending = true;
            IsBusy = true;
            Client.HideAccount(account, delegate(ServiceError error)
            {
                if (IsDisposed)
                {
                    return;
                }
                operationPending = false;
                IsBusy = false;
                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
            });
        }

        /// <summary>
        /// Same lock and error handling as Hide, calling UnhideAccount instead.
        /// </summary>
        private void Unhide()
        {
            if (operationPending)
            {
                return;
            }
            operationPending = true;
            IsBusy = true;
            Client.UnhideAccount(account, delegate(ServiceError error)
            {
                if (IsDisposed)
                {
                    return;
                }
                operationPending = false;
                IsBusy = false;
                if (error != null)
                {
                    MessageBox.ShowError(error, null);
                }
            });
        }

        private void Report()
        {
            Navigator.ViewSupportTree(account);
        }

        /// <summary>
        /// Any account change re-notifies every property. A BalanceSynced change also runs a forced
        /// refresh, so errors from that refresh are shown.
        /// </summary>
        private void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("");
            switch (e.PropertyName)
            {
                case "BalanceSynced":
                {
                    Refresh(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Only a change to the logo's Data property re-raises Logo, so bindings re-read the logo
        /// when its data changes.
        /// </summary>
        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Data":
                {
                    OnPropertyChanged("Logo");
                    break;
                }
            }
        }
    }
}
