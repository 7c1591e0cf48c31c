/*
 * View models for a payday's paystubs: two list screens (paid and unpaid), edit screens for a
 * paystub's amount and date, and pickers for payday scheduling values. The list and edit screens
 * read "PaydayID" (and "PaystubID" for edits) from navigation parameters and call
 * Client.LoadPayday. Inside its callback they store the payday, build their data and raise a broad
 * property change so bindings re-read. The edit screens send changes through Client.UpdatePaystub;
 * on success they show a toast that is handed Close, and on failure they show an error. The
 * pickers fill Values and apply any "InitialValue" parameter before calling base.OnInitialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Paydays
{
    /// <summary>
    /// Wraps one Paystub for display. Every property is computed from the stub on each read and
    /// nothing is cached, and this class raises no change notifications of its own.
    /// </summary>
    public class PaystubViewModel : ViewModel
    {
        Paystub stub;

        public PaystubViewModel(Paystub stub)
        {
            this.stub = stub;
        }

        public Paystub Paystub
        {
            get { return stub; }
        }

        public string Title
        {
            // The date is converted with ToDisplayTime before formatting, then shown as full month
            // name, day without a leading zero, and four-digit year.
            get { return stub.Date.ToDisplayTime().ToString("MMMM d, yyyy"); }
        }

        public string Details
        {
            get
            {
                // Skipped is tested before Status, so a skipped stub shows the skipped subtitle
                // whatever its status. This branch expects SkippedDate to hold a value whenever
                // Skipped is true, because .Value throws on an empty nullable.
                if (stub.Skipped)
                {
                    string skippedDate = stub.SkippedDate.Value.ToDaysString();

                    return string.Format(Strings.PaystubSkippedSubtitle, skippedDate);
                }
                else if (stub.Status == PaystubStatus.Unpaid)
                {
                    string date = stub.Date.ToDaysString();

                    return string.Format(Strings.PaystubUnpaidSubtitle, date);
                }
                else if (stub.Status == PaystubStatus.Paid)
                {
                    string date = stub.Date.ToDaysString();

                    return string.Format(Strings.PaystubPaidSubtitle, date);
                }

                // Reached only for a stub that is not skipped and whose status is neither Unpaid
                // nor Paid.
                return null;
            }
        }

        public string Amount
        {
            get
            {
                // A stub with no amount yields null rather than a formatted zero.
                if (stub.Amount != null)
                {
                    return stub.Amount.Value.ToCurrencyUsdShort();
                }

                return null;
            }
        }

        public DateTime Date
        {
            get { return stub.Date; }
        }
    }

    /// <summary>
    /// Lists the paid paystubs of the payday named by the "PaydayID" parameter, with commands to
    /// open one stub or the full paid list.
    /// </summary>
    public class PaidPaystubsViewModel : ViewModel
    {
        readonly ICommand selectCommand;
        readonly ICommand viewAllCommand;
        Payday payday;
        /// <summary>
        /// Stays null until the load callback runs with a payday, and is set back to null on
        /// dispose; HasItems and Items allow for this null.
        /// </summary>
        ProjectedObservableCollection<Paystub, PaystubViewModel> stubs;

        bool isReady;

        public PaidPaystubsViewModel()
        {
            selectCommand = new Command<PaystubViewModel>(Select);
            viewAllCommand = new Command(ViewAll);
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand ViewAllCommand
        {
            get { return viewAllCommand; }
        }

        public Payday Payday
        {
            get { return payday; }
        }

        public bool HasItems
        {
            // False both before loading finishes and when the payday has no paid stubs;
            // IsSectionVisible simply follows it.
            get { return stubs != null && stubs.Count > 0; }
        }

        public ObservableCollection<PaystubViewModel> Items
        {
            get { return stubs; }
        }

        public bool IsSectionVisible
        {
            get { return HasItems; }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        protected override void OnInitialized()
        {
            // Starts the payday load before the base initialization runs.
            Populate();

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            // The null check covers disposal before the load callback has built the collection.
            // The handler is detached before the projection is disposed.
            if (stubs != null)
            {
                stubs.CollectionChanged -= OnStubsCollectionChanged;
                stubs.Dispose();

                stubs = null;
            }

            base.OnDisposed();
        }

        void Populate()
        {
            string paydayId = GetParameter("PaydayID");
            // Passed as the second argument of LoadPayday; the paid stub list of the result is
            // read below.
            bool loadStubs = true;

            Client.LoadPayday(paydayId, loadStubs, (payday) =>
            {
                // When no payday comes back, isReady stays false and Items stays null, and the
                // screen stays open.
                if (payday != null)
                {
                    this.payday = payday;

                    // The projection mirrors payday.PaidPaystubs, creating one PaystubViewModel
                    // per stub through the factory lambda.
                    stubs = new ProjectedObservableCollection<Paystub, PaystubViewModel>(
                        this.payday.PaidPaystubs, s => new PaystubViewModel(s));

                    stubs.CollectionChanged += OnStubsCollectionChanged;

                    // Set before the notification so bindings that re-read IsReady see true.
                    isReady = true;

                    OnPropertyChanged("");
                }
            });
        }

        /// <summary>
        /// Uses the payday stored by the load callback together with the stub wrapped by the
        /// selected row.
        /// </summary>
        void Select(PaystubViewModel model)
        {
            Navigator.ViewPaystub(payday, model.Paystub);
        }

        void ViewAll()
        {
            Navigator.ViewPaidPaystubs(payday);
        }

        /// <summary>
        /// Any change to the list raises the broad notification, so HasItems and IsSectionVisible
        /// are re-read as stubs come and go.
        /// </summary>
        void OnStubsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("");
        }
    }

    /// <summary>
    /// Works like PaidPaystubsViewModel, but over payday.UnpaidPaystubs and navigating to the
    /// unpaid list.
    /// </summary>
    public class UnpaidPaystubsViewModel : ViewModel
    {
        readonly ICommand viewAllCommand;
        readonly ICommand selectCommand;
        Payday payday;
        ProjectedObservableCollection<Paystub, PaystubViewModel> stubs;

        bool isReady;

        public UnpaidPaystubsViewModel()
        {
            selectCommand = new Command<PaystubViewModel>(Select);
            viewAllCommand = new Command(ViewAll);
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand ViewAllCommand
        {
            get { return viewAllCommand; }
        }

        public Payday Payday
        {
            get { return payday; }
        }

        public bool HasItems
        {
            get { return stubs != null && stubs.Count > 0; }
        }

        public ObservableCollection<PaystubViewModel> Items
        {
            get { return stubs; }
        }

        public bool IsSectionVisible
        {
            get { return HasItems; }
        }

        public bool IsReady
        {
            get { return isReady; }
        }

        protected override void OnInitialized()
        {
            Populate();

            base.OnInitialized();
        }

        protected override void OnDisposed()
        {
            if (stubs != null)
            {
                stubs.CollectionChanged -= OnStubsCollectionChanged;
                stubs.Dispose();

                stubs = null;
            }

            base.OnDisposed();
        }

        void Populate()
        {
            string paydayId = GetParameter("PaydayID");
            // Sits in the same argument position as loadStubs in the paid list view model.
            bool loadPayday = true;

            Client.LoadPayday(paydayId, loadPayday, payday =>
            {
                if (payday != null)
                {
                    this.payday = payday;

                    stubs = new ProjectedObservableCollection<Paystub, PaystubViewModel>(
                        this.payday.UnpaidPaystubs, s => new PaystubViewModel(s));

                    stubs.CollectionChanged += OnStubsCollectionChanged;

                    isReady = true;

                    OnPropertyChanged("");
                }
            });
        }

        void Select(PaystubViewModel model)
        {
            Navigator.ViewPaystub(payday, model.Paystub);
        }

        void ViewAll()
        {
            Navigator.ViewUnpaidPaystubs(payday);
        }

        void OnStubsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("");
        }
    }

    /// <summary>
    /// Edits one paystub's amount. It loads the payday and finds the stub by "PaystubID" in the
    /// unpaid list, then in the paid list.
    /// </summary>
    public class UpdatePaystubAmountViewModel : ViewModel
    {
        ICommand cancelCommand;
        ICommand submitCommand;
        Paystub paystub;
        Payday payday;
        decimal amount;

        public UpdatePaystubAmountViewModel()
        {
            cancelCommand = new Command(Close);
            submitCommand = new Command(Update);
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand SubmitCommand
        {
            get { return submitCommand; }
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Setting an equal value raises nothing.
                if (amount != value)
                {
                    amount = value;

                    OnPropertyChanged("Amount");
                }
            }
        }

        public bool IsReady
        {
            // True only once the load callback has found both the payday and the stub.
            get { return payday != null && paystub != null; }
        }

        public bool CanSubmit
        {
            // A zero amount blocks submission. A stub with no amount starts at zero through
            // GetValueOrDefault, so submit stays disabled until a non-zero amount is entered.
            get { return IsReady && !IsBusy && amount != Decimal.Zero; }
        }

        protected override void OnInitialized()
        {
            string paydayId = GetParameter("PaydayID");
            string paystubId = GetParameter("PaystubID");

            IsBusy = false;

            Client.LoadPayday(paydayId, true, (payday) =>
            {
                IsBusy = false;

                // If the screen was disposed while the load was pending, the callback stops here:
                // no state is set and no back navigation happens.
                if (IsDisposed)
                {
                    return;
                }

                if (payday == null)
                {
                    Close();
                    return;
                }

                // The unpaid list is searched first. A stub found in neither list closes the
                // screen the same way a missing payday does.
                Paystub paystub = payday.UnpaidPaystubs.GetById(paystubId);
                if (paystub == null)
                {
                    paystub = payday.PaidPaystubs.GetById(paystubId);
                    if (paystub == null)
                    {
                        Close();
                        return;
                    }
                }

                this.payday = payday;
                this.paystub = paystub;
                // Assigned to the field, bypassing the setter, so only the single broad
                // notification below is raised.
                this.amount = paystub.Amount.GetValueOrDefault();

                OnPropertyChanged("");
            });

            base.OnInitialized();
        }
        
        /// <summary>
        /// Every notification that passes through this override is followed by one for CanSubmit,
        /// so changes to Amount also refresh the submit state.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            base.OnPropertyChanged("CanSubmit");
        }

        void Close()
        {
            Navigator.Back();
        }

        void Update()
        {
            // The update runs whatever the answer is; the confirmation result only becomes the
            // updateFuture flag.
            MessageBox.ConfirmUpdateFuturePaystubs((confirmed) =>
            {
                // While busy, CanSubmit is false, which guards against a second submission during
                // the call.
                IsBusy = true;

                Client.UpdatePaystub(
                    payday,
                    paystub,
                    amount: this.amount,
                    date: null,
                    updateFuture: confirmed,
                    callback: (error) =>
                    {
                        IsBusy = false;

                        if (error != null)
                        {
                            MessageBox.ShowError(error);
                        }
                        else
                        {
                            // Close is handed to the toast as its callback rather than called
                            // here.
                            Notifications.ShowNotificationToast(Strings.PaystubUpdatedAmountTitle, Strings.PaystubUpdatedAmountDescription, Close);
                        }
                    });
            });
        }
    }

    /// <summary>
    /// Changes one paystub's date by offering seven dates centred on the stub's InitialDate.
    /// Picking one submits at once.
    /// </summary>
    public class UpdatePaystubDateViewModel : ViewModel
    {
        private readonly ICommand cancelCommand;
        private readonly ICommand selectCommand;
        private ObservableCollection<UpdatePaystubDateDateTimeViewModel> items;
        private Paystub paystub;
        private Payday payday;
        private UpdatePaystubDateDateTimeViewModel selectedDate;

        public UpdatePaystubDateViewModel()
        {
            cancelCommand = new Command(Close);
            selectCommand = new Command<UpdatePaystubDateDateTimeViewModel>(Select);
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public UpdatePaystubDateDateTimeViewModel SelectedDate
        {
            get { return selectedDate; }
        }

        public bool IsReady
        {
            get { return payday != null && paystub != null; }
        }

        public IEnumerable<UpdatePaystubDateDateTimeViewModel> Items
        {
            get { return items; }
        }

        protected override void OnInitialized()
        {
            string paydayId = GetParameter("PaydayID");
            string paystubId = GetParameter("PaystubID");

            IsBusy = false;

            Client.LoadPayday(paydayId, true, payday =>
            {
                IsBusy = false;

                // A missing payday, or a stub found in neither list below, sends the user back.
                if (payday == null)
                {
                    Close();
                    return;
                }

                Paystub paystub = payday.UnpaidPaystubs.GetById(paystubId);

                if (paystub == null)
                {
                    paystub = payday.PaidPaystubs.GetById(paystubId);

                    if (paystub == null)
                    {
                        Close();
                        return;
                    }
                }

                this.payday = payday;
                this.paystub = paystub;

                List<DateTime> dates = new List<DateTime>();

                // The window is anchored on InitialDate rather than the current Date, so a date
                // that has already been moved still shows the same range of choices.
                DateTime dt = paystub.InitialDate;

                // The offsets run from -3 to 3, giving seven dates: for example, InitialDate minus
                // three days through InitialDate plus three days.
                for (int i = -3; i <= 3; i++)
                {
                    dates.Add(dt.AddDays(i));
                }

                items = new ObservableCollection<UpdatePaystubDateDateTimeViewModel>(dates.Select(d => new UpdatePaystubDateDateTimeViewModel(d)));
                // Uses exact DateTime equality, so selectedDate is null when the current Date lies
                // outside the window or differs from every choice in its time of day.
                selectedDate = items.FirstOrDefault(d => d.Date == paystub.Date);

                OnPropertyChanged("");
            });
        }

        void Close()
        {
            Navigator.Back();
        }

        /// <summary>
        /// Submits straight away with no confirmation prompt, sending no amount and updateFuture
        /// false.
        /// </summary>
        void Select(UpdatePaystubDateDateTimeViewModel item)
        {
            IsBusy = true;

            Client.UpdatePaystub(
                payday,
                paystub,
                amount: null,
                date: item.Date,
                updateFuture: false,
                callback: (error) =>
                {
                    IsBusy = false;

                    if (error != null)
                    {
                        MessageBox.ShowError(error);
                    }
                    else
                    {
                        Notifications.ShowNotificationToast(Strings.PaystubUpdatedDateTitle, Strings.PaystubUpdatedDateDescription, Close);
                    }
                });
        }
    }
    
    /// <summary>
    /// One row in the date list. Text formats the date with the ChooseDueDateFormat resource
    /// string.
    /// </summary>
    public class UpdatePaystubDateDateTimeViewModel : ViewModel
    {
        DateTime dt;

        public UpdatePaystubDateDateTimeViewModel(DateTime dt)
        {
            this.dt = dt;
        }

        public DateTime Date
        {
            get { return dt; }
        }

        public string Text
        {
            get { return dt.ToString(Strings.ChooseDueDateFormat); }
        }
    }

    /// <summary>
    /// Each picker below sets Values first, then applies any "InitialValue" parameter through
    /// SelectByValue, then calls the base initialization.
    /// </summary>
    public class ChoosePaydayDayOfMonthViewModel : PickerViewModel<PaydayDayOfMonth>
    {
        protected override void OnInitialized()
        {
            // The eight options appear in the order listed here.
            this.Values = new[] { PaydayDayOfMonth.FirstBusinessDay, PaydayDayOfMonth.LastBusinessDay, PaydayDayOfMonth.FirstFriday, PaydayDayOfMonth.LastFriday, PaydayDayOfMonth.SecondWednesday, PaydayDayOfMonth.ThirdWednesday, PaydayDayOfMonth.FourthWednesday, PaydayDayOfMonth.SpecificDay };

            if (HasParameter("InitialValue"))
            {
                // The integer parameter is cast straight to the enum, with no check that it names
                // a defined member.
                this.SelectByValue((PaydayDayOfMonth) GetParameterAsInt32("InitialValue"));
            }

            base.OnInitialized();
        }
    }

    public class ChoosePaydayDayOfWeekViewModel : PickerViewModel<PaydayDayOfWeek>
    {
        protected override void OnInitialized()
        {
            this.Values = new[] { PaydayDayOfWeek.Monday, PaydayDayOfWeek.Tuesday, PaydayDayOfWeek.Wednesday, PaydayDayOfWeek.Thursday, PaydayDayOfWeek.Friday, PaydayDayOfWeek.Saturday, PaydayDayOfWeek.Sunday };

            if (HasParameter("InitialValue"))
            {
                this.SelectByValue((PaydayDayOfWeek) GetParameterAsInt32("InitialValue"));
            }

            base.OnInitialized();
        }
    }

    public class ChoosePaydayFrequencyViewModel : PickerViewModel<PaydayFrequency>
    {
        protected override void OnInitialized()
        {
            // Five frequency options are offered, ending with OneTime.
            this.Values = new[] { PaydayFrequency.Weekly, PaydayFrequency.Biweekly, PaydayFrequency.Semimonthly, PaydayFrequency.Monthly, PaydayFrequency.OneTime };

            if (HasParameter("InitialValue"))
            {
                this.SelectByValue((PaydayFrequency) GetParameterAsInt32("InitialValue"));
            }

            base.OnInitialized();
        }
    }

    public class ChoosePaydayNextOccurenceViewModel : PickerViewModel<DateTime>
    {
        protected override void OnInitialized()
        {
            // Read without a HasParameter check, unlike "InitialValue" in the other pickers.
            var dayOfWeek = (PaydayDayOfWeek) GetParameterAsInt32("DayOfWeek");
            // The first candidate comes from GetNextDayOfWeek applied to today for the chosen
            // weekday.
            var tomorrow = DateTime.Today.GetNextDayOfWeek(dayOfWeek.ToDayOfWeek());

            // Offers exactly two dates, the second seven days after the first.
            this.Values = new[] { tomorrow, tomorrow.AddDays(7) };

            // Read as a nullable DateTime, so a missing value leaves nothing selected.
            var initialValue = GetParameterAsDateTime("InitialValue");

            if (initialValue.HasValue)
            {
                this.SelectByValue(initialValue.Value);
            }

            base.OnInitialized();
        }
    }
}
