/*
 * Hosts the home screen's four tab view models, keeps the selected tab, and turns the screen's
 * parameters into the tab to open and the prompt to show. OnInitialized picks and normalizes the
 * tab, initializes each child with this screen, and hooks the change events. It then builds the
 * notice list from a NoticeManager and finally pushes tab visibility into the children through
 * UpdateTabs. OnInitializeDeferred later acts on the first matching one-shot parameter and removes
 * it. Changing SelectedTab runs Normalize, UpdateTabs and a settings save, while child and
 * collection events re-raise the badge count, the notice flag and the timeline flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
    /// <summary>
    /// The home screen: the tab strip, the notices above the tabs, the add sheet and the options
    /// of the navigation bar. Each tab has its own view model (bills, balances, notifications and
    /// More), which shares this screen's parameters and is told when its tab is shown.
    /// </summary>
    public class HomeScreenViewModel : FollowUpCapableViewModel
    {
        private readonly ICommand addServiceCommand;
        private readonly ICommand addReminderCommand;
        private readonly ICommand addPaydayCommand;
        private readonly ICommand addBankBalanceCommand;
        private readonly ICommand addPrepaidBalanceCommand;
        private readonly ICommand addCreditBalanceCommand;
        private readonly ICommand addLoanBalanceCommand;
        private readonly ICommand addGiftCardBalanceCommand;
        private readonly ICommand addOtherBalanceCommand;
        private readonly ICommand markNotificationsAsReadCommand;
        private readonly ICommand toggleTimelineCommand;
        /// <summary>
        /// The four children are created here so that bindings to Bills, Balances,
        /// HomeScreenNotifications and More are never null. They are only wired up once
        /// OnInitialized calls Initialize on each of them.
        /// </summary>
        private readonly HomeScreenBillsViewModel bills;
        private readonly HomeScreenBalancesViewModel balances;
        private readonly HomeScreenNotificationsViewModel notifications;
        private readonly HomeScreenMoreViewModel more;
        /// <summary>
        /// Null before OnInitialized and after OnDisposed, and so is notices.
        /// </summary>
        private NoticeManager noticeManager;
        private ProjectedObservableCollection<Notice, HomeScreenNoticeViewModel> notices;
        /// <summary>
        /// Always holds a Normalize result: Bills, Balances, Notifications, More or Calendar.
        /// </summary>
        private HomeScreenView selectedTab;
        private bool isReady;

        public HomeScreenViewModel()
        {
            this.addServiceCommand = new Command(this.AddService);
            this.addReminderCommand = new Command(this.AddReminder);
            this.addPaydayCommand = new Command(this.AddPayday);
            this.addBankBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Bank));
            this.addPrepaidBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Prepaid));
            this.addCreditBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Credit));
            this.addLoanBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Loan));
            this.addGiftCardBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Gift));
            this.addOtherBalanceCommand = new Command(() => this.AddBalance(BillerCategory.Other));
            this.markNotificationsAsReadCommand = new Command(this.MarkNotificationsAsRead);
            this.toggleTimelineCommand = new Command(this.ToggleTimeline);

            // The bills tab starts with today's date and the saved calendar setting. UpdateTabs
            // later sets IsCalendarEnabled from the selected tab.
            this.bills = new HomeScreenBillsViewModel(DateTime.Today, this.Client.Settings.CalendarEnabled);
            this.balances = new HomeScreenBalancesViewModel();
            this.notifications = new HomeScreenNotificationsViewModel();
            this.more = new HomeScreenMoreViewModel();
        }

        #region Commands

        public ICommand AddServiceCommand => this.addServiceCommand;

        public ICommand AddReminderCommand => this.addReminderCommand;

        public ICommand AddPaydayCommand => this.addPaydayCommand;

        public ICommand AddBankBalanceCommand => this.addBankBalanceCommand;

        public ICommand AddPrepaidBalanceCommand => this.addPrepaidBalanceCommand;

        public ICommand AddCreditBalanceCommand => this.addCreditBalanceCommand;

        public ICommand AddLoanBalanceCommand => this.addLoanBalanceCommand;

        public ICommand AddGiftCardBalanceCommand => this.addGiftCardBalanceCommand;

        public ICommand AddOtherBalanceCommand => this.addOtherBalanceCommand;

        public ICommand MarkNotificationsAsReadCommand => this.markNotificationsAsReadCommand;

        public ICommand ToggleTimelineCommand => this.toggleTimelineCommand;

        #endregion

        #region Properties

        public HomeScreenBillsViewModel Bills => this.bills;

        public HomeScreenBalancesViewModel Balances => this.balances;

        public HomeScreenNotificationsViewModel HomeScreenNotifications => this.notifications;

        public HomeScreenMoreViewModel More => this.more;

        public ObservableCollection<HomeScreenNoticeViewModel> Notices => this.notices;

        /// <summary>
        /// False while notices is null, that is, before initialization and after disposal.
        /// </summary>
        public bool HasNotice => this.notices != null && this.notices.Count > 0;

        public bool IsReady => this.isReady;

        /// <summary>
        /// The tab strip writes the tab back here. Each tab's view model learns whether it is
        /// shown, and the choice is kept for the next launch.
        /// </summary>
        public HomeScreenView SelectedTab
        {
            get { return this.selectedTab; }
            set
            {
                // Normalizing before the comparison matters. For example, while on Balances,
                // setting Money normalizes to Balances and matches, so nothing is counted, saved
                // or raised.
                var tab = Normalize(value);
                if (this.selectedTab != tab)
                {
                    this.selectedTab = tab;
                    this.UpdateTabs();
                    // The normalized tab is what gets saved. The callback does nothing with the
                    // result.
                    this.Client.UpdateSettings(homeScreenView: tab, callback: error => { });
                    // Title and all the visibility flags depend on selectedTab, so every property
                    // is raised at once.
                    this.OnPropertyChanged(string.Empty);
                }
            }
        }

        public string Title
        {
            get
            {
                // Normalize never yields Timeline or Money, so the default covers the Bills tab.
                switch (this.selectedTab)
                {
                    case HomeScreenView.Calendar:
                        return Strings.HomeScreenTabCalendar;
                    case HomeScreenView.Balances:
                        return Strings.HomeScreenTabMoney;
                    case HomeScreenView.Notifications:
                        return Strings.HomeScreenTabNotifications;
                    case HomeScreenView.More:
                        return Strings.HomeScreenTabAccount;
                    default:
                        return Strings.HomeScreenTabBills;
                }
            }
        }

        /// <summary>
        /// Notifications in the inbox that the user has not seen yet, for the tab's badge.
        /// </summary>
        public int UnseenCount => this.Client.Notifications.Count(n => !n.Seen && !n.InboxDismissed);

        public bool IsGearCommandVisible => this.selectedTab == HomeScreenView.Notifications;

        /// <summary>
        /// The add sheet has bill items on the bill tabs and balance items on the balances tab.
        /// </summary>
        public bool IsAddCommandVisible => this.IsBillsTab || this.selectedTab == HomeScreenView.Balances;

        /// <summary>
        /// Only the plain Bills tab offers the toggle, not Calendar, even though both use the bills
        /// view model.
        /// </summary>
        public bool IsTimelineToggleVisible => this.selectedTab == HomeScreenView.Bills;

        /// <summary>
        /// OnBillsPropertyChanged re-raises this whenever the bills view model reports
        /// IsTimelineEnabled.
        /// </summary>
        public bool IsTimelineDisplayed => this.bills.IsTimelineEnabled;

        private bool IsBillsTab => this.selectedTab == HomeScreenView.Bills || this.selectedTab == HomeScreenView.Timeline || this.selectedTab == HomeScreenView.Calendar;

        #endregion

        #region View Model

        /// <summary>
        /// The tab comes from the "View" parameter of a deep link, or else from the last visit.
        /// </summary>
        protected override void OnInitialized()
        {
            HomeScreenView view;
            // For example, View="Money" parses and normalizes to Balances, while a missing or
            // unparsable value falls back to the saved view. The field is set directly rather than
            // through SelectedTab, so no save happens here and no notification is raised.
            this.selectedTab = Normalize(Enum.TryParse(this.GetParameter("View"), out view) ? view : this.Client.Settings.HomeScreenView);

            // The children are initialized before their events are hooked and before UpdateTabs
            // sets IsTabShown on them.
            this.bills.Initialize(this);
            this.balances.Initialize(this);
            this.notifications.Initialize(this);
            this.more.Initialize(this);
            this.bills.PropertyChanged += this.OnBillsPropertyChanged;
            this.Client.Notifications.CollectionChanged += this.OnNotificationsCollectionChanged;
            this.notifications.PropertyChanged += this.OnNotificationsPropertyChanged;

            this.noticeManager = new NoticeManager(this.Client, this.Marketing, this.Authentication);
            // Each notice becomes a view model that also holds the manager.
            this.notices = new ProjectedObservableCollection<Notice, HomeScreenNoticeViewModel>(this.noticeManager.Notices, n => new HomeScreenNoticeViewModel(this.noticeManager, n));
            // Subscribing before Refresh means any change the refresh makes to the notices also
            // raises HasNotice.
            this.notices.CollectionChanged += this.OnNoticesCollectionChanged;
            this.noticeManager.Refresh();

            // This counts the opening visit in local settings. For the inbox, OnSelected does
            // nothing yet, because its own isReady stays false until its deferred load finishes.
            // That load reads IsTabShown after its 300 ms delay to choose a 150 or 1000 ms pause.
            this.UpdateTabs();
            // Set before the all-properties notification so that bindings read IsReady as true.
            this.isReady = true;
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// What the screen was opened for runs once it is on screen: a sign-up or verify prompt,
        /// a link to open, or on the first visit of a launch the upsell that is due.
        /// </summary>
        protected override void OnInitializeDeferred()
        {
            // Only the first matching branch runs. A scheduled bill needs both its ID and its
            // date.
            if (this.HasParameter("BillID") && this.HasParameter("BillScheduledDate"))
            {
                this.ShowScheduledBill();
            }
            else if (this.HasParameter("ShowRegister"))
            {
                // Each one-shot parameter is removed before acting, so a later HasParameter check
                // no longer finds it.
                this.RemoveParameter("ShowRegister");
                this.Navigator.SignUp();
            }
            else if (this.HasParameter("ShowVerify"))
            {
                this.RemoveParameter("ShowVerify");
                this.Navigator.VerifyPhoneNumber();
            }
            else if (this.HasParameter("ShowNavigationUrl"))
            {
                var url = this.GetParameter("ShowNavigationUrl");
                this.RemoveParameter("ShowNavigationUrl");
                this.Navigator.ViewNavigationUri(url, true);
            }
            else if (this.HasParameter("ShowUpsell"))
            {
                this.RemoveParameter("ShowUpsell");
                // The tip upsell shows once, because its flag is cleared before navigating. The
                // pay bill prompt's flag is not changed here.
                if (this.Client.LocalSettings.ShowTipUpsellOnHome)
                {
                    this.Client.UpdateLocalSettings(showTipUpsellOnHome: false);
                    this.Navigator.ViewTippingUpsellPopup();
                }
                else if (this.Client.Settings.ShouldShowPayBillInterstitial)
                {
                    this.Navigator.ViewPayBillPrompt();
                }
            }
        }

        /// <summary>
        /// After a payment the screen names the date the bill is paid on (a payment dated today is
        /// sent, not scheduled), and offers autopay for the bill when the payment suggested it.
        /// </summary>
        private void ShowScheduledBill()
        {
            var date = this.GetParameterAsDateTime("BillScheduledDate");
            // For example, a date of tomorrow gives BillScheduledFormat filled with that date,
            // while a null date or today's date gives the long completed text.
            var text = date != null && !date.Value.IsToday()
                ? string.Format(Strings.BillScheduledFormat, date.Value.ToMonthDateOrdinalRelativeString())
                : Strings.BillPaymentCompletedLong;
            // The callback may run later, when the screen could already be disposed, which is why
            // it checks IsDisposed first.
            this.Notifications.ShowNotificationToast(Strings.BillPaymentCompletedShort, text, () =>
            {
                if (!this.IsDisposed && this.HasParameter("ShowAutoPayUpsell"))
                {
                    this.Navigator.ViewAutoPayUpsellPopup(this.GetParameter("ServiceID"), this.GetParameter("SubServiceID"));
                }
            });
            // All the payment parameters are dropped, including FirstBill and AccountID, which
            // this method never reads.
            foreach (var key in new[] { "BillID", "BillScheduledDate", "FirstBill", "ShowAutoPayUpsell", "AccountID", "ServiceID", "SubServiceID" })
            {
                this.RemoveParameter(key);
            }
        }

        protected override void OnDisposed()
        {
            // Handlers are detached before anything is disposed. The notices are disposed before
            // the manager because their projection is built over the manager's Notices.
            this.bills.PropertyChanged -= this.OnBillsPropertyChanged;
            this.Client.Notifications.CollectionChanged -= this.OnNotificationsCollectionChanged;
            this.notifications.PropertyChanged -= this.OnNotificationsPropertyChanged;
            if (this.notices != null)
            {
                this.notices.CollectionChanged -= this.OnNoticesCollectionChanged;
                this.notices.Dispose();
                this.notices = null;
            }
            if (this.noticeManager != null)
            {
                this.noticeManager.Dispose();
                this.noticeManager = null;
            }

            this.bills.Dispose();
            this.balances.Dispose();
            this.notifications.Dispose();
            this.more.Dispose();
            base.OnDisposed();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Deep links may name a view that is not a tab of its own: the upcoming bills and the
        /// timeline are shown on the bills tab, money on the balances tab and the account on More.
        /// </summary>
        private static HomeScreenView Normalize(HomeScreenView view)
        {
            // For example, Money maps to Balances, while Timeline and any other value not listed
            // map to Bills.
            switch (view)
            {
                case HomeScreenView.Balances:
                case HomeScreenView.Money:
                    return HomeScreenView.Balances;
                case HomeScreenView.Notifications:
                    return HomeScreenView.Notifications;
                case HomeScreenView.More:
                    return HomeScreenView.More;
                case HomeScreenView.Calendar:
                    return HomeScreenView.Calendar;
                default:
                    return HomeScreenView.Bills;
            }
        }

        /// <summary>
        /// The calendar tab is the bills tab with the calendar turned on. Each visit of a tab is
        /// counted in the local settings.
        /// </summary>
        private void UpdateTabs()
        {
            // On Calendar the bills tab is shown with the calendar on. On Bills it is shown with
            // the calendar off.
            this.bills.IsTabShown = this.IsBillsTab;
            this.bills.IsCalendarEnabled = this.selectedTab == HomeScreenView.Calendar;
            this.balances.IsTabShown = this.selectedTab == HomeScreenView.Balances;
            this.notifications.IsTabShown = this.selectedTab == HomeScreenView.Notifications;

            // Each count is read and then stored plus one. Calendar counts as a bills visit
            // through the default branch.
            var local = this.Client.LocalSettings;
            switch (this.selectedTab)
            {
                case HomeScreenView.Balances:
                    this.Client.UpdateLocalSettings(homeScreenBalancesViewCount: local.HomeScreenBalancesViewCount + 1);
                    break;
                case HomeScreenView.Notifications:
                    // The inbox is told it was selected before its visit is counted. It marks
                    // notifications as seen only once it is ready.
                    this.notifications.OnSelected();
                    this.Client.UpdateLocalSettings(homeScreenNotificationsViewCount: local.HomeScreenNotificationsViewCount + 1);
                    break;
                case HomeScreenView.More:
                    this.Analytics.OnMenuViewed();
                    this.Client.UpdateLocalSettings(homeScreenAccountViewCount: local.HomeScreenAccountViewCount + 1);
                    break;
                default:
                    this.Client.UpdateLocalSettings(homeScreenBillsViewCount: local.HomeScreenBillsViewCount + 1);
                    break;
            }
        }

        private void AddService()
        {
            this.Analytics.OnBillersAddBiller();
            this.Navigator.ChooseService(RecordType.Bills, false);
        }

        private void AddReminder()
        {
            this.Analytics.OnBillersAddManualBiller();
            // The cast picks the AddReminder overload that takes a Record when passing null.
            this.Navigator.AddReminder((Record)null, false);
        }

        private void AddPayday()
        {
            this.Analytics.OnPaydaysAddPayday();
            this.Navigator.AddPayday();
        }

        private void AddBalance(BillerCategory category)
        {
            // The six balance commands differ only in the category passed here.
            this.Navigator.ChooseServiceFromCategory(category, RecordType.Balances, false);
        }

        private void MarkNotificationsAsRead()
        {
            this.IsBusy = true;
            this.Client.MarkNotificationsAsRead(error =>
            {
                // Busy is cleared first, so it resets even if the screen was disposed meanwhile.
                this.IsBusy = false;
                if (this.IsDisposed)
                {
                    return;
                }
                if (error != null)
                {
                    this.MessageBox.ShowError(error);
                    return;
                }
                // On success only the badge count is re-raised.
                this.OnPropertyChanged(nameof(this.UnseenCount));
            });
        }

        private void ToggleTimeline()
        {
            // The bills view changes at once. The saved setting follows, and a failed save only
            // logs a warning, leaving the local flip in place.
            var enabled = !this.bills.IsTimelineEnabled;
            this.bills.IsTimelineEnabled = enabled;
            this.Client.UpdateSettings(timelineEnabled: enabled, callback: error =>
            {
                if (!this.IsDisposed && error != null)
                {
                    this.LogWarning("Unable to save the timeline setting.");
                }
            });
        }

        private void OnBillsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty or null name means every property changed, so it counts as a timeline
            // change too.
            if (e.PropertyName == "IsTimelineEnabled" || string.IsNullOrEmpty(e.PropertyName))
            {
                this.OnPropertyChanged(nameof(this.IsTimelineDisplayed));
            }
        }

        private void OnNotificationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset in the client's notifications can change the unseen count.
            this.OnPropertyChanged(nameof(this.UnseenCount));
        }

        /// <summary>
        /// The inbox tab refreshes its list after marking notifications as seen, which changes the
        /// badge.
        /// </summary>
        private void OnNotificationsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the inbox view model re-raises the count, whatever the
            // property's name.
            this.OnPropertyChanged(nameof(this.UnseenCount));
        }

        private void OnNoticesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raised on every change, since any change can switch the count between zero and
            // non-zero.
            this.OnPropertyChanged(nameof(this.HasNotice));
        }

        #endregion
    }
}
