/*
 * Combines a payment option with one source, either a stored account, a biller or a coupon, and
 * presents them as a single payable item with one set of properties. Each source-taking
 * constructor first runs the three-argument one, then stores its source and subscribes to that
 * source's PropertyChanged. Most properties check the account first, then the biller, then the
 * coupon, and fall back to the payment option or to a None or null value. The private handlers
 * turn source property names into this wrapper's property names and raise them again. Dispose
 * removes those handlers, so call it when the wrapper is dropped, or the source's event keeps it
 * referenced.
 */
using System;
using System.Linq;

namespace Dorladex.Models
{
    public class PayableAccount : Core.Model, IDisposable
    {
        private readonly Account account;
        private readonly Bill bill;

        private readonly Biller biller;
        private readonly Coupon coupon;
        private readonly PaymentOption option;
        private readonly Settings settings;

        /// <summary>
        /// Leaves account, biller and coupon all null, so an instance built here reports Type New,
        /// or Coupon when option.Type is Coupon.
        /// </summary>
        public PayableAccount(Bill bill, PaymentOption option, Settings settings)
        {
            this.bill = bill;
            this.option = option;
            this.settings = settings;
        }

        /// <summary>
        /// A null account is accepted and gives the same result as the three-argument constructor,
        /// with no handler attached.
        /// </summary>
        public PayableAccount(Bill bill, PaymentOption option, Account account, Settings settings) : this(
            bill, option, settings)
        {
            if (account != null)
            {
                this.account = account;
                this.account.PropertyChanged += OnAccountPropertyChanged;
            }
        }

        /// <summary>
        /// The biller's event is subscribed without a null check, so biller must not be null here.
        /// </summary>
        public PayableAccount(Bill bill, PaymentOption option, Biller biller, Settings settings) : this(bill, option,
            settings)
        {
            this.biller = biller;
            this.biller.PropertyChanged += OnBillerPropertyChanged;
        }

        /// <summary>
        /// As with the biller overload, coupon must not be null because its event is subscribed
        /// directly.
        /// </summary>
        public PayableAccount(Bill bill, PaymentOption option, Coupon coupon, Settings settings) : this(bill, option,
            settings)
        {
            this.coupon = coupon;
            this.coupon.PropertyChanged += OnCouponPropertyChanged;
        }

        public string AccountId => account?.Id;

        public string CouponId => coupon?.Id;

        public string CouponName => coupon?.Name;

        public string AccountHoldersName => account?.AccountHoldersName;

        public bool AccountHoldersNameSuspicious => (account != null) && account.AccountHoldersNameSuspicious;

        public string AccountName => account?.Name;

        public string AccountNickname => account?.Nickname;

        public string AccountNumber => account?.Number;

        /// <summary>
        /// Always read from the payment option, even when an account is present.
        /// </summary>
        public AccountSubtype AccountSubtype => option.Subtype;

        /// <summary>
        /// A biller always counts as a bank account, while a coupon-only or new item reports None.
        /// </summary>
        public AccountType AccountType
        {
            get
            {
                if (account != null)
                    return account.Type;

                if (biller != null)
                    return AccountType.Bank;

                return AccountType.None;
            }
        }

        public string Address1 => account?.Address1;

        public string Address2 => account?.Address2;

        /// <summary>
        /// For an account, the available amount wins and credit is used only when Available is
        /// null; for example, Available null and Credit 50 gives 50. A coupon gives its face
        /// amount.
        /// </summary>
        public decimal? Balance
        {
            get
            {
                if (account != null)
                    return account.Available ?? account.Credit;

                if (coupon != null)
                    return coupon.Amount;

                return null;
            }
        }

        public BalanceAge BalanceAge
        {
            get
            {
                if (account != null)
                    return account.GetBalanceAge();

                return BalanceAge.None;
            }
        }

        public bool BalanceAvailable => (account != null) && (account.SyncStatus == SyncStatus.Available);

        public string BalanceNickname => account?.BalanceNickname;

        public DateTime? BalanceSynced => account?.BalanceSynced;

        public SyncStatusCode BalanceSyncStatusCode
        {
            get
            {
                if (account != null)
                    return account.BalanceSyncStatusCode;

                return SyncStatusCode.None;
            }
        }

        public string CardNumber => account?.CardNumber;

        public string City => account?.City;

        /// <summary>
        /// The last fallback builds a name from the option's subtype and funding type, so a new
        /// item without any source still shows a label.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (account != null)
                    return account.DisplayName;

                if (biller != null)
                    return biller.DisplayName;

                if (coupon != null)
                    return coupon.Name;

                return option.Subtype.GetDisplayName(option.FundingType);
            }
        }

        public bool Expired => (account != null) && (account.Status == AccountStatus.Expired);

        public DateTime? ExpirationDate
        {
            get
            {
                if (account != null)
                    return account.ExpirationDate;

                if (coupon != null)
                    return coupon.Expiration;

                return null;
            }
        }

        /// <summary>
        /// An account's own funding type overrides the option's funding type.
        /// </summary>
        public AccountFundingType FundingType
        {
            get
            {
                if (account != null)
                    return account.FundingType;

                return option.FundingType;
            }
        }

        public bool Invalid => (account != null) && (account.Status == AccountStatus.Invalid);

        public bool Locked => (account != null) && (account.SyncStatus == SyncStatus.Locked);

        /// <summary>
        /// Uses the same account, biller, coupon, option order as DisplayName.
        /// </summary>
        public string LogoId
        {
            get
            {
                if (account != null)
                    return account.LogoId;

                if (biller != null)
                    return biller.LogoId;

                if (coupon != null)
                    return coupon.LogoId;

                return option.Subtype.GetLogoId(option.FundingType);
            }
        }

        public decimal? MaximumPaymentAmount => option?.MaximumPaymentAmount;

        public string Number => account?.Number;

        public bool Outage => (account != null) && (account.SyncStatus == SyncStatus.Outage);

        public AccountOwnerType OwnerType
        {
            get
            {
                if (account != null)
                    return account.OwnerType;

                return AccountOwnerType.None;
            }
        }

        /// <summary>
        /// A biller is always treated as partial; coupon and new items never are.
        /// </summary>
        public bool Partial
        {
            get
            {
                if (account != null)
                    return account.Status == AccountStatus.Partial;

                if (biller != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Unlike the other option-based members, this checks option for null and returns None in
        /// that case.
        /// </summary>
        public PaymentOptionType PaymentOptionType
        {
            get
            {
                if (option != null)
                    return option.Type;

                return PaymentOptionType.None;
            }
        }

        public bool ProofsInvalid => (account != null) && (account.SyncStatus == SyncStatus.ProofsInvalid);

        public bool ProofsMissing => (account != null) && (account.SyncStatus == SyncStatus.ProofsMissing);

        public string RecordId
        {
            get
            {
                if (account != null)
                    return account.RecordId;

                if (biller != null)
                    return biller.RecordId;

                return null;
            }
        }

        public bool Renamed => (account != null) && (account.Status == AccountStatus.Renamed);

        public string State => account?.State;

        public DateTime? TermsAccepted => account?.TermsAccepted;

        /// <summary>
        /// The order decides ties: an account beats a biller. Coupon is chosen from option.Type and
        /// not from the coupon field, so a coupon-built item whose option type is not Coupon
        /// reports New.
        /// </summary>
        public PayableAccountType Type
        {
            get
            {
                if (account != null)
                    return PayableAccountType.Account;

                if (biller != null)
                    return PayableAccountType.Biller;

                if (option.Type == PaymentOptionType.Coupon)
                    return PayableAccountType.Coupon;

                return PayableAccountType.New;
            }
        }

        public string ZipCode => account?.ZipCode;

        /// <summary>
        /// Finds the first fee that applies to the amount and the exact payment type derived from
        /// subtype and funding type, with a null amount treated as 0. If nothing matches, it tries
        /// once more with that type's primary type. It returns null when neither search matches,
        /// and the order of option.Fees decides between several matches.
        /// </summary>
        public Fee GetApplicableFee(decimal? amount)
        {
            Fee[] fees = option.Fees;
            RecordPaymentType paymentType = option.Subtype.ToPaymentType(option.FundingType);
            Fee fee = fees.FirstOrDefault(f => f.IsApplicable(amount.GetValueOrDefault(), paymentType));
            if ((fee == null))
            {
                var primaryType = paymentType.GetPrimaryType();
                fee = fees.FirstOrDefault(f => f.IsApplicable(amount.GetValueOrDefault(), primaryType));
            }

            return fee;
        }

        /// <summary>
        /// Returns true when more than one fee could apply to the exact payment type. The primary
        /// type is checked only when no exact-type fee exists, so a single exact match gives false
        /// even if the primary type has several fees.
        /// </summary>
        public bool HasVariableFees()
        {
            Fee[] fees = option.Fees;
            RecordPaymentType paymentType = option.Subtype.ToPaymentType(option.FundingType);
            Fee[] applicableFees = fees.Where(f => f.IsPotentiallyApplicable(paymentType)).ToArray();
            if (applicableFees.Count() > 1)
            {
                return true;
            }

            if (!applicableFees.Any())
            {
                var primaryType = paymentType.GetPrimaryType();
                if (fees.Where(f => f.IsPotentiallyApplicable(primaryType)).ToArray().Count() > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Precedence is fixed: Expired or Invalid status gives Error before any sync state is
        /// looked at, and then Locked, ProofsInvalid, Changing or ProofsMissing give Warning. After
        /// that, status Partial gives Success only when a card fee applies, and Renamed gives
        /// Warning. So Renamed plus Locked gives Warning from the sync check. Items without an
        /// account always give None.
        /// </summary>
        public PayableNoticeLevel GetLevel(decimal? amount)
        {
            if (account != null)
            {
                switch (account.Status)
                {
                    case AccountStatus.Expired:
                    case AccountStatus.Invalid:
                        return PayableNoticeLevel.Error;
                }

                switch (account.SyncStatus)
                {
                    case SyncStatus.Locked:
                    case SyncStatus.ProofsInvalid:
                    case SyncStatus.Changing:
                    case SyncStatus.ProofsMissing:
                        return PayableNoticeLevel.Warning;
                }

                switch (account.Status)
                {
                    case AccountStatus.Partial:
                        // A partial account whose fee is missing or not a card fee ends up at None
                        // through the break.
                        var fee = GetApplicableFee(amount);
                        if ((fee != null) && (fee.Type == FeeType.Card))
                            return PayableNoticeLevel.Success;
                        break;

                    case AccountStatus.Renamed:
                        return PayableNoticeLevel.Warning;
                }
            }

            return PayableNoticeLevel.None;
        }

        /// <summary>
        /// Detaches only the handlers that a constructor attached; calling it more than once just
        /// removes handlers that are already gone.
        /// </summary>
        public void Dispose()
        {
            if (account != null)
                account.PropertyChanged -= OnAccountPropertyChanged;

            if (biller != null)
                biller.PropertyChanged -= OnBillerPropertyChanged;

            if (coupon != null)
                coupon.PropertyChanged -= OnCouponPropertyChanged;
        }

        /// <summary>
        /// Maps account property names to wrapper names and ignores names it does not list. Both
        /// Available and Credit feed Balance, and BalanceAge is raised for both BalanceSynced and
        /// BalanceSyncThresholds.
        /// </summary>
        private void OnAccountPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AccountHoldersNameSuspicious":
                    OnPropertyChanged("AccountHoldersNameSuspicious");
                    return;

                case "Available":
                case "Credit":
                    OnPropertyChanged("Balance");
                    return;

                case "BalanceNickname":
                    OnPropertyChanged("BalanceNickname");
                    return;

                case "BalanceSynced":
                    OnPropertyChanged("BalanceAge");
                    OnPropertyChanged("BalanceSynced");
                    return;

                case "BalanceSyncStatusCode":
                    OnPropertyChanged("BalanceSyncStatusCode");
                    return;

                case "BalanceSyncThresholds":
                    OnPropertyChanged("BalanceAge");
                    return;

                case "CardNumber":
                    OnPropertyChanged("CardNumber");
                    return;

                case "DisplayName":
                    OnPropertyChanged("DisplayName");
                    return;

                case "ExpirationDate":
                    OnPropertyChanged("ExpirationDate");
                    return;

                case "Id":
                    OnPropertyChanged("AccountId");
                    return;

                case "LogoId":
                    OnPropertyChanged("LogoId");
                    return;

                case "Name":
                    OnPropertyChanged("AccountName");
                    return;

                case "Nickname":
                    OnPropertyChanged("AccountNickname");
                    return;

                // AccountNumber and Number both read account.Number, so both are raised.
                case "Number":
                    OnPropertyChanged("AccountNumber");
                    OnPropertyChanged("Number");
                    return;

                case "RecordId":
                    OnPropertyChanged("RecordId");
                    return;

                // Status feeds four flags, so all of them are raised again, whichever one changed.
                case "Status":
                    OnPropertyChanged("Expired");
                    OnPropertyChanged("Invalid");
                    OnPropertyChanged("Partial");
                    OnPropertyChanged("Renamed");
                    return;

                case "Subtype":
                    OnPropertyChanged("AccountSubtype");
                    return;

                // SyncStatus feeds five flags, so all of them are raised again together.
                case "SyncStatus":
                    OnPropertyChanged("BalanceAvailable");
                    OnPropertyChanged("Locked");
                    OnPropertyChanged("Outage");
                    OnPropertyChanged("ProofsInvalid");
                    OnPropertyChanged("ProofsMissing");
                    return;

                case "TermsAccepted":
                    OnPropertyChanged("TermsAccepted");
                    return;

                case "Type":
                    OnPropertyChanged("AccountType");
                    return;
            }
        }

        /// <summary>
        /// A biller only affects the three properties where it sits in the fallback order.
        /// </summary>
        private void OnBillerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DisplayName":
                    OnPropertyChanged("DisplayName");
                    return;

                case "LogoId":
                    OnPropertyChanged("LogoId");
                    return;

                case "RecordId":
                    OnPropertyChanged("RecordId");
                    return;
            }
        }

        /// <summary>
        /// A coupon's Name is raised as DisplayName because DisplayName falls back to coupon.Name,
        /// and Expiration is raised as ExpirationDate.
        /// </summary>
        private void OnCouponPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Expiration":
                    OnPropertyChanged("ExpirationDate");
                    return;

                case "Name":
                    OnPropertyChanged("DisplayName");
                    return;

                case "LogoId":
                    OnPropertyChanged("LogoId");
                    return;
            }
        }
    }
}
