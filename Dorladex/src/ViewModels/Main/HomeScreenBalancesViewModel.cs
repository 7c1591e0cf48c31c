using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.ComponentModel;
using Dorladex.Utilities;
using Dorladex.Models;
using Dorladex.Analytics;
using Dorladex.Collections;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    /// <summary>
    ///     Home screen balances view model.
    /// </summary>
    public class HomeScreenBalancesViewModel : ViewModel
    {
        private readonly ICommand commandRefresh;
        private readonly ICommand commandAdd;
        private BalanceShardRangeType selectedType;
        private HomeScreenBalanceViewModel selectedBalance;
        private bool isReady;
        private bool isRefreshing;
        private bool isRefreshCompleted;
        private bool isError;
        private bool isTabShown;
        /// <summary>
        /// Null before the first load finishes and after a failed load; rebuilt on every load, with
        /// the previous one disposed after a delay.
        /// </summary>
        private ProjectedObservableCollection<BalanceShard, HomeScreenBalanceViewModel> items;
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="Dorladex.ViewModels.Main.HomeScreenBalancesViewModel"/> class.
        /// </summary>
        public HomeScreenBalancesViewModel()
        {
            // Setup commands

            this.commandAdd = new Command(Add);
            this.commandRefresh = new Command(Refresh);
        }

        /// <summary>
        ///     Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        public ICommand AddCommand
        {
            get
            {
                return this.commandAdd;
            }
        }

        /// <summary>
        ///     Gets the add command text.
        /// </summary>
        /// <value>The add command text.</value>
        public string AddCommandText
        {
            get
            {
                switch (this.selectedType)
                {
                    case BalanceShardRangeType.BankPrepaid:
                        return Strings.CommandAddBankPrepaidBalance;
                    case BalanceShardRangeType.Credit:
                        return Strings.CommandAddCreditBalance;
                    case BalanceShardRangeType.Loan:
                        return Strings.CommandAddLoanBalance;
                    case BalanceShardRangeType.Other:
                        return Strings.CommandAddOtherBalance;
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets the refresh command.
        /// </summary>
        /// <value>The refresh command.</value>
        public ICommand RefreshCommand
        {
            get
            {
                return this.commandRefresh;
            }
        }

        /// <summary>
        ///     Gets or sets the selected type.
        /// </summary>
        /// <value>The selected type.</value>
        public BalanceShardRangeType SelectedType
        {
            get
            {
                return this.selectedType;
            }

            set
            {
                if (this.selectedType != value)
                {
                    // Update value

                    if (this.selectedBalance == null)
                    {
                        this.selectedType = value;
                        OnPropertyChanged("SelectedType");

                        // Save to settings

                        Client.UpdateLocalSettings(
                            selectedBalancePivot: this.selectedType);

                        SwitchType();
                    }
                    else
                    {
                        // Just notify property changed with the original value so the select reverts to it's original value

                        OnPropertyChanged("SelectedType");
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected balance.
        /// </summary>
        /// <value>The selected balance.</value>
        public HomeScreenBalanceViewModel SelectedBalance
        {
            get
            {
                return this.selectedBalance;
            }

            set
            {
                if (selectedBalance != value)
                {
                    this.selectedBalance = value;
                    OnPropertyChanged("SelectedBalance");
                }
            }
        }

        /// <summary>
        ///     Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ObservableCollection<HomeScreenBalanceViewModel> Items
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        ///     Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                if (this.IsError)
                {
                    return Strings.BalancesEmptyErrorDescription;
                }

                if (this.items != null && this.items.Count == 0)
                {
                    switch (this.selectedType)
                    {
                        case BalanceShardRangeType.BankPrepaid:
                            return Strings.BalancesEmptyCashDescription;
                        case BalanceShardRangeType.Credit:
                            return Strings.BalancesEmptyCreditDescription;
                        case BalanceShardRangeType.Loan:
                            return Strings.BalancesEmptyLoanDescription;
                        case BalanceShardRangeType.Other:
                            return Strings.BalancesEmptyOtherDescription;
                    }
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get
            {
                switch (this.selectedType)
                {
                    case BalanceShardRangeType.BankPrepaid:
                        return Strings.BalancesCashToolTip;
                    case BalanceShardRangeType.Credit:
                        return Strings.BalancesCreditToolTip;
                    case BalanceShardRangeType.Loan:
                        return Strings.BalancesLoanTooltip;
                    case BalanceShardRangeType.Other:
                        return Strings.BalancesOtherToolTip;
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is ready.
        /// </summary>
        /// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
        public bool IsReady
        {
            get
            {
                return this.isReady;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is error.
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        public bool IsError
        {
            get
            {
                // Errors are reported only once a load has finished, so a stale flag never shows
                // during loading.
                return this.isReady && this.isError;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get
            {
                // Null items count as empty, but only after loading, so an error state also reads
                // as empty.
                return this.isReady && (this.items == null || this.items.Count == 0);
            }
        }

        /// <summary>
        ///     Gets the are actions visible.
        /// </summary>
        /// <value>The are actions visible.</value>
        public bool AreActionsVisible
        {
            get
            {
                return !this.IsError;
            }
        }

        /// <summary>
        ///     Gets the is tool tip visible.
        /// </summary>
        /// <value>The is tool tip visible.</value>
        public bool IsToolTipVisible
        {
            get
            {
                return !this.IsError;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is tab shown.
        /// </summary>
        /// <value><c>true</c> if this instance is tab shown; otherwise, <c>false</c>.</value>
        public bool IsTabShown
        {
            get
            {
                return this.isTabShown;
            }

            set
            {
                if (isTabShown != value)
                {
                    isTabShown = value;
                    OnPropertyChanged("IsTabShown");
                }
            }
        }

        /// <summary>
        ///     Gets the balance available.
        /// </summary>
        /// <value>The balance available.</value>
        public decimal BalanceAvailable
        {
            get
            {
                if (this.items != null && this.items.Count > 0)
                {
                    decimal available = default(decimal);
                    decimal credit = default(decimal);
                    // Sums are taken only when at least one item has a value; missing values count
                    // as zero. Example: Available 10 and null plus Credit null and 5 gives 15.
                    if (this.items.Any(s => s.Available != null))
                    {
                        available = this.items.Sum(s => s.Available.GetValueOrDefault());
                    }
                    
                    if (this.items.Any(s => s.Credit != null))
                    {
                        credit = this.items.Sum(s => s.Credit.GetValueOrDefault());
                    }
                    return available + credit;
                }

                // -1 marks "no items", distinct from a real zero total.
                return -1;
            }
        }

        /// <summary>
        ///     Gets the balance outstanding.
        /// </summary>
        /// <value>The balance outstanding.</value>
        public decimal BalanceOutstanding
        {
            get
            {
                if (this.items != null && this.items.Count > 0)
                {
                    // With items present but all Outstanding null, this also returns -1 rather
                    // than 0.
                    if (this.items.Any(s => s.Outstanding != null))
                    {
                        return this.items.Sum(s => s.Outstanding.GetValueOrDefault());
                    }
                }

                return -1;
            }
        }
        
        /// <summary>
        /// Called when view model is initialized. 
        /// </summary>
        protected override void OnInitialized()
        {
            this.selectedType = Client.LocalSettings.SelectedBalancePivot;
            // An unknown stored pivot falls back to BankPrepaid, so every switch on selectedType
            // below hits a known case.
            switch (this.selectedType)
            {
                case BalanceShardRangeType.BankPrepaid:
                case BalanceShardRangeType.Credit:
                case BalanceShardRangeType.Loan:
                case BalanceShardRangeType.Other:
                    break;
                default:
                    this.selectedType = BalanceShardRangeType.BankPrepaid;
                    break;
            }

            OnPropertyChanged("SelectedType");

            // Load balances

            UpdateBalances();
        }

        /// <summary>
        /// Called when view model is disposed. 
        /// </summary>
        protected override void OnDisposed()
        {
            // Cleared first so callbacks still in flight see a not-ready state.
            this.isReady = false;
            this.isRefreshing = false;
            
            if (this.items != null)
            {
                // Events are detached before disposal so item handlers stop pointing at this
                // instance.
                DetachItemEvents();
                this.items.Dispose();
                this.items = null;
            }

            this.selectedBalance = null;

            base.OnDisposed();
        }

        private void Add()
        {
            switch (this.selectedType)
            {
                case BalanceShardRangeType.BankPrepaid:
                    Navigator.ChooseServiceFromCategory(BillerCategory.BankPrepaid, RecordType.Refund, firstRun: false);
                    break;
                case BalanceShardRangeType.Credit:
                    Navigator.ChooseServiceFromCategory(BillerCategory.Credit, RecordType.Refund, firstRun: false);
                    break;
                case BalanceShardRangeType.Loan:
                    Navigator.ChooseServiceFromCategory(BillerCategory.Loan, RecordType.Refund, firstRun: false);
                    break;
                case BalanceShardRangeType.Other:
                    Navigator.ChooseServiceFromCategory(BillerCategory.Other, RecordType.Refund, firstRun: false);
                    break;
            }
        }

        /// <summary>
        /// Not referenced by any command here.
        /// </summary>
        private void AddCredit()
        {
            Navigator.ChooseServiceFromCategory(BillerCategory.CreditCard, RecordType.Refund, firstRun: false);
        }
        
        private void Refresh()
        {
            if (!this.IsInitialized) return;
            RefreshBalances();
        }

        private void SwitchType()
        {
            // Flags are reset so the new type starts unrefreshed; an in-flight refresh for the old
            // type is ignored by its type check.
            this.isRefreshCompleted = false;
            this.isRefreshing = false;

            UpdateBalances();
        }
        
        private void LoadBalances(BalanceShardRangeType type, Action<BalanceShardRange> callback)
        {
            Client.LoadBalanceShardRange(
                type,
                (range, cached) =>
                {
                    // Check if the application was shut down

                    if (IsDisposed) return;

                    // Populate collection

                    callback(range);

                    // If we have cached data, then refresh

                    if (cached)
                    {
                        Defer(() => RefreshBalances());
                    }
                });
        }

        private void UpdateBalances()
        {
            if (!this.IsInitialized) return;

            // Update UI

            this.IsBusy = true;
            this.isError = false;
            this.isReady = false;
            OnPropertyChanged("");
            
            // Captured so a late callback for a previous type is dropped instead of overwriting
            // the current list.
            var type = this.selectedType;
            LoadBalances(
                type,
                (range) =>
                {
                    // Check if the application was shut down

                    if (IsDisposed) return;

                    // Check if we're the latest request

                    if (type != this.selectedType) return;

                    // A shorter delay when the tab is visible; a longer one otherwise to spread
                    // work off-screen.
                    var delay = this.isTabShown ? 150 : 1000;

                    // Fetch balances

                    Defer(TimeSpan.FromMilliseconds(delay), () => OnLoadBalancesCompleted(range));
                });
        }

        private void OnLoadBalancesCompleted(BalanceShardRange range)
        {
            // Update UI

            IsBusy = false;

            // Clear old list

            var oldItems = items;
            if (oldItems != null)
            {
                DetachItemEvents();
            }

            // Check if the collection is invalid

            if (range == null)
            {
                // Error

                this.isError = true;
                this.items = null;
            }
            else
            {
                // Populate items

                this.isError = false;
                this.items = new ProjectedObservableCollection<BalanceShard, HomeScreenBalanceViewModel>(
                    range.Shards,
                    s => new HomeScreenBalanceViewModel(s));

                // Notify Dog Ear that we should refresh
                
                foreach (var viewModel in this.items)
                {
                    // New items inherit whether a network refresh has already finished for this
                    // type.
                    viewModel.IsRefreshCompleted = this.isRefreshCompleted;
                }

                AttachItemEvents();
            }

            // Delay dismissal of old items

            Defer(TimeSpan.FromMilliseconds(150), () => OnPopulateBalancesCompleted(oldItems));
        }

        private void OnPopulateBalancesCompleted(IDisposable oldItems)
        {
            // Call property changed on ready. This way the items will be initialized in the view

            OnPropertyChanged("Items");
            this.isReady = true;

            // Call property changed on rest of the properties

            OnPropertyChanged("");

            // Dispose old items

            if (oldItems != null)
            {
                oldItems.Dispose();
                oldItems = null;
            }
        }

        private void RefreshBalances()
        {
            // Only one refresh runs at a time; later calls are dropped, not queued.
            if (this.isRefreshing) return;
            this.isRefreshing = true;
            
            var type = this.selectedType;
            Client.RefreshBalanceShardRange(true, type, (error, cached) =>
            {
                // Stop busy

                this.isRefreshing = false;

                // Check if the application was shut down

                if (IsDisposed) return;

                // Check if we're the latest request

                if (type != this.selectedType) return;

                // Notify Dog Ears if we have not already

                this.isRefreshCompleted = true;
                // Deferred so it applies to the item list that exists when it runs, which may be
                // newer than the one present now.
                Defer(() =>
                {
                    if (this.items != null)
                    {
                        foreach (var viewModel in this.items)
                        {
                            viewModel.IsRefreshCompleted = true;
                        }
                    }
                });

                // Update UI

                if (this.isReady)
                {
                    OnPropertyChanged("");
                }
            });
        }

        private void AttachItemEvents()
        {
            this.items.CollectionChanged += OnItemsCollectionChanged;
            foreach (var item in items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
                item.Removed += OnItemRemoved;
            }
        }

        private void DetachItemEvents()
        {
            this.items.CollectionChanged -= OnItemsCollectionChanged;
            foreach (var item in items)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
                item.Removed -= OnItemRemoved;
            }
        }

        private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Added items get the current refresh flag, a property handler and a Removed
                    // handler.
                    for (var i = 0; i < e.NewItems.Count; ++i)
                    {
                        var viewModel = (HomeScreenBalanceViewModel)e.NewItems[i];
                        viewModel.IsRefreshCompleted = this.isRefreshCompleted;
                        viewModel.PropertyChanged += OnItemPropertyChanged;
                        viewModel.Removed += OnItemRemoved;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    for (var i = 0; i < e.OldItems.Count; ++i)
                    {
                        ((HomeScreenBalanceViewModel)e.OldItems[i]).PropertyChanged -= OnItemPropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Replace is not supported and throws.
                    throw new NotSupportedException();
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Detach then reattach so no item gets the handlers twice.
                    DetachItemEvents();
                    AttachItemEvents();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        
        private void OnItemRemoved(object sender, EventArgs e)
        {
            // Check if the requested balance is selected

            if ((HomeScreenBalanceViewModel)sender == this.selectedBalance)
            {
                // Refresh the selected balances

                IsBusy = true;
                Client.RefreshBalanceShardRange(
                    this.selectedType, 
                    (error, cached) =>
                    {
                        // Busy is cleared before the disposed check so it never stays set.
                        IsBusy = false;
                                
                        // Check if the application is still active

                        if (IsDisposed) return;

                        // Check if we refreshed successfully

                        if (error == null)
                        {
                            this.selectedBalance = null;
                            OnPropertyChanged("SelectedBalance");
                        }
                    });
            }
        }
    }
}
