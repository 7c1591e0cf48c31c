using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Models.Core;

namespace Dorladex.Models
{
    /// <summary>
    /// A bill as the pay screens see it: its amounts and dates, the rules of its biller, and the
    /// sources it can be paid from. The sources are rebuilt when the user's accounts, coupons or
    /// billers change, which raises a change of AvailableAccounts. Dispose detaches the handlers
    /// added to the bill, the biller and those collections.
    /// </summary>
    public abstract class Payable : Model, IDisposable
    {
        private readonly AccountCollection accounts;
        private readonly CouponCollection coupons;
        private readonly BillerCollection billers;
        private readonly Biller biller;
        private readonly Bill bill;
        private readonly BillPaymentOptions options;
        private readonly Settings settings;
        private readonly BillerIssue openIssue;
        private readonly SubService subService;

        private ObservableCollection<PayableAccount> availableAccounts;
        private bool availableAccountsFilteredUnsupported;

        protected Payable(AccountCollection accounts, CouponCollection coupons, BillerCollection billers, Biller biller, Bill bill, BillPaymentOptions options, Settings settings, BillerIssue openIssue)
        {
            if (biller == null)
                throw new ArgumentNullException("biller");
            if (bill == null)
                throw new ArgumentNullException("bill");

            this.accounts = accounts;
            this.coupons = coupons;
            this.billers = billers;
            this.biller = biller;
            this.bill = bill;
            this.options = options ?? new BillPaymentOptions { ServiceId = biller.Id, BillId = bill.Id };
            this.settings = settings;
            this.openIssue = openIssue;
            this.subService = biller.GetSubServiceById(bill.SubServiceId);

            this.availableAccounts = new ObservableCollection<PayableAccount>();
            PopulateAvailableAccounts();

            this.bill.PropertyChanged += OnBillPropertyChanged;
            this.biller.PropertyChanged += OnBillerPropertyChanged;
            if (this.accounts != null)
                this.accounts.CollectionChanged += OnSourcesChanged;
            if (this.coupons != null)
                this.coupons.CollectionChanged += OnSourcesChanged;
            if (this.billers != null)
                this.billers.CollectionChanged += OnSourcesChanged;
        }

        /// <summary>
        /// True for a payable that has no bill due, which is paid against the sub-service's empty
        /// bill.
        /// </summary>
        public abstract bool Empty { get; }

        public string Id => bill.Id;

        public string BillerId => biller.Id;

        public string SubServiceId => bill.SubServiceId;

        public string RecordId => biller.RecordId;

        public string BillerDisplayName => biller.DisplayName;

        public BillerCategory BillerCategory => biller.Category;

        public string SubServiceDisplayName => subService?.DisplayName;

        /// <summary>
        /// The bill's own name, else its sub-service's, else the biller's.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(bill.DisplayName))
                    return bill.DisplayName;
                if (!string.IsNullOrEmpty(SubServiceDisplayName))
                    return SubServiceDisplayName;
                return BillerDisplayName;
            }
        }

        public DateTime? DueDate => Empty ? (DateTime?)null : bill.DueDate;

        public decimal? AmountDue => Empty ? (decimal?)null : bill.AmountDue;

        public decimal? MinimumDue => Empty ? null : bill.MinimumDue;

        public decimal? AmountPaid => bill.AmountPaid;

        public virtual decimal? PlannedAmount => bill.PlannedAmount;

        public virtual DateTime? PlannedDate => bill.PlannedDate;

        public DateTime? ScheduledDate => bill.ScheduledDate;

        public PaymentCollection Payments => bill.Payments;

        public bool Paid => !Empty && bill.IsPaid();

        public bool Scheduled => bill.Status == BillStatus.Scheduled || bill.Status == BillStatus.ScheduledAutomatic;

        public bool ScheduledAutomatic => bill.Status == BillStatus.ScheduledAutomatic;

        /// <summary>
        /// A bill still to be paid: not empty, paid, scheduled, dismissed or skipped.
        /// </summary>
        public bool Unpaid => !Empty && !Paid && !Scheduled && !bill.Dismissed && !bill.Skipped;

        /// <summary>
        /// An unpaid bill whose due date has passed.
        /// </summary>
        public bool PastDue => Unpaid && bill.DueDate.IsPast();

        public bool Unknown => bill.Status == BillStatus.Unknown;

        /// <summary>
        /// True once one of the bill's payments has been charged.
        /// </summary>
        public bool Charged => bill.Payments.Any(p => p.Status == PaymentStatus.Charged);

        public decimal? BalanceOutstanding => GetBalance()?.Outstanding;

        public DateTime BalanceSynced
        {
            get
            {
                var balance = GetBalance();
                return balance != null ? balance.Synced : DateTime.MinValue;
            }
        }

        /// <summary>
        /// The biller's smallest accepted payment, or null when it sets none.
        /// </summary>
        public decimal? MinimumPaymentAmount
        {
            get
            {
                var minimum = biller.Settings.MinimumPaymentAmount;
                return minimum > 0 ? minimum : (decimal?)null;
            }
        }

        public decimal? HardMaximumPaymentAmount => options.HardMaximumPaymentAmount;

        public DateTime? HardMaximumPaymentDate => options.HardMaximumPaymentDate;

        public bool LessThanDuePaymentAmountDisabled => biller.Settings.LessThanDuePaymentAmountDisabled;

        public bool MoreThanDuePaymentAmountDisabled => biller.Settings.MoreThanDuePaymentAmountDisabled;

        public bool VirtualCardPaymentAllowed => biller.Settings.VirtualCardPaymentAllowed;

        public bool ShowAutoPayUpsell => subService != null && subService.ShowAutoPayUpsell;

        /// <summary>
        /// The last moment, in UTC, at which a payment still reaches the biller by the due date:
        /// the biller's deadline hour on the due date, in Eastern time or in the device's time
        /// zone. Null without a due date or a deadline.
        /// </summary>
        public DateTime? PaymentDeadlineTime
        {
            get
            {
                var deadline = biller.Settings.PaymentDeadline;
                var hour = deadline.GetHour();
                if (hour == 0 || !DueDate.HasValue)
                    return null;

                var time = DueDate.Value.ToDisplayTime().Date.AddHours(hour);
                if (deadline.IsLocal())
                    return DateTime.SpecifyKind(time, DateTimeKind.Local).ToUniversalTime();
                return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), GetEasternTimeZone());
            }
        }

        public PayableAmount[] AvailableAmounts => options.AvailableAmounts ?? new PayableAmount[0];

        public PayableDate[] AvailableDates => options.AvailableDates ?? new PayableDate[0];

        /// <summary>
        /// The sources this bill can be paid from: the user's accounts that match a payment
        /// option, a row to add a new source for each such option, the bank billers for a biller
        /// option and the eligible coupons for a coupon option.
        /// </summary>
        public ObservableCollection<PayableAccount> AvailableAccounts => availableAccounts;

        public bool AvailableAccountsFilteredExternal => options.AvailableAccountsFilteredExternal;

        /// <summary>
        /// True when some of the user's accounts were left out because no payment option of this
        /// bill takes their kind.
        /// </summary>
        public bool AvailableAccountsFilteredUnsupported => availableAccountsFilteredUnsupported;

        /// <summary>
        /// The source to preselect: the account set for automatic payments of the sub-service,
        /// else the one of the biller's latest payment, else the first saved account on offer.
        /// The result is one of the AvailableAccounts instances, or null.
        /// </summary>
        public virtual PayableAccount GetDefaultAccount()
        {
            var accountId = subService?.AutoPayAccountId;
            if (string.IsNullOrEmpty(accountId))
            {
                accountId = biller.Payments
                    .Where(p => !string.IsNullOrEmpty(p.AccountId))
                    .OrderByDescending(p => p.PaidDate)
                    .Select(p => p.AccountId)
                    .FirstOrDefault();
            }
            var account = FindAvailableAccount(accountId);
            return account ?? availableAccounts.FirstOrDefault(a => a.Type == PayableAccountType.Account);
        }

        /// <summary>
        /// The user's accounts that earlier payments to this biller came from.
        /// </summary>
        public IEnumerable<Account> GetPreviouslyUsedAccounts()
        {
            if (accounts == null)
                return Enumerable.Empty<Account>();
            var usedIds = new HashSet<string>(biller.Payments.Where(p => !string.IsNullOrEmpty(p.AccountId)).Select(p => p.AccountId));
            return accounts.Where(a => usedIds.Contains(a.Id)).ToArray();
        }

        public void Dispose()
        {
            bill.PropertyChanged -= OnBillPropertyChanged;
            biller.PropertyChanged -= OnBillerPropertyChanged;
            if (accounts != null)
                accounts.CollectionChanged -= OnSourcesChanged;
            if (coupons != null)
                coupons.CollectionChanged -= OnSourcesChanged;
            if (billers != null)
                billers.CollectionChanged -= OnSourcesChanged;
            foreach (var account in availableAccounts)
                account.Dispose();
        }

        protected PayableAccount FindAvailableAccount(string accountId)
        {
            if (string.IsNullOrEmpty(accountId))
                return null;
            return availableAccounts.FirstOrDefault(a => a.AccountId == accountId);
        }

        private Balance GetBalance()
        {
            if (subService == null || string.IsNullOrEmpty(subService.BalanceId))
                return null;
            return biller.Balances.FirstOrDefault(b => b.Id == subService.BalanceId);
        }

        private void PopulateAvailableAccounts()
        {
            foreach (var account in availableAccounts)
                account.Dispose();
            availableAccounts.Clear();

            var paymentOptions = options.PaymentOptions ?? new PaymentOption[0];
            var accountOptions = paymentOptions.Where(o => o.Type != PaymentOptionType.Biller && o.Type != PaymentOptionType.Coupon).ToArray();
            var usableAccounts = accounts == null ? new Account[0] : accounts.Where(IsUsable).ToArray();

            foreach (var option in paymentOptions)
            {
                switch (option.Type)
                {
                    case PaymentOptionType.Biller:
                        if (billers != null)
                        {
                            foreach (var source in billers.Where(b => b.Category == BillerCategory.BankAccount && !b.Archived && b.Id != biller.Id))
                                availableAccounts.Add(new PayableAccount(bill, option, source, settings));
                        }
                        break;

                    case PaymentOptionType.Coupon:
                        if (coupons != null)
                        {
                            foreach (var coupon in coupons.Where(IsEligible))
                                availableAccounts.Add(new PayableAccount(bill, option, coupon, settings));
                        }
                        break;

                    default:
                        foreach (var account in usableAccounts.Where(a => Matches(a, option)))
                            availableAccounts.Add(new PayableAccount(bill, option, account, settings));
                        availableAccounts.Add(new PayableAccount(bill, option, settings));
                        break;
                }
            }

            var filtered = usableAccounts.Any(a => !accountOptions.Any(o => Matches(a, o)));
            if (availableAccountsFilteredUnsupported != filtered)
            {
                availableAccountsFilteredUnsupported = filtered;
                OnPropertyChanged("AvailableAccountsFilteredUnsupported");
            }
        }

        /// <summary>
        /// Hidden, closed and deleted accounts are never offered.
        /// </summary>
        private static bool IsUsable(Account account)
        {
            return !account.Hidden && account.Status != AccountStatus.Closed && account.Status != AccountStatus.Deleted;
        }

        /// <summary>
        /// An account matches an option when both pay the same way, a checking account for a
        /// bank option or a debit card for a debit card option.
        /// </summary>
        private static bool Matches(Account account, PaymentOption option)
        {
            return account.Subtype.ToPaymentType(account.FundingType) == option.Subtype.ToPaymentType(option.FundingType);
        }

        /// <summary>
        /// A coupon pays this bill while it is active, unexpired and lists the bill.
        /// </summary>
        private bool IsEligible(Coupon coupon)
        {
            return coupon.Status == CouponStatus.Active && !coupon.Expired
                && coupon.EligibleBills != null && coupon.EligibleBills.Any(b => b.BillId == bill.Id);
        }

        private static TimeZoneInfo GetEasternTimeZone()
        {
            foreach (var id in new[] { "America/New_York", "Eastern Standard Time" })
            {
                try
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(id);
                }
                catch (TimeZoneNotFoundException)
                {
                }
                catch (InvalidTimeZoneException)
                {
                }
            }
            return TimeZoneInfo.CreateCustomTimeZone("Eastern", TimeSpan.FromHours(-5), "Eastern", "Eastern");
        }

        private void OnSourcesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateAvailableAccounts();
            OnPropertyChanged("AvailableAccounts");
        }

        /// <summary>
        /// Most of this class reads through to the bill, so any change of the bill refreshes
        /// every binding.
        /// </summary>
        private void OnBillPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(string.Empty);
        }

        private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                case "Nickname":
                case "DisplayName":
                    OnPropertyChanged("BillerDisplayName");
                    OnPropertyChanged("DisplayName");
                    break;
                case "Category":
                    OnPropertyChanged("BillerCategory");
                    break;
                case "RecordId":
                    OnPropertyChanged("RecordId");
                    break;
            }
        }
    }
}
