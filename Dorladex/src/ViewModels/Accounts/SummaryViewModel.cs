/*
 * Loads an account by its "AccountID" parameter and turns the account, its first balance and two
 * lazily fetched logos into display properties for a summary view. Most notice and eligibility
 * properties are ordered chains of checks on the account's Status and SyncStatus, where the first
 * match decides the result, so the order of the switches matters. Changes on the account, its
 * balance list, the current balance and the logos are forwarded as change notifications, mostly as
 * a refresh of every property at once. Hide, Unhide and Sync share one pending flag so only one
 * remote operation runs at a time, while Keep just marks the account read locally. Disposal
 * unhooks every subscription and clears both logos.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Accounts
{
    public class SummaryViewModel : ViewModel
    {
        #region Fields

        readonly ICommand updateCommand;
        readonly ICommand viewWebsiteCommand;
        readonly ICommand inviteCommand;
        readonly ICommand unhideCommand;
        readonly ICommand hideCommand;
        readonly ICommand keepCommand;
        readonly ICommand syncCommand;
        readonly ICommand howSyncingWorksCommand;
        Account account;
        Balance balance;
        Logo logo;
        /// <summary>
        /// Set while a logo request is in flight, so repeated getter reads during binding do not
        /// start duplicate requests; cardLogoLoading does the same for the card logo.
        /// </summary>
        bool logoLoading;
        Logo cardLogo;
        bool cardLogoLoading;
        /// <summary>
        /// Copied from the account once when it loads, then set only by Hide and Keep; it decides
        /// between the two partial notices, IsNewPartial, and whether a partial account can be
        /// updated.
        /// </summary>
        bool read;
        /// <summary>
        /// Shared guard for Hide, Unhide, Sync and Keep; each operation callback clears it before
        /// checking disposal, so it does not stay set after a view closes.
        /// </summary>
        bool operationPending;
        #endregion

        #region Constructors

        public SummaryViewModel()
        {
            this.inviteCommand = new Command(this.Invite);
            this.viewWebsiteCommand = new Command(this.ViewWebsite);
            this.updateCommand = new Command(this.Update);
            this.hideCommand = new Command(this.Hide);
            this.unhideCommand = new Command(this.Unhide);
            this.keepCommand = new Command(this.Keep);
            this.syncCommand = new Command(this.Sync);
            this.howSyncingWorksCommand = new Command(this.HowSyncingWorks);
        }
        #endregion

        #region Commands
        public ICommand InviteCommand
        {
            get { return this.inviteCommand; }
        }

        public ICommand ViewWebsiteCommand
        {
            get { return this.viewWebsiteCommand; }
        }

        public ICommand UpdateCommand
        {
            get { return this.updateCommand; }
        }

        public ICommand UnhideCommand
        {
            get { return this.unhideCommand; }
        }

        public ICommand HideCommand
        {
            get { return this.hideCommand; }
        }

        public ICommand KeepCommand
        {
            get { return this.keepCommand; }
        }

        public ICommand SyncCommand
        {
            get { return this.syncCommand; }
        }

        public ICommand HowSyncingWorksCommand
        {
            get { return this.howSyncingWorksCommand; }
        }
        #endregion

        #region Properties

        public bool IsReady
        {
            get { return this.account != null && this.account.Detailed; }
        }

        public string InviteDescription
        {
            get
            {
                if (this.account != null)
                    return string.Format(Strings.SummaryInviteAccountDescription, this.account.DisplayName);
                return null;
            }
        }

        public bool IsCard
        {
            get { return this.account != null && this.account.Type == AccountType.Card; }
        }

        public bool CanUpdate
        {
            // Checks run in a fixed order: hidden accounts never update; a problem Status
            // (Invalid, Expiring, Expired, Closed) then allows it even when the sync state would
            // block; in-progress or unrecoverable sync states block; Partial depends on read;
            // finally Invalid, Error and MissingProofs sync states allow it. Example: Status
            // Expired with SyncStatus Locked returns true at the first switch, while Status
            // Partial with SyncStatus Locked returns false before read is looked at.
            get
            {
                if (this.account != null)
                {
                    if (this.account.Hidden)
                        return false;
                    switch (this.account.Status)
                    {
                        case AccountStatus.Invalid:
                        case AccountStatus.Expiring:
                        case AccountStatus.Expired:
                        case AccountStatus.Closed:
                            return true;
                    }
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.New:
                        case SyncStatus.Fetch:
                        case SyncStatus.Locked:
                        case SyncStatus.ProofsValid:
                        case SyncStatus.Closed:
                        case SyncStatus.Outage:
                            return false;
                    }
                    switch (this.account.Status)
                    {
                        case AccountStatus.Partial:
                            // A partial account only becomes updatable after it has been read, via
                            // Keep or a successful Hide, matching Update, which sends Partial
                            // accounts to UpdateAccount.
                            return this.read;
                    }
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.Invalid:
                        case SyncStatus.Error:
                        case SyncStatus.MissingProofs:
                            return true;
                    }
                }
                return false;
            }
        }

        public bool HasNotice
        {
            // Uses nearly the same precedence as Notice: hidden, problem status, the account's own
            // notice text, partial, sync state, then balance age.
            get
            {
                if (this.account != null)
                {
                    if (this.account.Hidden)
                        return true;
                    switch (this.account.Status)
                    {
                        case AccountStatus.Expiring:
                        case AccountStatus.Expired:
                        case AccountStatus.Invalid:
                        case AccountStatus.Closed:
                            return true;
                    }
                    if (!string.IsNullOrEmpty(this.account.Notice))
                        return true;
                    switch (this.account.Status)
                    {
                        case AccountStatus.Partial:
                            return true;
                    }
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.New:
                        case SyncStatus.Fetch:
                            // New and Fetch raise a notice only while BalanceSynced is empty; once
                            // a sync time exists, the check falls through to the balance-age test
                            // below.
                            if (this.account.BalanceSynced.IsEmpty())
                                return true;
                            break;
                        case SyncStatus.Invalid:
                        case SyncStatus.Locked:
                        case SyncStatus.ProofsValid:
                        case SyncStatus.Closed:
                        case SyncStatus.Balance:
                        case SyncStatus.Outage:
                        case SyncStatus.MissingProofs:
                        case SyncStatus.Error:
                            return true;
                    }
                    if (this.account.BalanceSynced.HasValue)
                    {
                        // Any of the three listed ages counts as a notice; any other BalanceAge
                        // value yields false.
                        BalanceAge age = this.account.GetBalanceAge();
                        switch (age)
                        {
                            case BalanceAge.Expired:
                            case BalanceAge.Old:
                            case BalanceAge.Current:
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        public string Notice
        {
            // Returns the first message that applies, or null when none does; formatted messages
            // mostly insert the account's DisplayName.
            get
            {
                if (this.account != null)
                {
                    if (this.account.Hidden)
                        return Strings.AccountHidden;
                    switch (this.account.Status)
                    {
                        case AccountStatus.Expiring:
                            return string.Format(Strings.AccountExpiringFormat, this.account.ExpirationDate.ToMonthsString());
                        case AccountStatus.Expired:
                            return string.Format(Strings.AccountExpiredFormat, this.account.ExpirationDate.ToMonthsString());
                        case AccountStatus.Invalid:
                            return Strings.AccountInvalid;
                        case AccountStatus.Closed:
                            // The closed message includes the Type property, which is the subtype
                            // display name formatted with the funding type.
                            return string.Format(Strings.AccountRenamed, this.account.Name, this.Type, this.account.BalanceName);
                    }
                    if (!string.IsNullOrEmpty(this.account.Notice))
                        return this.account.Notice;
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.New:
                        case SyncStatus.Fetch:
                            if (this.account.BalanceSynced.IsEmpty())
                                return string.Format(Strings.SummaryAccountSyncSyncingFormat, this.account.DisplayName);
                            break;
                    }
                    // Partial is checked after the syncing message, so a partial account whose
                    // first balance is still being fetched shows the syncing text instead; read
                    // then picks the ordinary or the new-partial wording.
                    switch (this.account.Status)
                    {
                        case AccountStatus.Partial:
                            if (this.read)
                                return Strings.AccountPartial;
                            else
                                return Strings.AccountPartialNew;
                    }
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.ProofsValid:
                            return string.Format(Strings.SummaryAccountSyncPendingFormat, this.account.DisplayName);
                        case SyncStatus.Locked:
                            return string.Format(Strings.SummaryAccountLockedFormat, this.account.DisplayName);
                        case SyncStatus.Outage:
                            return string.Format(Strings.SummaryAccountOutageFormat, this.account.DisplayName);
                        case SyncStatus.Invalid:
                            return string.Format(Strings.SummaryInvalidProofsFormat, this.account.DisplayName);
                        case SyncStatus.MissingProofs:
                            return string.Format(Strings.SummaryMissingProofsFormat, this.account.DisplayName);
                        case SyncStatus.Closed:
                            return string.Format(Strings.SummaryAccountClosedFormat, this.account.DisplayName);
                        case SyncStatus.Error:
                            return string.Format(Strings.SummaryAccountSyncAvailableFormat, this.account.DisplayName);
                        case SyncStatus.Balance:
                            // Progress messages need a detailed account; otherwise this case falls
                            // through to the balance-age check. Example: count 1 of total 3 uses
                            // the single format with only the total, count 2 of 3 uses the multi
                            // format with both numbers, and count 3 of 3 or higher uses the plain
                            // format.
                            if (this.account.Detailed)
                            {
                                int total = this.account.ProofsValidTotal;
                                int count = this.account.ProofsValidCount;
                                if (count < total)
                                {
                                    if (count > 1)
                                        return string.Format(Strings.SummaryAccountSyncProofsValidMultiFormat, this.account.DisplayName, count, total);
                                    else
                                        return string.Format(Strings.SummaryAccountSyncProofsValidSingleFormat, this.account.DisplayName, total);
                                }
                                else
                                    return string.Format(Strings.SummaryAccountSyncProofsValidFormat, this.account.DisplayName);
                                }
                            break;
                    }
                    if (this.account.BalanceSynced.HasValue)
                    {
                        BalanceAge age = this.account.GetBalanceAge();
                        switch (age)
                        {
                            case BalanceAge.Old:
                            case BalanceAge.Expired:
                            case BalanceAge.Current:
                                return string.Format(Strings.SummaryAccountBalanceOutOfDate, this.account.DisplayName);
                        }
                    }
                }
                return null;
            }
        }

        public bool IsPartial
        {
            get { return this.account != null && this.account.Status == AccountStatus.Partial; }
        }

        public bool IsNewPartial
        {
            // Hidden accounts and accounts already read are excluded, so Keep or a successful Hide
            // clears this flag.
            get { return this.account != null && this.account.Status == AccountStatus.Partial && !this.account.Hidden && !this.read; }
        }

        public bool IsInvalid
        {
            get
            {
                // Expiring counts as invalid here, so IsLocked and IsLockedOrOutage are also
                // suppressed for accounts that are only expiring.
                if (this.account != null)
                {
                    switch (this.account.Status)
                    {
                        case AccountStatus.Expiring:
                        case AccountStatus.Expired:
                        case AccountStatus.Invalid:
                        case AccountStatus.Closed:
                            return true;
                    }
                }
                return false;
            }
        }

        public bool IsHidden
        {
            get { return this.account != null && this.account.Hidden; }
        }

        public bool IsLocked
        {
            get
            {
                // A problem status or a hidden account suppresses the locked state even when
                // SyncStatus is Locked.
                if (this.IsInvalid) return false;
                if (this.IsHidden) return false;
                if (this.account != null && this.account.SyncStatus == SyncStatus.Locked)
                    return true;
                return false;

            }
        }

        public bool IsLockedOrOutage
        {
            get
            {
                if (this.IsInvalid) return false;
                if (this.IsHidden) return false;
                if (this.account != null)
                {
                    if (this.account.SyncStatus == SyncStatus.Locked || this.account.SyncStatus == SyncStatus.Outage)
                        return true;
                }
                return false;
            }
        }

        public bool IsAttentionRequired
        {
            get
            {
                // Requires a detailed account; unlike IsInvalid, a Closed status alone does not
                // count as needing attention.
                if (this.account != null && this.account.Detailed)
                {
                    switch (this.account.Status)
                    {
                        case AccountStatus.Expiring:
                        case AccountStatus.Expired:
                        case AccountStatus.Invalid:
                            return true;
                    }
                    switch (this.account.SyncStatus)
                    {
                        case SyncStatus.Invalid:
                        case SyncStatus.Locked:
                        case SyncStatus.Outage:
                            return true;
                    }
                }
                return false;
            }
        }

        public bool IsPendingProofsValid
        {
            get { return this.IsPendingProofsValidReached || this.IsPendingProofsValidWaiting; }
        }

        public bool IsPendingProofsValidReached
        {
            // Reached and Waiting split the same detailed Balance state by whether the valid proof
            // count has reached the total, so at most one is true and IsPendingProofsValid is true
            // when either is.
            get { return this.account != null && this.account.Detailed && this.account.SyncStatus == SyncStatus.Balance && this.account.ProofsValidCount >= this.account.ProofsValidTotal; }
        }

        public bool IsPendingProofsValidWaiting
        {
            get { return this.account != null && this.account.Detailed && this.account.SyncStatus == SyncStatus.Balance && this.account.ProofsValidCount < this.account.ProofsValidTotal; }
        }

        public string CardNumber
        {
            get
            {
                if (this.account != null && this.account.Type == AccountType.Card)
                {
                    // The number is withheld while a partial account's balance name is unverified;
                    // for any other status it is shown.
                    if (this.account.Status != AccountStatus.Partial || !this.account.BalanceNameUnverified)
                        return this.account.Number;
                }
                // Returns a single space rather than null or empty text when nothing can be shown;
                // the other text properties without a value do the same.
                return " ";
            }
        }

        public string Type
        {
            get
            {
                if (this.account != null)
                    return this.account.Subtype.GetDisplayName(this.account.FundingType);
                return " ";
            }
        }

        public string Expires
        {
            get
            {
                // An expiration of DateTime.MinValue is still formatted here; HasExpires is what
                // tells the view whether to show it.
                if (this.account != null)
                    return this.account.ExpirationDate.ToString("MM/yyyy");
                return " ";
            }
        }

        public bool HasExpires
        {
            get { return this.account != null && this.account.ExpirationDate != DateTime.MinValue; }
        }

        public string Available
        {
            get
            {
                if (this.account != null && this.account.Hidden)
                    return null;
                if (this.balance != null)
                {
                    // Credit is used only when Available has no value; hidden accounts show no
                    // amount at all.
                    decimal? value = this.balance.Available ?? this.balance.Credit;
                    if (value.HasValue)
                        return value.Value.ToCurrencyUsd();
                }
                return null;
            }
        }

        public bool HasAvailable
        {
            // Calls the Available getter, so this is false for hidden accounts, a missing balance,
            // or a balance with neither amount; HasOutstanding works the same way.
            get { return !string.IsNullOrEmpty(this.Available); }
        }

        public string Outstanding
        {
            get
            {
                if (this.account != null && this.account.Hidden)
                    return null;
                if (this.balance != null)
                {
                    if (this.balance.Outstanding.HasValue)
                        return this.balance.Outstanding.Value.ToCurrencyUsd();
                }
                return null;
            }
        }

        public bool HasOutstanding
        {
            get { return !string.IsNullOrEmpty(this.Outstanding); }
        }

        public string Synced
        {
            get
            {
                // Unlike the amounts, the sync date is still shown for hidden accounts.
                if (this.balance != null)
                    return this.balance.Synced.ToDateString();
                return null;
            }
        }

        public string AccountHoldersName
        {
            get
            {
                if (this.account != null)
                    return this.account.AccountHoldersName;
                return " ";
            }
        }

        public string CardHoldersName
        {
            get
            {
                if (this.account != null)
                {
                    string name = this.account.CardholdersName;
                    if (!string.IsNullOrEmpty(name))
                        return name.ToUpper();
                }
                return " ";
            }
        }

        public string Name
        {
            get
            {
                if (this.account != null)
                    return this.account.Name;
                return " ";
            }
        }

        public string DisplayName
        {
            get {
                if (this.account != null)
                    return this.account.DisplayName;
                return " ";
            }
        }

        public Logo Logo
        {
            get
            {
                // The first read starts the load; the IsDisposed check keeps a disposed view model
                // from starting a request, and the callback assigns through the private setter so
                // the handler swap and notification happen there.
                if (this.account != null && this.logo == null && !this.logoLoading && !this.IsDisposed)
                {
                    this.logoLoading = true;
                    Client.LoadLogo(this.account, logo =>
                    {
                        this.logoLoading = false;
                        this.Logo = logo;
                    });
                }
                return this.logo;
            }
            private set
            {
                // The old logo is unsubscribed before the new one is subscribed, so only the
                // current logo's Data changes reach this view model; assigning null, as disposal
                // does, just unsubscribes and notifies.
                if (this.logo != value)
                {
                    if (this.logo != null)
                        this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
                    this.logo = value;
                    if (this.logo != null)
                        this.logo.PropertyChanged += this.OnLogoPropertyChanged;
                    this.OnPropertyChanged(nameof(Logo));
                }
            }
        }

        public Logo CardLogo
        {
            get
            {
                // Only card accounts request a card logo; for other types the property stays null.
                if (this.account != null && this.cardLogo == null && !this.cardLogoLoading && this.account.Type == AccountType.Card)
                {
                    this.cardLogoLoading = true;
                    string id = this.account.LogoId;
                    // PayPal and Square keep the account's own LogoId; every other subtype uses an
                    // id derived from subtype and funding type.
                    if (this.account.Subtype != AccountSubtype.PayPal && this.account.Subtype != AccountSubtype.Square)
                        id = this.account.Subtype.GetLogoId(this.account.FundingType);
                    Client.LoadLogo(id, logo =>
                    {
                        this.cardLogoLoading = false;
                        this.CardLogo = logo;
                    });
                }
                return this.cardLogo;
            }
            private set
            {
                if (this.cardLogo != value)
                {
                    if (this.cardLogo != null)
                        this.cardLogo.PropertyChanged -= this.OnCardLogoPropertyChanged;
                    this.cardLogo = value;
                    if (this.cardLogo != null)
                        this.cardLogo.PropertyChanged += this.OnCardLogoPropertyChanged;
                    this.OnPropertyChanged(nameof(CardLogo));
                }
            }
        }

        public string RoutingNumber
        {
            get
            {
                if (this.account != null && this.account.Type == AccountType.Bank && !string.IsNullOrEmpty(this.account.RoutingNumber))
                {
                    // Masked digits written as 'X' become en dashes, and the result is wrapped in
                    // an "a" on each side; AccountNumber does the same with "c".
                    return "a" + this.account.RoutingNumber.Replace('X', '–') + "a";
                }
                return " ";
            }
        }

        public bool HasRoutingNumber
        {
            get { return this.account != null && !string.IsNullOrEmpty(this.account.RoutingNumber); }
        }

        public bool HasAccountNumber
        {
            get
            {
                if (this.account != null && this.account.Type == AccountType.Bank)
                {
                    // Same rule as CardNumber: the number is withheld while a partial account's
                    // balance name is unverified.
                    if (this.account.Status != AccountStatus.Partial || !this.account.BalanceNameUnverified)
                        return true;
                }
                return false;
            }
        }

        public string AccountNumber
        {
            get
            {
                if (this.HasAccountNumber)
                {
                    // Reached only when HasAccountNumber is true, which guarantees the account is
                    // loaded and is a bank account.
                    return "c" + this.account.AccountNumber.Replace('X', '–') + "c";
                }
                return " ";
            }
        }  

        public AccountType AccountType
        {
            get
            {
                if (this.account != null)
                    return this.account.Type;
                return AccountType.None;
            }
        }
        #endregion

        #region Navigation
        protected override void OnInitialized()
        {
            // Populate only starts the asynchronous load; properties return their placeholder
            // values until its callback runs.
            this.Populate();
            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (this.account != null)
            {
                this.account.PropertyChanged -= this.OnAccountPropertyChanged;
                this.account.Balances.CollectionChanged -= this.OnBalancesCollectionChanged;
                this.account = null;
            }
            if (this.balance != null)
            {
                this.balance.PropertyChanged -= this.OnBalancePropertyChanged;
                this.balance = null;
            }
            // Assigning null through the setters unhooks both logo handlers and raises their
            // change notifications.
            this.Logo = null;
            this.CardLogo = null;
            base.OnDisposed();
        }
        #endregion

        #region Methods

        private void Populate()
        {
            string accountId = this.GetParameter("AccountID");
            // A null result leaves the account unset, so every property keeps its empty or
            // placeholder value.
            Client.LoadAccount(accountId, account =>
            {
                if (account != null)
                {
                    this.account = account;
                    this.account.PropertyChanged += this.OnAccountPropertyChanged;
                    this.account.Balances.CollectionChanged += this.OnBalancesCollectionChanged;
                    // read is captured once here; later changes on the account do not update it.
                    this.read = this.account.Read;
                    this.Refresh();
                }
            });
        }

        void Refresh()
        {
            if (this.balance != null)
                this.balance.PropertyChanged -= this.OnBalancePropertyChanged;
            // Only the first balance in the list is shown; the previous one is unsubscribed first
            // so a replaced balance stops forwarding changes. With an empty list balance becomes
            // null and the amount properties return null.
            this.balance = this.account.Balances.FirstOrDefault();
            if (this.balance != null)
                this.balance.PropertyChanged += this.OnBalancePropertyChanged;

            // An empty property name announces every property at once, covering all the values
            // derived from the account and the balance.
            this.OnPropertyChanged("");
        }
        #endregion

        #region Local Operations
        void Invite()
        {
            Navigator.ViewShare();
        }

        void ViewWebsite()
        {
            // Only the first Url contact is opened; with none, the command does nothing.
            var contact = account.Contacts.FirstOrDefault(c => c.Type == ContactType.Url);
            if (contact != null)
            {
                Navigator.Launch(contact, this.account.Name, this.account.Number);
            }
        }
        #endregion

        #region Commands

        void Update()
        {
            // Any problem status, or Partial, goes to the full account update and returns;
            // otherwise Invalid and MissingProofs sync states go to the sync update, Error goes to
            // the sync choice screen, and any other sync state does nothing.
            switch (this.account.Status)
            {
                case AccountStatus.Invalid:
                case AccountStatus.Expiring:
                case AccountStatus.Expired:
                case AccountStatus.Partial:
                case AccountStatus.Closed:
                    Navigator.UpdateAccount(this.account);
                    return;
            }
            switch (this.account.SyncStatus)
            {
                case SyncStatus.Invalid:
                    Navigator.UpdateAccountSync(this.account);
                    break;
                case SyncStatus.Error:
                    Navigator.AddAccountSyncChoice(this.account, false);
                    break;
                case SyncStatus.MissingProofs:
                    Navigator.UpdateAccountSync(this.account);
                    break;
            }
        }

        void HowSyncingWorks()
        {
            Navigator.ViewHelpTopic(new HelpTopic { Id = "5b1fa05f853a4154b06f676e101d0839" });
        }

        void Unhide()
        {
            // A second tap while Hide, Unhide or Sync is pending is ignored.
            if (this.operationPending) return;
            this.operationPending = true;
            this.IsBusy = true;
            Client.UnhideAccount(this.account, error =>
            {
                // The flags reset before the disposal check, so they are cleared even if the view
                // has closed; only the error display is skipped then.
                this.operationPending = false;
                this.IsBusy = false;
                if (this.IsDisposed) return;
                if (error != null)
                {
                    MessageBox.ShowError(error);
                }
            });
        }

        void Hide()
        {
            if (this.operationPending) return;
            this.operationPending = true;
            this.IsBusy = true;
            Client.HideAccount(this.account, error =>
            {
                this.operationPending = false;
                this.IsBusy = false;
                if (this.IsDisposed) return;
                if (error != null)
                {
                    MessageBox.ShowError(error);
                    return;
                }
                // A successful hide also marks the account read and refreshes every property; on
                // failure read stays as it was.
                this.read = true;
                this.OnPropertyChanged("");
            });
        }

        void Keep()
        {
            if (this.operationPending) return;
            // Keep makes no remote call: it marks the account read and refreshes, which switches a
            // new-partial notice to the ordinary partial one and lets CanUpdate return true for a
            // partial account.
            this.read = true;
            this.OnPropertyChanged("");
        }

        void Sync()
        {
            if (this.operationPending) return;
            this.operationPending = true;
            this.IsBusy = true;
            Client.SyncAccount(this.account, error =>
            {
                this.operationPending = false;
                this.IsBusy = false;
                if (this.IsDisposed) return;
                if (error != null)
                {
                    MessageBox.ShowError(error);
                }
            });
        }
        #endregion

        #region Handlers
        void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any account property change refreshes every property, since most of them derive from
            // several account fields.
            this.OnPropertyChanged("");
        }

        void OnBalancesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding, removing or replacing balances makes Refresh pick the first balance again
            // and move the subscription to it.
            this.Refresh();
        }

        void OnBalancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("");
        }

        void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Data changes are forwarded, raised under the Logo property name so bindings
            // re-read the image; the card logo handler below does the same for CardLogo.
            switch (e.PropertyName)
            {
                case nameof(Logo.Data):
                    this.OnPropertyChanged(nameof(Logo));
                    break;
            }
        }

        void OnCardLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Logo.Data):
                    this.OnPropertyChanged(nameof(CardLogo));
                    break;
            }
        }
        #endregion
    }
}
