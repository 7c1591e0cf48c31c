/*
 * Shows one month of bill shards on a home screen and keeps the totals, empty state, checklist and
 * highlight prompt in step with it. UpdateBills loads a ShardRange for the selected month through
 * Client, and OnLoadBillsCompleted wraps its shards in a projected collection of
 * HomeScreenBillViewModel with filtered and sorted layers on top: display, month, balance, balance
 * bills and paydays. The date and month setters reload only while no bill is selected; otherwise
 * they leave the value unchanged and re-notify it. Collections that are replaced or removed while
 * a bill is selected go into a queue and are disposed once the selection clears. Loads and
 * refreshes capture the selected date and drop results for a month that is no longer shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Main
{
    public partial class HomeScreenBillsViewModel : ViewModel
    {
        // Commands
        private readonly ICommand addBillerCommand;
        /// <summary>
        /// Built once in the constructor and only exposed through the read-only command properties.
        /// </summary>
        private readonly ICommand addPayDayCommand;
        private readonly ICommand refreshCommand;
        
        /// <summary>
        /// The bill the user has open. While it is non-null, date and month changes are refused and
        /// disposal of replaced collections and removed items is queued instead.
        /// </summary>
        private HomeScreenBillViewModel selectedBill;
        /// <summary>
        /// Bill the one-time prompt points at. PopulateHighlightedItem sets it after a load, and
        /// HighlightDismissed clears it.
        /// </summary>
        private HomeScreenBillViewModel highlightedBill;
        private ICommand highlightDismissedCommand;
        private ICommand checklistAddPaydayCommand;
        private ICommand checklistCloseCommand;
        private ICommand checklistConfigureNotificationsCommand;
        private ICommand checklistPickBillersCommand;
        private ICommand checklistSyncBillerCommand;
        /// <summary>
        /// A single day. SwitchDate and SwitchMonth always update it together with selectedMonth.
        /// </summary>
        private DateTime selectedDate;
        /// <summary>
        /// Start of the month that holds selectedDate, as returned by GetMonthOf. It is compared
        /// against HistoricDate and FutureDate to detect the two boundary pages.
        /// </summary>
        private DateTime selectedMonth;
        /// <summary>
        /// Root of the collection chain, one view model per shard in the loaded range. displayItems
        /// and monthItems filter it, balanceItems sorts monthItems, and balanceBillItems and
        /// balancePaydayItems filter those two.
        /// </summary>
        private ProjectedObservableCollection<Shard, HomeScreenBillViewModel> items;
        private FilteredObservableCollection<HomeScreenBillViewModel> monthItems;
        /// <summary>
        /// Items shown in the list or calendar. Its filter reads IsCalendarVisible and
        /// selectedDate, so it is repopulated whenever either changes within a month.
        /// </summary>
        private FilteredObservableCollection<HomeScreenBillViewModel> displayItems;
        /// <summary>
        /// On-shard-bar items of the month, ordered by DisplayDate. TotalExpenses is computed from
        /// this collection.
        /// </summary>
        private SortedFilteredObservableCollection<HomeScreenBillViewModel> balanceItems;
        private FilteredObservableCollection<HomeScreenBillViewModel> balanceBillItems;
        private FilteredObservableCollection<HomeScreenBillViewModel> balancePaydayItems;
        /// <summary>
        /// Set only by OnPopulateShardsCompleted and reset by UpdateBills and OnDisposed. IsEmpty
        /// and IsError stay false until it is true.
        /// </summary>
        private bool isReady;
        private bool isError;
        /// <summary>
        /// Gate that keeps RefreshBills to one request at a time. A month switch clears it so the
        /// new month can refresh even while an older request is still running.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// True from the moment RefreshHomeScreen schedules a client refresh until that refresh
        /// reports back, so repeated calls collapse into one.
        /// </summary>
        private bool isHomeScreenRefreshScheduled;
        private bool isCalendarEnabled;
        /// <summary>
        /// Follows isCalendarEnabled, but when the tab is shown it only catches up after
        /// UpdateCalendarChange's delay.
        /// </summary>
        private bool isCalendarPaletteUsed;
        private bool isTabShown;
        /// <summary>
        /// Raw checklist flag. The public IsChecklistVisible also requires the selected date to
        /// fall in the current month.
        /// </summary>
        private bool isChecklistVisible;
        private bool isTimelineEnabled;
        /// <summary>
        /// Disposables held back while a bill is selected. They are flushed when the selection
        /// clears and forced out on dispose.
        /// </summary>
        private List<IDisposable> queuedDisposal;
        /// <summary>
        /// Set to null in OnDisposed, so OnInitialized reads it again from Client before using it.
        /// </summary>
        private Models.Settings settings;

        /// <summary>
        /// The calendar flag is stored directly and does not trigger UpdateCalendarChange, so
        /// isCalendarPaletteUsed starts false. Nothing loads until OnInitialized.
        /// </summary>
        public HomeScreenBillsViewModel(DateTime selectedDate, bool isCalendarEnabled)
        {
            this.addBillerCommand = new Command(this.AddBiller);
            this.addPayDayCommand = new Command(this.AddPayday);
            this.highlightDismissedCommand = new Command<bool>(this.HighlightDismissed);
            this.refreshCommand = new Command(this.Refresh);

            this.selectedDate = selectedDate;
            // Keeps selectedMonth as the month start of the initial date, e.g. a 14 May date gives
            // 1 May.
            this.selectedMonth = this.selectedDate.GetMonthOf();
            this.queuedDisposal = new List<IDisposable>();
            this.settings = Client.Settings;
            this.isCalendarEnabled = isCalendarEnabled;

            this.checklistAddPaydayCommand = new Command(this.ChecklistAddPayday);
            this.checklistCloseCommand = new Command(this.ChecklistClose);
            this.checklistConfigureNotificationsCommand = new Command(this.ChecklistConfigureNotifications);
            this.checklistPickBillersCommand = new Command(this.ChecklistPickBillers);
            this.checklistSyncBillerCommand = new Command(this.ChecklistSyncBiller);
        }

        #region Commands

        public ICommand AddBillerCommand
        {
            get { return this.addBillerCommand; }
        }

        public ICommand AddPayDayCommand
        {
            get { return this.addPayDayCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return this.refreshCommand; }
        }

        public ICommand ChecklistAddPaydayCommand
        {
            get { return this.checklistAddPaydayCommand; }
        }

        public ICommand ChecklistCloseCommand
        {
            get { return this.checklistCloseCommand; }
        }

        public ICommand ChecklistConfigureNotificationsCommand
        {
            get { return this.checklistConfigureNotificationsCommand; }
        }

        public ICommand ChecklistPickBillersCommand
        {
            get { return this.checklistPickBillersCommand; }
        }

        public ICommand ChecklistSyncBillerCommand
        {
            get { return this.checklistSyncBillerCommand; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Earliest month the home screen allows, taken from settings as a month start.
        /// </summary>
        public DateTime MinDate
        {
            get { return this.settings.HomeScreenMinimumDate.GetMonthOf(); }
        }

        public DateTime MaxDate
        {
            get { return this.settings.HomeScreenMaximumDate.GetMonthOf(); }
        }

        /// <summary>
        /// Boundary page one month before MinDate, shown when the user scrolls past the allowed
        /// range. For MinDate 1 March it is 1 February. The MinValue guard avoids AddMonths(-1),
        /// which throws below DateTime.MinValue.
        /// </summary>
        public DateTime HistoricDate
        {
            get
            {
                var date = this.MinDate;
                return date == DateTime.MinValue ? date : date.AddMonths(-1);
            }
        }

        /// <summary>
        /// Boundary page one month after MaxDate. The MaxValue guard avoids AddMonths(1)
        /// overflowing past DateTime.MaxValue.
        /// </summary>
        public DateTime FutureDate
        {
            get
            {
                var date = this.MaxDate;
                return date == DateTime.MaxValue ? date : date.AddMonths(1);
            }
        }

        /// <summary>
        /// Clearing the selection flushes queued disposals and lets the projected collection
        /// dispose items again. While a bill is selected, that disposal is turned off so the open
        /// bill's model stays usable if its shard drops out of the range.
        /// </summary>
        public HomeScreenBillViewModel SelectedBill
        {
            get { return this.selectedBill; }
            set
            {
                if (this.selectedBill != value)
                {
                    this.selectedBill = value;
                    if (this.selectedBill == null)
                    {
                        this.DisposeQueuedObjects();
                        this.items.IsDisposeProjectedItemsEnabled = true;
                    }
                    else
                    {
                        this.items.IsDisposeProjectedItemsEnabled = false;
                    }
                    this.OnPropertyChanged("SelectedBill");
                }
            }
        }

        /// <summary>
        /// With a bill selected the new value is discarded. Raising the date and month properties
        /// anyway makes bindings read back the unchanged value, so a picker returns to where it
        /// was.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return this.selectedDate; }
            set
            {
                if (this.selectedDate != value)
                {
                    if (this.selectedBill == null)
                    {
                        this.SwitchDate(value);
                    }
                    else
                    {
                        this.OnPropertyChanged("SelectedDate");
                        this.OnPropertyChanged("SelectedMonth");
                    }
                }
            }
        }

        /// <summary>
        /// Same refusal rule as SelectedDate. Otherwise SwitchMonth resets the date and reloads the
        /// month.
        /// </summary>
        public DateTime SelectedMonth
        {
            get { return this.selectedMonth; }
            set
            {
                if (this.selectedMonth != value)
                {
                    if (this.selectedBill == null)
                    {
                        this.SwitchMonth(value);
                    }
                    else
                    {
                        this.OnPropertyChanged("SelectedDate");
                        this.OnPropertyChanged("SelectedMonth");
                    }
                }
            }
        }

        /// <summary>
        /// Always equal to selectedMonth. It is raised separately in OnPopulateShardsCompleted once
        /// the balance collections are in place.
        /// </summary>
        public DateTime SelectedBalanceMonth
        {
            get { return this.selectedMonth; }
        }

        /// <summary>
        /// Raises IsTimelineVisible as well, since that property returns the same field.
        /// </summary>
        public bool IsTimelineEnabled
        {
            get { return this.isTimelineEnabled; }
            set
            {
                if (this.isTimelineEnabled != value)
                {
                    this.isTimelineEnabled = value;
                    this.OnPropertyChanged("IsTimelineEnabled");
                    this.OnPropertyChanged("IsTimelineVisible");
                }
            }
        }

        public bool IsTimelineVisible
        {
            get { return this.isTimelineEnabled; }
        }

        /// <summary>
        /// Sums DisplayAmount over income items of the month, with a missing amount counted as 0.
        /// Returns 0 before the first load or after a failed one, when monthItems is null.
        /// </summary>
        public decimal TotalIncome
        {
            get
            {
                var billIncome = this.monthItems;
                if (billIncome != null)
                {
                    return billIncome.Where(i => i.IsIncome).Sum(i => i.DisplayAmount.GetValueOrDefault());
                }
                return 0;
            }
        }

        /// <summary>
        /// Sums over balanceItems rather than monthItems, so only on-shard-bar items count, and
        /// Payment items are left out. For example, a Bill of 50 and a Payment of 20 on the bar
        /// give 50.
        /// </summary>
        public decimal TotalExpenses
        {
            get
            {
                var billItems = this.balanceItems;
                if (billItems != null)
                {
                    return billItems.Where(i => i.Type != ShardType.Payment).Sum(i => i.DisplayAmount.GetValueOrDefault());
                }
                return 0;
            }
        }

        /// <summary>
        /// Null when nothing is loaded or the month is empty, so the UI can tell that apart from a
        /// count of 0. Items flagged IsNextMonth are skipped, and Payment is one of the counted
        /// types.
        /// </summary>
        public int? RemainingExpenseCount
        {
            get
            {
                if (this.monthItems != null && this.monthItems.Count > 0)
                {
                    return this.monthItems.Where(i => !i.IsNextMonth)
                                          .Where(i => (i.Type == ShardType.LowBalanceVMA
                                                       || i.Type == ShardType.NegativeBalanceDirect
                                                       || i.Type == ShardType.NegativeApprovalRequired
                                                       || i.Type == ShardType.NegativeCashAllowed
                                                       || i.Type == ShardType.NegativePartialCashAllowed
                                                       || i.Type == ShardType.NegativePartialCash
                                                       || i.Type == ShardType.Proof
                                                       || i.Type == ShardType.Approval
                                                       || i.Type == ShardType.ApprovalRequest
                                                       || i.Type == ShardType.Payment
                                                       || i.Type == ShardType.Bill)).Count();
                }
                return null;
            }
        }

        /// <summary>
        /// Same type list as RemainingExpenseCount minus Payment. It returns null, not 0, when no
        /// item matches. For example, two Bill items with amounts 40 and null give 40, while a
        /// month with only Payment items gives null.
        /// </summary>
        public decimal? RemainingExpenses
        {
            get
            {
                if (this.monthItems != null && this.monthItems.Count > 0)
                {
                    var balanceItems = this.monthItems.Where(i => !i.IsNextMonth).Where(i =>
                         (i.Type == ShardType.LowBalanceVMA
                          || i.Type == ShardType.NegativeBalanceDirect
                          || i.Type == ShardType.NegativeApprovalRequired
                          || i.Type == ShardType.NegativeCashAllowed
                          || i.Type == ShardType.NegativePartialCashAllowed
                          || i.Type == ShardType.NegativePartialCash
                          || i.Type == ShardType.Proof
                          || i.Type == ShardType.Approval
                          || i.Type == ShardType.ApprovalRequest
                          || i.Type == ShardType.Bill)
                    );
                    if (balanceItems.Any())
                    {
                        return balanceItems.Sum(i => i.DisplayAmount.GetValueOrDefault());
                    }
                }
                return null;
            }
        }

        public ObservableCollection<HomeScreenBillViewModel> Items
        {
            get { return this.items; }
        }

        public ObservableCollection<HomeScreenBillViewModel> DisplayItems
        {
            get { return this.displayItems; }
        }

        public ObservableCollection<HomeScreenBillViewModel> BalanceItems
        {
            get { return this.balanceItems; }
        }

        public ObservableCollection<HomeScreenBillViewModel> BalanceBillItems
        {
            get { return this.balanceBillItems; }
        }

        public ObservableCollection<HomeScreenBillViewModel> BalancePaydayItems
        {
            get { return this.balancePaydayItems; }
        }

        public ObservableCollection<HomeScreenBillViewModel> MonthItems
        {
            get { return this.monthItems; }
        }

        /// <summary>
        /// The error text wins over everything. Empty-month text appears only after a load produced
        /// an empty display collection, and the boundary pages name MinDate or MaxDate instead of
        /// the selected month. When items exist, or nothing has loaded, the result is null.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.IsError)
                {
                    return Resources.Strings.ShardsEmptyErrorDescription;
                }
                if (this.displayItems != null && this.displayItems.Count == 0)
                {
                    if (this.selectedDate == this.HistoricDate)
                    {
                        return string.Format(Resources.Strings.ShardsEmptyHistoricDescription, this.MinDate.ToLongMonthString());
                    }
                    if (this.selectedDate == this.FutureDate)
                    {
                        return string.Format(Resources.Strings.ShardsEmptyFutureDescription, this.MaxDate.ToLongMonthString());
                    }
                    return string.Format(Resources.Strings.ShardsEmptyDescription, this.selectedDate.ToLongMonthString());
                }
                return null;
            }
        }

        /// <summary>
        /// Chooses the tooltip by comparing selectedDate with the two boundary pages.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (this.selectedDate == this.HistoricDate)
                {
                    return Resources.Strings.ShardsHistoricToolTip;
                }
                if (this.selectedDate == this.FutureDate)
                {
                    return Resources.Strings.ShardsFutureToolTip;
                }
                return Resources.Strings.ShardsToolTip;
            }
        }

        /// <summary>
        /// The calendar and the checklist both fill the screen, so either one suppresses the empty
        /// state. A null display collection counts as empty once isReady is set, which happens
        /// after a failed load.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.isReady && !this.IsCalendarVisible && !this.IsChecklistVisible && (this.displayItems == null || this.displayItems.Count == 0); }
        }

        /// <summary>
        /// A failed load sets isError at once, but this stays false until OnPopulateShardsCompleted
        /// sets isReady after its delay.
        /// </summary>
        public bool IsError
        {
            get { return this.isReady && this.isError; }
        }

        public bool IsReady
        {
            get { return this.isReady; }
        }

        /// <summary>
        /// Add actions are hidden on the two boundary pages and in the error state.
        /// </summary>
        public bool AreActionsVisible
        {
            get { return !this.IsError && this.selectedDate != this.HistoricDate && this.selectedDate != this.FutureDate; }
        }

        public bool IsToolTipVisible
        {
            get { return !this.IsError; }
        }

        public bool IsTabShown
        {
            get { return this.isTabShown; }
            set
            {
                if (this.isTabShown != value)
                {
                    this.isTabShown = value;
                    this.OnPropertyChanged("IsTabShown");
                }
            }
        }

        /// <summary>
        /// Raises the visibility change at once. The palette switch, regrouping and display
        /// repopulation are delayed 500 ms when the tab is shown and applied at once when it is
        /// hidden.
        /// </summary>
        internal bool IsCalendarEnabled
        {
            get { return this.isCalendarEnabled; }
            set
            {
                if (this.isCalendarEnabled != value)
                {
                    this.isCalendarEnabled = value;
                    this.OnPropertyChanged("IsCalendarEnabled");
                    this.OnPropertyChanged("IsCalendarVisible");
                    if (this.isTabShown)
                    {
                        Defer(TimeSpan.FromMilliseconds(500), () => this.UpdateCalendarChange(value));
                    }
                    else
                    {
                        this.UpdateCalendarChange(value);
                    }
                }
            }
        }

        /// <summary>
        /// Shown only when the flag is set and the selected date falls in today's month and year.
        /// For example, browsing to next month hides the checklist without clearing the flag. The
        /// private setter is used by ChecklistClose.
        /// </summary>
        public bool IsChecklistVisible
        {
            get
            {
                return this.isChecklistVisible && this.selectedDate.Month == DateTime.Today.Month && this.selectedDate.Year == DateTime.Today.Year;
            }
            private set
            {
                if (this.isChecklistVisible != value)
                {
                    this.isChecklistVisible = value;
                    this.OnPropertyChanged("IsChecklistVisible");
                    this.OnPropertyChanged("IsEmpty");
                }
            }
        }

        /// <summary>
        /// True once any biller of the four WebConnect types exists. OnBillersCollectionChanged
        /// re-raises it.
        /// </summary>
        public bool IsChecklistPickBillersCompleted
        {
            get { return Client.Billers.Count(b => b.Type == BillerType.WebConnect || b.Type == BillerType.WebConnectOutlook || b.Type == BillerType.WebConnectMonitor || b.Type == BillerType.WebConnectMail) > 0; }
        }

        /// <summary>
        /// Narrower than the pick-billers check: only WebConnect and WebConnectMonitor billers
        /// count. This is the same filter OnInitialized uses to decide whether to show the
        /// checklist.
        /// </summary>
        public bool IsChecklistSyncBillersCompleted
        {
            get { return Client.Billers.Count(b => b.Type == BillerType.WebConnect || b.Type == BillerType.WebConnectMonitor) > 0; }
        }

        public bool IsChecklistAddPaydayCompleted
        {
            get { return Client.Paydays.Count > 0; }
        }

        /// <summary>
        /// Assigns the selection field, not the property, so the setter's queued-disposal flush and
        /// projected-disposal toggle do not run here. Repopulating matters because IsShardDisplayed
        /// switches between month and exact-day filtering on IsCalendarVisible.
        /// </summary>
        private void UpdateCalendarChange(bool enabled)
        {
            this.isCalendarPaletteUsed = enabled;
            this.OnPropertyChanged("IsCalendarPaletteUsed");
            this.OnPropertyChanged("IsGrouped");
            this.selectedBill = null;
            this.OnPropertyChanged("SelectedBill");
            if (this.displayItems != null)
            {
                this.displayItems.Repopulate();
            }
            this.OnPropertyChanged("IsEmpty");
        }

        /// <summary>
        /// Boundary pages never show the calendar, whatever the setting, and this also turns off
        /// day filtering in IsShardDisplayed there.
        /// </summary>
        public bool IsCalendarVisible
        {
            get
            {
                if (selectedMonth == this.FutureDate || selectedMonth == this.HistoricDate)
                    return false;
                return this.isCalendarEnabled;
            }
        }

        public bool IsCalendarPaletteUsed
        {
            get { return this.isCalendarPaletteUsed; }
        }

        /// <summary>
        /// Grouping applies in calendar mode or whenever the selected month is the current one.
        /// SwitchMonth and the load path re-raise it.
        /// </summary>
        public bool IsGrouped
        {
            get { return IsCalendarVisible || this.selectedMonth.IsThisMonth(); }
        }

        public bool IsSplitTestNewFirstRun
        {
            get { return this.HasSplitTestGroup(SplitTestGroups4.NewFirstRun); }
        }

        public bool IsSplitTestHomeScreenV2
        {
            get { return this.HasSplitTestGroup(SplitTestGroups4.HomeScreenV2); }
        }

        public ICommand HighlightDismissedCommand
        {
            get { return this.highlightDismissedCommand; }
        }

        /// <summary>
        /// Raises the description, title and enabled properties that are derived from the
        /// highlighted bill.
        /// </summary>
        public HomeScreenBillViewModel HighlightedBill
        {
            get { return this.highlightedBill; }
            set
            {
                if (this.highlightedBill != value)
                {
                    this.highlightedBill = value;
                    this.OnPropertyChanged("HighlightedBill");
                    this.OnPropertyChanged("HighlightedBillDescription");
                    this.OnPropertyChanged("HighlightedBillTitle");
                    this.OnPropertyChanged("IsHighlightBillEnabled");
                }
            }
        }

        /// <summary>
        /// Bill shards map to "pay" and every other type maps to "connect". Null when nothing is
        /// highlighted.
        /// </summary>
        public string HighlightedBillAnalyticsId
        {
            get
            {
                if (this.highlightedBill != null)
                {
                    if (this.highlightedBill.Type == ShardType.Bill)
                    {
                        return "pay";
                    }
                    return "connect";
                }
                return null;
            }
        }

        /// <summary>
        /// Bill shards get the pay text. NegativeCashAllowed shards with a scheduled date get a
        /// time-only text for today, or a text with both the ordinal date and the time for other
        /// days. NegativeCashAllowed without a schedule falls through to null. All other types get
        /// the connect text.
        /// </summary>
        public string HighlightedBillDescription
        {
            get
            {
                if (this.highlightedBill != null)
                {
                    if (this.highlightedBill.Type == ShardType.Bill)
                    {
                        return Resources.Strings.BillShardHighlightDescription;
                    }
                    if (this.highlightedBill.Type == ShardType.NegativeCashAllowed)
                    {
                        if (this.highlightedBill.BillScheduledDate != null)
                        {
                            var time = this.HighlightedBill.BillScheduledDate.Value;
                            if (time.Date == DateTime.Today)
                            {
                                return string.Format(Resources.Strings.BillShardHighlightScheduledTodayDescription, time.ToTimeString());
                            }
                            return string.Format(Resources.Strings.BillShardHighlightScheduledDescription, time.ToMonthDateOrdinalString(), time.ToTimeString());
                        }
                    }
                    else
                    {
                        return Resources.Strings.BillShardHighlightConnectDescription;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same type split as the description, but NegativeCashAllowed always gets the scheduled
        /// title, whether or not a date is set.
        /// </summary>
        public string HighlightedBillTitle
        {
            get
            {
                if (this.highlightedBill != null)
                {
                    if (this.highlightedBill.Type == ShardType.Bill)
                    {
                        return Resources.Strings.BillShardHighlightTitle;
                    }
                    if (this.highlightedBill.Type == ShardType.NegativeCashAllowed)
                    {
                        return Resources.Strings.BillShardHighlightScheduledTitle;
                    }
                    return Resources.Strings.BillShardHighlightConnectTitle;
                }
                return null;
            }
        }

        /// <summary>
        /// The prompt is held back while the view carries a Register or Verify parameter, even when
        /// a bill is highlighted.
        /// </summary>
        public bool IsHighlightBillEnabled
        {
            get { return this.highlightedBill != null && !this.HasParameter("Register") && !this.HasParameter("Verify"); }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Subscribes to settings, billers and paydays, then starts the first load. OnDisposed
        /// removes these same handlers, so each OnInitialized must be paired with a dispose before
        /// the next one.
        /// </summary>
        protected override void OnInitialized()
        {
            // Disposing clears the settings, and the home screen initializes this model again when it comes back.
            this.settings = this.Client.Settings;
            this.settings.PropertyChanged += this.OnSettingsPropertyChanged;
            var billers = this.Client.Billers;
            billers.CollectionChanged += this.OnBillersCollectionChanged;

            // Only WebConnect and WebConnectMonitor billers count here, matching
            // IsChecklistSyncBillersCompleted.
            var billerCount = billers.Count(b => b.Type == BillerType.WebConnect || b.Type == BillerType.WebConnectMonitor);
            var localSettings = this.Client.LocalSettings;
            // ChecklistDismissed holds the time the checklist may show again, and an unset value
            // defaults to DateTime.MinValue, which is always in the past. For example, closing it
            // stores now plus one day, so it returns a day later if no synced biller has been
            // added.
            this.isChecklistVisible = billerCount == 0 && localSettings.ChecklistDismissed.GetValueOrDefault() < DateTime.UtcNow && this.settings.HasSplitTestGroup(SplitTestGroups4.NewFirstRun);

            this.isTimelineEnabled = this.settings.TimelineEnabled;
            // Turns the timeline on through the property, so bindings are notified. It then sends
            // a settings update whose only non-null argument is true and ignores any error from
            // it.
            if (!isTimelineEnabled && !this.HasSplitTestGroup(SplitTestGroups4.NewFirstRun) && !this.settings.TimelineInterstitialSeen)
            {
                this.IsTimelineEnabled = true;

                this.Client.UpdateSettings(null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, true, null, null, null, null, error => { });
            }
            // Subscribed before UpdateBills so payday changes during the first load still refresh
            // the checklist state.
            this.Client.Paydays.CollectionChanged += this.OnPaydaysCollectionChanged;
            this.UpdateBills();
            this.OnPropertyChanged("IsHighlightBillEnabled");
        }

        /// <summary>
        /// Handlers are detached before the collections are disposed. force is true, so queued and
        /// current collections are disposed even if a bill is still selected. The fields are nulled
        /// so late callbacks see no collections.
        /// </summary>
        protected override void OnDisposed()
        {
            this.isReady = false;
            this.isRefreshing = false;
            if (this.settings != null)
            {
                this.settings.PropertyChanged -= this.OnSettingsPropertyChanged;
                this.settings = null;
            }

            this.DetachItemEvents();
            this.DetachBalanceItemEvents();
            this.DisposeObjects(true, this.monthItems, this.displayItems, this.balanceItems, this.balanceBillItems, this.balancePaydayItems, this.items);
            this.DisposeQueuedObjects(true);
            this.monthItems = null;
            this.displayItems = null;
            this.balanceItems = null;
            this.balanceBillItems = null;
            this.balancePaydayItems = null;
            this.items = null;
            this.highlightedBill = null;
            this.selectedBill = null;

            this.Client.Paydays.CollectionChanged -= this.OnPaydaysCollectionChanged;
            this.Client.Billers.CollectionChanged -= this.OnBillersCollectionChanged;
            base.OnDisposed();
        }

        #endregion

        #region Biller methods

        /// <summary>
        /// Opens the service picker for all record types.
        /// </summary>
        private void AddBiller()
        {
            this.Navigator.ChooseService(RecordType.All, false);
        }

        private void AddPayday()
        {
            this.Navigator.AddPayday();
        }

        /// <summary>
        /// Within the same month only the display filter reruns, because calendar mode filters on
        /// the exact day. For example, 5 March to 12 March repopulates, while 5 March to 2 April
        /// clears the refresh gate and loads April.
        /// </summary>
        private void SwitchDate(DateTime date)
        {
            this.selectedDate = date;
            this.OnPropertyChanged("SelectedDate");

            var month = date.GetMonthOf();
            if (month != this.selectedMonth)
            {
                this.selectedMonth = month;
                this.isRefreshing = false;
                this.UpdateBills();
                this.OnPropertyChanged("SelectedMonth");
            }
            else if (this.displayItems != null)
            {
                this.displayItems.Repopulate();
            }
        }

        /// <summary>
        /// For the current month the date becomes today, so calendar mode opens on today. For any
        /// other month it is the month value itself. IsGrouped is raised because it depends on
        /// whether the month is the current one.
        /// </summary>
        private void SwitchMonth(DateTime month)
        {
            this.selectedMonth = month;
            if (month.IsThisMonth())
            {
                this.selectedDate = DateTime.Today;
            }
            else
            {
                this.selectedDate = month;
            }
            this.OnPropertyChanged("SelectedDate");

            this.isRefreshing = false;
            this.UpdateBills();

            this.OnPropertyChanged("SelectedMonth");
            this.OnPropertyChanged("IsGrouped");
        }

        /// <summary>
        /// Ignored before OnInitialized. After that it goes through RefreshBills' one-at-a-time
        /// gate.
        /// </summary>
        private void Refresh()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            this.RefreshBills();
        }

        /// <summary>
        /// Passes the client's range to callback, possibly from cache. A cached result is shown at
        /// once and then followed by a deferred RefreshBills, so fresh data replaces it. Results
        /// that arrive after disposal are dropped.
        /// </summary>
        private void LoadBills(int year, int month, Action<ShardRange> callback)
        {
            this.Client.LoadBillShardRange(year, month, (range, cached) =>
            {
                if (this.IsDisposed) return;
                callback(range);
                if (cached)
                {
                    // Might have changed
                    this.Defer(this.RefreshBills);
                }
            });
        }

        /// <summary>
        /// Puts the screen into a busy, not-ready state and drops the selection field before
        /// loading the month of the current selectedDate.
        /// </summary>
        private void UpdateBills()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            this.IsBusy = true;
            this.isError = false;
            this.isReady = false;
            this.selectedBill = null;
            this.OnPropertyChanged("IsEmpty");
            this.OnPropertyChanged("IsError");
            this.OnPropertyChanged("IsReady");

            var date = this.selectedDate;
            this.LoadBills(date.Year, date.Month, range =>
            {
                if (this.IsDisposed) return;

                // The captured month is compared with the current one. If the selection moved to
                // another month while the load was in flight, this result is dropped, so a slow
                // earlier load cannot overwrite a newer month.
                if (date.GetMonthOf() != this.selectedDate.GetMonthOf())
                {
                    return;
                }

                // Results are applied sooner when the tab is on screen, 150 ms, than when it is
                // hidden, 1000 ms.
                var defer = this.isTabShown ? 150 : 1000;
                this.Defer(TimeSpan.FromMilliseconds(defer), () => this.OnLoadBillsCompleted(range));
            });
        }

        /// <summary>
        /// Builds the new collection chain before disposing the old one, so nothing is left
        /// pointing at disposed collections. DisposeObjects queues the old set instead if a bill
        /// has been selected since the load began. A null range means failure: every collection is
        /// set to null and isError is set.
        /// </summary>
        private void OnLoadBillsCompleted(ShardRange range)
        {
            this.IsBusy = false;
            this.OnPropertyChanged("IsCalendarVisible");
            this.OnPropertyChanged("IsGrouped");
            this.DetachItemEvents();
            this.DetachBalanceItemEvents();
            var oldMonthItems = this.monthItems;
            var oldDisplayItems = this.displayItems;
            var oldBalanceItems = this.balanceItems;
            var oldBalanceBillItems = this.balanceBillItems;
            var oldBalancePaydayItems = this.balancePaydayItems;
            var oldItems = this.items;
            if (range == null)
            {
                this.isError = true;
                this.monthItems = null;
                this.displayItems = null;
                this.balanceItems = null;
                this.balanceBillItems = null;
                this.balancePaydayItems = null;
                this.items = null;
            }
            else
            {
                this.isError = false;
                // Each shard becomes a HomeScreenBillViewModel tied to its range, and SelectedBill
                // toggles IsDisposeProjectedItemsEnabled on this collection.
                this.items = new ProjectedObservableCollection<Shard, HomeScreenBillViewModel>(range.Shards, s => new HomeScreenBillViewModel(range, s));
                this.displayItems = new FilteredObservableCollection<HomeScreenBillViewModel>(this.items, s => this.IsShardDisplayed(s));
                this.monthItems = new FilteredObservableCollection<HomeScreenBillViewModel>(this.items, s => this.IsShardInMonth(s));
                // Keeps only on-shard-bar items of the month, sorted by DisplayDate.
                this.balanceItems = new SortedFilteredObservableCollection<HomeScreenBillViewModel>(this.monthItems, (s) => s.IsOnShardBar, new[] { "DisplayDate" }, null);
                this.balanceBillItems = new FilteredObservableCollection<HomeScreenBillViewModel>(this.balanceItems, b => (b.IsExpense || b.Type == ShardType.Payment) && b.DisplayDate != null);
                // Income restricted to the range's own year and month. monthItems for the current
                // month reaches seven days into the next one, and those extra paydays stay out of
                // this list.
                this.balancePaydayItems = new FilteredObservableCollection<HomeScreenBillViewModel>(this.monthItems,
                    b => b.IsIncome && b.DisplayDate.Value.Year == range.Year && b.DisplayDate.Value.Month == range.Month);

                this.AttachItemEvents();
                this.AttachBalanceItemEvents();
            }

            this.DisposeObjects(false, oldMonthItems, oldDisplayItems, oldBalanceItems, oldBalanceBillItems, oldBalancePaydayItems, oldItems);
            // A second short delay after the collections are swapped, before readiness is
            // announced.
            this.Defer(TimeSpan.FromMilliseconds(150), OnPopulateShardsCompleted);
        }

        /// <summary>
        /// Sets isReady only after the collection notifications, then raises a change with an empty
        /// name, which INotifyPropertyChanged treats as all properties. This makes the
        /// isReady-gated properties re-read. The highlight and sync monitoring start after that.
        /// </summary>
        private void OnPopulateShardsCompleted()
        {
            this.OnPropertyChanged("IsChecklistVisible");
            this.OnPropertyChanged("IsEmpty");
            this.OnPropertyChanged("TotalExpenses");
            this.OnPropertyChanged("TotalIncome");
            this.OnPropertyChanged("RemainingExpenses");
            this.OnPropertyChanged("RemainingExpenseCount");
            this.OnPropertyChanged("RemainingIncome");
            this.OnPropertyChanged("Items");
            this.OnPropertyChanged("DisplayItems");
            this.OnPropertyChanged("MonthItems");
            this.OnPropertyChanged("BalanceItems");
            this.OnPropertyChanged("BalanceBillItems");
            this.OnPropertyChanged("BalancePaydayItems");
            this.OnPropertyChanged("SelectedBalanceMonth");
            this.isReady = true;
            this.OnPropertyChanged("");
            this.PopulateHighlightedItem();
            this.MonitorSyncing();
        }

        /// <summary>
        /// isRefreshing is cleared in the callback before the disposed check, so the gate never
        /// stays shut. Errors are ignored, and bindings are re-read only when the current month is
        /// still shown and already ready.
        /// </summary>
        private void RefreshBills()
        {
            // Only one refresh at a time
            if (this.isRefreshing)
            {
                return;
            }
            this.isRefreshing = true;

            // The captured date lets the callback ignore a refresh that finishes after the user
            // has moved to another month.
            var date = this.selectedDate;
            this.Client.RefreshBillShardRange(true, this.selectedDate.Year, this.selectedDate.Month, (error, cached) =>
                {
                    this.isRefreshing = false;
                    if (this.IsDisposed) return;
                    if (date.GetMonthOf() != this.selectedDate.GetMonthOf())
                    {
                        return;
                    }
                    if (this.isReady)
                    {
                        this.OnPropertyChanged("");
                    }
                });
        }

        /// <summary>
        /// Collapses calls over a 500 ms window plus the duration of the client refresh into a
        /// single RefreshHomeScreen request.
        /// </summary>
        private void RefreshHomeScreen()
        {
            if (this.isHomeScreenRefreshScheduled)
            {
                return;
            }
            this.isHomeScreenRefreshScheduled = true;

            // Defer the actual refresh
            this.Defer(TimeSpan.FromMilliseconds(500), () => this.Client.RefreshHomeScreen(true, (error, cached) =>
            {
                this.isHomeScreenRefreshScheduled = false;
            }));
        }

        /// <summary>
        /// Skipped when a prompt was already shown, when nothing is displayed, or once the pay-bill
        /// screen has been viewed. The first displayed bill is offered until FirstBillHighlighted
        /// is set. After that, a past-due bill is offered at most every seven days. For example,
        /// with a stored date of the 1st, it can appear again on the 8th.
        /// </summary>
        private void PopulateHighlightedItem()
        {
            if (this.HasParameter("PromptShown"))
            {
                return;
            }
            if (this.displayItems == null || this.displayItems.Count == 0)
            {
                return;
            }
            if (this.settings.PayBillViewed)
            {
                return;
            }
            var localSettings = this.Client.LocalSettings;
            if (!localSettings.FirstBillHighlighted)
            {
                var bill = this.displayItems.Where(i => i.Type == ShardType.Bill).FirstOrDefault();
                if (bill != null)
                {
                    this.HighlightedBill = bill;
                    return;
                }
            }
            if (localSettings.PastDueBillHighlighted.AddDays(7) <= DateTime.Today)
            {
                var bill = this.displayItems.Where(i => i.Type == ShardType.Bill && i.IsPastDue).FirstOrDefault();
                if (bill != null)
                {
                    this.HighlightedBill = bill;
                    return;
                }
            }
        }

        /// <summary>
        /// Suggestion billers record a connect timestamp. Other bills mark the first highlight as
        /// done and, if past due, restart the seven-day past-due interval. When the item itself was
        /// tapped, its view command runs before the reference is cleared.
        /// </summary>
        private void HighlightDismissed(bool tappedItem)
        {
            if (highlightedBill.BillerType.IsSuggestion())
            {
                this.Client.UpdateLocalSettings(connectBillerHiglighted: DateTime.UtcNow);
            }
            else
            {
                this.Client.UpdateLocalSettings(firstBillHighlighted: true);
                if (highlightedBill.IsPastDue)
                {
                    this.Client.UpdateLocalSettings(pastDueBillHighlighted: DateTime.UtcNow);
                }
            }
            if (tappedItem)
            {
                this.highlightedBill.ViewCommand.Execute(null);
            }
            this.HighlightedBill = null;
        }

        /// <summary>
        /// Reads the client's current range, not this.items, and starts monitoring for each syncing
        /// shard. When monitoring ends, the matching item gets the biller's sync status, or Error
        /// if the biller is gone. A coalesced home screen refresh is then requested, or a direct
        /// one if this model has already been disposed.
        /// </summary>
        private void MonitorSyncing()
        {
            // Find syncing bills
            var range = this.Client.ShardRanges.GetCurrent();
            if (range != null)
            {
                var shards = range.Shards.Where(s => s.Type == ShardType.BillSyncing).ToArray();
                for (var i = 0; i < shards.Length; ++i)
                {
                    var shard = shards[i];
                    this.Client.MonitorServiceUntilCompleted(shard, status =>
                    {
                        if (this.IsDisposed)
                        {
                            this.Client.RefreshHomeScreen((e, c) => { });
                            return;
                        }
                        if (this.items != null)
                        {
                            var item = this.items.Where(s => s.Id == shard.Id).FirstOrDefault();
                            if (item != null)
                            {
                                var biller = this.Client.Billers.GetById(shard.ServiceId);
                                item.IsSyncingCompletedSyncStatus = biller != null ? biller.SyncStatus : SyncStatus.Error;
                                item.IsSyncingCompleted = true;
                            }
                            this.RefreshHomeScreen();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// With no paydays the user goes to add one, otherwise to the payday list.
        /// </summary>
        private void ChecklistAddPayday()
        {
            this.Analytics.OnChecklistAddPaydayClicked();
            if (Client.Paydays.Count == 0)
            {
                this.Navigator.AddPayday();
            }
            else
            {
                this.Navigator.ViewPaydays();
            }
        }

        /// <summary>
        /// Hides the checklist at once, and the stored time stops OnInitialized from showing it
        /// again for a day.
        /// </summary>
        private void ChecklistClose()
        {
            this.Analytics.OnChecklistClosed();
            this.IsChecklistVisible = false;
            this.Client.UpdateLocalSettings(checklistDismissed: DateTime.UtcNow.AddDays(1));
        }

        private void ChecklistConfigureNotifications()
        {
            this.Analytics.OnChecklistConfigureNotificationsClicked();
            this.Navigator.ViewNotificationsSetting();
        }

        /// <summary>
        /// Payday entries do not count as billers here. With none left, the bill service picker
        /// opens instead of the biller list.
        /// </summary>
        private void ChecklistPickBillers()
        {
            this.Analytics.OnChecklistPickBillersClicked();
            if (this.Client.Billers.Count(b => b.Type != BillerType.Payday) == 0)
            {
                this.Navigator.ChooseService(RecordType.Bill, false);
            }
            else
            {
                this.Navigator.ViewBillers();
            }
        }

        #endregion

        /// <summary>
        /// Copies and clears the queue before disposing, so DisposeObjects can safely add the same
        /// objects back to the list if a selection is still active and force is false.
        /// </summary>
        private void DisposeQueuedObjects(bool force = false)
        {
            var objects = this.queuedDisposal.ToArray();
            this.queuedDisposal.Clear();
            this.DisposeObjects(force, objects);
        }

        /// <summary>
        /// While a bill is selected and force is false, everything is queued, nulls included, and
        /// nothing is disposed. Otherwise each non-null object is disposed and nulls are skipped.
        /// </summary>
        private void DisposeObjects(bool force = false, params IDisposable[] objects)
        {
            if (this.selectedBill != null && !force)
            {
                this.queuedDisposal.AddRange(objects);
            }
            else
            {
                for (var i = 0; i < objects.Length; i++)
                {
                    var o = objects[i];
                    if (o != null)
                    {
                        o.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// No null check. It is called only right after OnLoadBillsCompleted has built
        /// balanceItems.
        /// </summary>
        private void AttachBalanceItemEvents()
        {
            this.balanceItems.CollectionChanged += this.OnBalanceItemsCollectionChanged;
        }

        private void DetachBalanceItemEvents()
        {
            if (this.balanceItems != null)
            {
                this.balanceItems.CollectionChanged -= this.OnBalanceItemsCollectionChanged;
            }
        }

        /// <summary>
        /// Subscribes to the collection and to every current item. DetachItemEvents undoes the same
        /// set, so it must run before the items field is replaced.
        /// </summary>
        private void AttachItemEvents()
        {
            if (this.items != null)
            {
                this.items.CollectionChanged += this.OnItemsCollectionChanged;
                foreach (var item in this.items)
                {
                    item.PropertyChanged += this.OnItemPropertyChanged;
                }
            }
        }

        private void DetachItemEvents()
        {
            if (this.items != null)
            {
                this.items.CollectionChanged -= this.OnItemsCollectionChanged;
                foreach (var item in this.items)
                {
                    item.PropertyChanged -= this.OnItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// The future boundary page accepts everything. Proof and sync-state shards, and dates that
        /// are now or soon, belong only to the current month. A missing DisplayDate becomes
        /// default(DateTime). Earlier dates carry into the current month only when their type is
        /// not allowed in the past. Later dates count up to the month's end, extended seven days
        /// for the current month. For example, in the current month March, an item on 5 April is
        /// included.
        /// </summary>
        private bool IsShardInMonth(HomeScreenBillViewModel model)
        {
            if (this.selectedMonth == this.FutureDate)
            {
                return true;
            }
            
            var type = model.Type;
            if (type.IsProofsValid() || type.IsUnsynced() || type.IsSyncing() || type.IsSynced())
            {
                return this.selectedMonth.IsThisMonth();
            }
            var dt = model.DisplayDate.GetValueOrDefault();
            if (dt.IsNowOrSoon())
            {
                return this.selectedMonth.IsThisMonth();
            }
            var date = dt.ToDisplayTime();
            if (date < this.selectedMonth)
            {
                return !type.IsPastAllowed(model.BillPaidPaymentPendingConfirmed) && this.selectedMonth.IsThisMonth();
            }
            var endDate = this.selectedMonth.GetEndOfMonth();
            if (this.selectedMonth.IsThisMonth())
            {
                endDate = endDate.AddDays(1 * 7);
            }
            return date <= endDate;
        }

        /// <summary>
        /// In calendar mode only items whose CalendarDate equals the selected day are shown.
        /// Otherwise the month rule applies.
        /// </summary>
        private bool IsShardDisplayed(HomeScreenBillViewModel model)
        {
            if (!this.IsCalendarVisible)
            {
                return this.IsShardInMonth(model);
            }
            return model.CalendarDate == this.selectedDate;
        }

        #region Event Handlers

        private void OnItemRemoved(object sender, EventArgs e)
        {
            var model = (HomeScreenBillViewModel)sender;
            if (model == this.selectedBill)
            {
                this.IsBusy = true;
                this.Client.RefreshBillShardRange(this.selectedMonth.Year, this.selectedMonth.Month, (error, cached) =>
                {
                    this.IsBusy = false;
                    if (this.IsDisposed) return;
                    if (error == null)
                    {
                        this.selectedBill = null;
                        this.OnPropertyChanged("SelectedBill");
                    }
                });
            }
        }

        /// <summary>
        /// A CalendarDate change can move an item to another day, so the display filter reruns in
        /// calendar mode. Any other property change may alter amounts, so both totals are raised.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CalendarDate")
            {
                // Reshuffle the calendar if date has been changed
                if (this.IsCalendarVisible)
                {
                    this.displayItems.Repopulate();
                }
            }
            else
            {
                // Totals could have changed
                OnPropertyChanged("TotalIncome");
                OnPropertyChanged("TotalExpenses");
            }
        }

        /// <summary>
        /// Added items are subscribed, and any syncing item starts monitoring. Removed items are
        /// unsubscribed when nothing is selected. Otherwise they are queued for disposal with their
        /// handler still attached. A reset re-subscribes to whatever the collection now holds.
        /// Every case ends by re-raising all properties.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var anySyncing = false;
                    for (var i = 0; i < e.NewItems.Count; ++i)
                    {
                        var item = (HomeScreenBillViewModel)e.NewItems[i];
                        item.PropertyChanged += this.OnItemPropertyChanged;
                        if (item.IsSyncing)
                        {
                            anySyncing = true;
                        }
                    }
                    if (anySyncing)
                    {
                        this.MonitorSyncing();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (this.selectedBill == null)
                    {
                        for (var i = 0; i < e.OldItems.Count; ++i)
                        {
                            var item = (HomeScreenBillViewModel)e.OldItems[i];
                            item.PropertyChanged -= this.OnItemPropertyChanged;
                        }
                    }
                    else
                    {
                        this.queuedDisposal.AddRange(e.OldItems.Cast<IDisposable>());
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (var i = 0; i < e.OldItems.Count; ++i)
                    {
                        var item = (HomeScreenBillViewModel)e.OldItems[i];
                        item.PropertyChanged -= this.OnItemPropertyChanged;
                    }

                    var anySyncing2 = false;
                    for (var i = 0; i < e.NewItems.Count; ++i)
                    {
                        var item = (HomeScreenBillViewModel)e.NewItems[i];
                        item.PropertyChanged += this.OnItemPropertyChanged;
                        if (item.IsSyncing)
                        {
                            anySyncing2 = true;
                        }
                    }
                    if (anySyncing2)
                    {
                        this.MonitorSyncing();
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.DetachItemEvents();
                    this.AttachItemEvents();
                    break;
            }
            this.OnPropertyChanged("");
        }

        /// <summary>
        /// Only the two date bounds are forwarded, as MinDate and MaxDate. The derived boundary
        /// pages are not raised here.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HomeScreenMinimumDate":
                    this.OnPropertyChanged("MinDate");
                    break;
                case "HomeScreenMaximumDate":
                    this.OnPropertyChanged("MaxDate");
                    break;
            }
        }

        /// <summary>
        /// Membership or order changes on the shard bar change the expense total.
        /// </summary>
        private void OnBalanceItemsCollectionChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("TotalExpenses");
        }

        /// <summary>
        /// Re-raises both biller checklist items, since each counts billers by type.
        /// </summary>
        private void OnBillersCollectionChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsChecklistPickBillersCompleted");
            this.OnPropertyChanged("IsChecklistSyncBillersCompleted");
        }

        private void OnPaydaysCollectionChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsChecklistAddPaydayCompleted");
        }
        #endregion
    }
}
