/*
 * Backs one summary row: a sub-service of a biller, paired with the biller's matching unpaid bill,
 * balance and payment. The constructor subscribes to the biller, the sub-service and the biller's
 * three collections. It then runs PopulateBalance, PopulateBill and PopulatePayment, each of which
 * picks its matching item and subscribes to it. A collection change re-runs the matching Populate
 * method before notifying, and a change on any held item raises a parameterless notification.
 * OnDisposed reverses every subscription. In first-run mode the nickname and pay-bill commands are
 * hidden.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
    public class SummarySubServiceViewModel : ViewModel
    {
        private readonly ICommand addNicknameCommand;
        private readonly ICommand payBillCommand;

        /// <summary>
        /// biller and sub are fixed for the row's lifetime. bill, balance and payment are the
        /// currently matched items, and each is subscribed only while held.
        /// </summary>
        private readonly Biller biller;
        private readonly SubService sub;
        private Bill bill;
        private Balance balance;
        private Payment payment;
        private Logo logo;
        private bool logoLoading;
        private bool isFirstRun;

        /// <summary>
        /// biller and sub are dereferenced immediately, so neither may be null.
        /// </summary>
        public SummarySubServiceViewModel(Biller biller, SubService sub, bool isFirstRun = false)
        {
            this.isFirstRun = isFirstRun;

            this.biller = biller;
            this.biller.PropertyChanged += OnItemPropertyChanged;
            this.sub = sub;
            this.sub.PropertyChanged += OnItemPropertyChanged;
            this.biller.UnpaidBills.CollectionChanged += OnBillsCollectionChanged;
            this.biller.Balances.CollectionChanged += OnBalancesCollectionChanged;
            this.biller.Payments.CollectionChanged += OnPaymentsCollectionChanged;
            PopulateBalance();
            PopulateBill();
            PopulatePayment();
            addNicknameCommand = new Command(AddNickname);
            payBillCommand = new Command(PayBill);
        }

        #region Properties

        public SubService SubService
        {
            get { return sub; }
        }

        public string Id
        {
            get { return sub.Id; }
        }

        public string Title
        {
            get { return sub.DisplayName; }
        }

        public string Details
        {
            get
            {
                // A nickname is preferred over the plain name. Bill and Billable rows use the bill
                // names, Balance rows use the balance names, and other types give null.
                if (sub.Type == SubServiceType.Bill || sub.Type == SubServiceType.Billable)
                {
                    if (!string.IsNullOrEmpty(sub.BillNickname)) return sub.BillNickname;
                    return sub.BillName;
                }
                if (sub.Type == SubServiceType.Balance)
                {
                    if (!string.IsNullOrEmpty(sub.BalanceNickname)) return sub.BalanceNickname;
                    return sub.BalanceName;
                }
                return null;
            }
        }

        public Logo Logo
        {
            get
            {
                // Same lazy pattern as the summary's Logo: the first read starts a load, and the
                // setter's change notification delivers the result.
                if (logo == null && !logoLoading && !IsDisposed && biller != null)
                {
                    string logoId = biller.LogoId;
                    if (!string.IsNullOrEmpty(logoId))
                    {
                        logoLoading = true;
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
            get { return isFirstRun; }
        }

        public ICommand AddNicknameCommand
        {
            get { return addNicknameCommand; }
        }

        public ICommand PayBillCommand
        {
            get { return payBillCommand; }
        }

        public bool IsAddNicknameCommandVisible
        {
            get { 
                // The nickname command is hidden only in first-run mode.
                if (isFirstRun)
                    return false;
                return true;
            }
        }

        public bool IsPayBillCommandVisible
        {
            get
            {
                if (isFirstRun)
                    return false;
                // Outside first-run mode, the command is visible only when a matching unpaid bill
                // was found.
                return bill != null;
            }
        }

        public string PayBillCommandText
        {
            get
            {
                if (bill != null)
                {
                    var status = bill.Status;
                    // Unpaid bills offer view-or-pay; any other status offers view only.
                    if (status == BillStatus.Unpaid) return Strings.CommandViewOrPayBill;
                    return Strings.CommandViewBill;
                }
                return null;
            }
        }

        public bool HasBalance
        {
            get
            {
                var type = sub.Type;
                // Billable rows count as both balance and bill rows. Balance rows only set
                // HasBalance, and Bill rows only set HasBill.
                return type == SubServiceType.Balance || type == SubServiceType.Billable;
            }
        }

        public BalanceType BalanceType
        {
            get
            {
                if (balance != null) return balance.Type;
                return BalanceType.Other;
            }
        }

        public string BalanceText
        {
            get
            {
                if (balance != null)
                {
                    // Prefers Available and falls back to Outstanding. For example, Available null
                    // and Outstanding 42.50 shows 42.50 as currency.
                    var amount = balance.Available ?? balance.Outstanding;
                    return amount.Value.ToCurrencyUsd();
                }
                return null;
            }
        }

        public string BalanceDetails
        {
            get
            {
                if (balance != null)
                {
                    // Uses the same preference as BalanceText, so the label matches the number
                    // shown.
                    if (balance.Available != null) return Strings.ServiceSummaryAvailable;
                    if (balance.Outstanding != null) return Strings.ServiceSummaryOutstanding;
                }
                return null;
            }
        }

        public bool HasBill
        {
            get
            {
                var type = sub.Type;
                return type == SubServiceType.Bill || type == SubServiceType.Billable;
            }
        }

        public DateTime? BillDueDate
        {
            get
            {
                if (bill != null) return bill.DueDate.ToDisplayTime();
                return null;
            }
        }

        public string BillText
        {
            get
            {
                if (bill != null)
                {
                    var date = bill.DueDate;
                    // IsNow is checked before IsSoon, so a due date that passes both shows Now.
                    // Otherwise the date is shown as a month and ordinal day.
                    if (date.IsNow()) return string.Format(Strings.ServiceSummaryBillTitle, Models.Resources.Strings.Now);
                    if (date.IsSoon()) return string.Format(Strings.ServiceSummaryBillTitle, Models.Resources.Strings.Soon);
                    return string.Format(Strings.ServiceSummaryBillTitle, date.ToMonthDateOrdinalString());
                }
                return Strings.ServiceSummaryEmptyBillTitle;
            }
        }

        public string BillDetails
        {
            get
            {
                if (bill != null)
                {
                    var amount = bill.MinimumDue;
                    // Worked example: with MinimumDue 25 and AmountDue 100, the row shows 25 when
                    // AmountDueDisplayed is off and 100 when it is on. If MinimumDue is null, it
                    // shows 100.
                    if (amount == null || Client.Settings.AmountDueDisplayed) amount = bill.AmountDue;
                    return string.Format(Strings.ServiceSummaryBillDescription, amount.Value.ToCurrencyUsd());
                }
                return Strings.ServiceSummaryEmptyBillDescription;
            }
        }

        public bool HasPayment
        {
            get
            {
                return payment != null;
            }
        }

        public DateTime? PaymentDate
        {
            get
            {
                if (payment != null) return payment.PaidDate;
                return null;
            }
        }

        public string PaymentText
        {
            get
            {
                if (payment != null) return string.Format(Strings.ServiceSummaryPaymentTitle, payment.PaidDate.ToMonthDateOrdinalString());
                return null;
            }
        }

        public string PaymentDetails
        {
            get
            {
                if (payment != null) return string.Format(Strings.ServiceSummaryPaymentDescription, payment.AmountPaidIncludingFees.ToCurrencyUsd());
                return null;
            }
        }

        #endregion

        protected override void OnDisposed()
        {
            // Undoes the subscriptions taken in the constructor and in the three Populate methods.
            // Setting Logo to null goes through the setter, which detaches the logo handler.
            sub.PropertyChanged -= OnItemPropertyChanged;
            biller.PropertyChanged -= OnItemPropertyChanged;
            biller.UnpaidBills.CollectionChanged -= OnBillsCollectionChanged;
            if (bill != null)
            {
                bill.PropertyChanged -= OnItemPropertyChanged;
                bill = null;
            }
            biller.Balances.CollectionChanged -= OnBalancesCollectionChanged;
            if (balance != null)
            {
                balance.PropertyChanged -= OnItemPropertyChanged;
                balance = null;
            }
            biller.Payments.CollectionChanged -= OnPaymentsCollectionChanged;
            if(payment != null)
            {
                payment.PropertyChanged -= OnItemPropertyChanged;
                payment = null;
            }
            Logo = null;

            base.OnDisposed();
        }

        private void AddNickname()
        {
            Navigator.ViewSubServiceNickname(biller, sub);
        }

        private void PayBill()
        {
            Navigator.ViewBill(biller, bill);
        }

        private void PopulateBalance()
        {
            var balances = biller.Balances;
            // The old balance is unsubscribed before it is replaced, so a balance that is no
            // longer matched stops raising row notifications.
            if (balance != null) balance.PropertyChanged -= OnItemPropertyChanged;
            // Balances are matched on name against sub.BalanceName, not on an id; the first match
            // in collection order wins.
            balance = balances.FirstOrDefault(b => b.Name == sub.BalanceName);
            if (balance != null) balance.PropertyChanged += OnItemPropertyChanged;
        }

        private void PopulateBill()
        {
            var bills = biller.UnpaidBills;
            if (bill != null) bill.PropertyChanged -= OnItemPropertyChanged;
            // Reminder billers take the first unpaid bill regardless of sub-service, to match the
            // single synthetic row the summary builds for them.
            if (biller.Type == BillerType.Reminder)
            {
                bill = bills.FirstOrDefault();
            }
            else
            {
                bill = bills.FirstOrDefault(b => b.SubServiceId == sub.Id);
            }
            if (bill != null) bill.PropertyChanged += OnItemPropertyChanged;
        }

        private void PopulatePayment()
        {
            var payments = biller.Payments;
            if (payment != null) payment.PropertyChanged -= OnItemPropertyChanged;
            // Takes the first payment in collection order whose SubServiceId matches this row.
            payment = payments.FirstOrDefault(b => b.SubServiceId == sub.Id);
            if (payment != null) payment.PropertyChanged += OnItemPropertyChanged;
        }

        #region Event Handlers

        /// <summary>
        /// Shared by the biller, the sub-service and the held bill, balance and payment, so a
        /// change on any of them refreshes the whole row.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged();
        }

        private void OnBalancesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-matches before notifying, so bindings read the newly chosen item.
            PopulateBalance();
            OnPropertyChanged();
        }

        private void OnBillsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateBill();
            OnPropertyChanged();
        }

        private void OnPaymentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulatePayment();
            OnPropertyChanged();
        }

        private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Same forwarding as the summary: only Data changes are re-raised under
                // "BillerLogo".
                case nameof(Logo.Data):
                    OnPropertyChanged("BillerLogo");
                    break;
            }
        }

        #endregion
    }
}
