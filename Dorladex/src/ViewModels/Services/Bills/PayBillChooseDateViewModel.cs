/*
 * Loads a bill's payable and lists its available payment dates for selection. Without a BillID,
 * initialization requests an empty payable for the sub-service; otherwise it requests that bill's
 * payable. The completion handler stores the returned payable, which is disposed with the view
 * model, and builds Items from its AvailableDates. A fixed date is returned at once, while a
 * manual date opens a calendar whose result is written into the chosen date object before the
 * callback runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services.Bills
{
    public class PayBillChooseDateViewModel :
        ViewModel
    {
        readonly ICommand cancelCommand;
        readonly ICommand selectCommand;
        readonly ICommand schedulingRestrictedCommand;
        ObservableCollection<PayBillDateViewModel> dates;
        Payable payable;


        public PayBillChooseDateViewModel()
        {
            // The cancel command steps back only one page; load errors pass true instead, which
            // returns to the billers list or the entry point.
            cancelCommand = new Command(() => Cancel(false));
            selectCommand = new Command<PayBillDateViewModel>(Select);
            schedulingRestrictedCommand = new Command(SchedulingRestricted);
        }


        public ObservableCollection<PayBillDateViewModel> Items
        {
            get { return dates; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        public ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand SchedulingRestrictedCommand
        {
            get { return schedulingRestrictedCommand; }
        }

        DateTime? DueDate
        {
            get
            {
                if (payable != null)
                {
                    var d = payable.DueDate;
                    if (d != null)
                    {
                        var dt = d.Value;
                        // A due date that is now or soon is dropped, so the calendar gets no
                        // due-date jump marker for it.
                        if (dt.IsNowOrSoon())
                            return null;
                        return dt;
                    }
                }
                return null;
            }
        }

        DateTime? MaxDate
        {
            get { return payable?.HardMaximumPaymentDate; }
        }
        
        string HelpTopicId
        {
            get 
            {
                if (payable != null)
                {
                    // Empty payables and bill payables point to different fixed help topic ids;
                    // with no payable loaded there is no topic.
                    return payable.Empty ? "779f6d6f07194fd18145fe32cf7c9193" : "707502c794b64ed5b99358b0afc2fd03";
                }
                return null;
            }
        }


        protected override void OnInitialized()
        {
            // Busy stays set until the load callback runs; both load requests share
            // OnLoadServicePayableCompleted.
            IsBusy = true;
            var billId = GetParameter("BillID");
            var billerId = GetParameter("BillerID");
            if (string.IsNullOrEmpty(billId))
            {
                var subServiceId = GetParameter("SubServiceID");
                Client.LoadEmptyServicePayable(false, null, billerId, subServiceId, null, OnLoadServicePayableCompleted);
            }
            else
            {
                Client.LoadServicePayable(false, billerId, billId, null, OnLoadServicePayableCompleted);
            }
        }

        protected override void OnDisposed()
        {
            if (payable != null)
            {
                payable.Dispose();
                payable = null;
            }

            base.OnDisposed();
        }


        protected override void OnWillBeDisposed()
        {
            InvokeCancelCallback();
        }


        void OnLoadServicePayableCompleted(ServiceError error, Payable payable)
        {
            IsBusy = false;
            // The result is ignored if the view model was disposed while the load was in flight.
            if (IsDisposed)
                return;

            if (error != null)
            {
                // Once the error has been shown, Cancel(true) leaves the whole flow rather than
                // only this page.
                MessageBox.ShowError(error, () => Cancel(true));
                return;
            }

            this.payable = payable;
            var newDates = this.payable.AvailableDates.Select(d => new PayBillDateViewModel(d));
            dates = new ObservableCollection<PayBillDateViewModel>(newDates);

            // An empty property name signals that every property changed, so Items and the rest
            // refresh together.
            OnPropertyChanged("");
        }


        void Cancel(bool backToEntryPoint)
        {
            OnWillBeDisposed();
            
            if (backToEntryPoint)
            {
                Navigator.BackToBillersOrEntryPoint();
            }
            else
            {
                Navigator.Back();
            }
        }


        void Select(PayBillDateViewModel model)
        {
            // A manual date opens a calendar that starts today and is capped by the hard maximum
            // date. The due date is a second marker, and the scheduling help text links to the
            // help topic.
            if (model.Type == PayableDateType.Manual)
            {
                // The date object from the list is itself given the picked date and passed back,
                // so the caller receives the selected model's PayableDate.
                var dateBill = model.PayableDate;
                
                var minNow = DateTime.Today;
                
                var minFinal = DueDate;

                var maxFinal = MaxDate;
                
                // Unlike the fixed-date branch, no Navigator.Back follows here; the result arrives
                // later through the callback or the cancel callback.
                Navigator.ChooseDate(
                    headerText: null,
                    minDate: minNow,
                    maxDate: maxFinal,
                    jumpDate1: minNow,
                    jumpDate1Text: Strings.CalendarToday,
                    jumpDate2: minFinal,
                    jumpDate2Text: Strings.CalendarDueDate,
                    initialValue: minNow,
                    helpText: Strings.CommandWhyCantISchedule,
                    helpTopicId: HelpTopicId,
                    callback: (DateTime date) =>
                {
                    LogInfo("Type={0}, Now={1}, Selected={2}", model.Type, DateTime.Now, date);

                    dateBill.Date = date;
                    InvokeCallback(dateBill);
                },
                callbackCancel: () => InvokeCancelCallback());
            }
            else
            {
                LogInfo("Type={0}, Now={1}, Selected={2}", model.Type, DateTime.Now, model.PayableDate.Date);

                // A fixed date is handed back unchanged, and the page is left only after the
                // callback has run.
                InvokeCallback(model.PayableDate);
                Navigator.Back();
            }
        }
        
        void SchedulingRestricted()
        {
           // Uses the same help topic choice as the calendar's help link.
           Navigator.ViewHelpTopicPopup(HelpTopicId);
        }
    }
}
