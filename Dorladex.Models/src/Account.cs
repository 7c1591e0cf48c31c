/*
 * A change-notifying model of one user account, holding the server's fields plus lazily created
 * balance and contact collections. Each property setter raises OnPropertyChanged only when the new
 * value differs from the stored one, and Name and Nickname also raise DisplayName because that
 * property is derived from them. Static validators check user-entered text and report through an
 * out parameter: null on success, otherwise a message taken from Strings. Merge copies a server
 * update into the instance inside a change tracker and reports whether anything moved. Clone,
 * equality and ordering are built on top of it.
 */
using System;
using System.Linq;
using Dorladex.Models.Core;
using Dorladex.Models.Resources;

namespace Dorladex.Models
{
    /// <summary>
    /// A bank or card account of the user, entered by hand or found through a biller's sync.
    /// Equality uses Id only; CompareTo puts visible accounts first, then orders by display name.
    /// </summary>
    public class Account : Model, IComparable<Account>, IEquatable<Account>, IMergeable<Account>, ICloneable<Account>
    {
        private string id;
        private string serviceId;
        private string recordId;
        private string logoId;
        private AccountType type;
        private AccountSubtype subtype;
        private AccountFundingType fundingType;
        private AccountOwnerType ownerType;
        private AccountStatus status;
        private SyncStatus syncStatus;
        private string name;
        private string nickname;
        private string number;
        private string notice;
        private string balanceName;
        private string balanceNickname;
        private bool balanceNameUnverified;
        private DateTime? balanceSynced;
        private SyncStatusCode balanceSyncStatusCode;
        private decimal? available;
        private decimal? outstanding;
        private decimal? credit;
        private string accountHoldersName;
        private bool accountHoldersNameSuspicious;
        private string accountNumber;
        private string routingNumber;
        private string cardNumber;
        private string cardholdersName;
        private DateTime expirationDate;
        private string address1;
        private string address2;
        private string city;
        private string state;
        private string zipCode;
        /// <summary>
        /// Candidate record ids for a synced account. The getter never returns null, and this field
        /// is assigned without raising a change notification.
        /// </summary>
        private string[] possibleRecordIds;
        private int proofsValidCount;
        private int proofsValidTotal;
        private DateTime? termsAccepted;
        private bool read;
        private bool hidden;
        private bool detailed;
        private DateTime updated;
        /// <summary>
        /// Both collections stay null until first read through their properties, so an account that
        /// never touches them allocates nothing.
        /// </summary>
        private BalanceCollection balances;
        private ContactCollection contacts;

        public Account()
        {
        }

        public string Id
        {
            get { return id; }
            set
            {
                // The guard means that assigning an equal value raises nothing, so Merge can
                // assign every field and only the fields that really differ fire a notification.
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        public string ServiceId
        {
            get { return serviceId; }
            set
            {
                if (serviceId != value)
                {
                    serviceId = value;
                    OnPropertyChanged("ServiceId");
                }
            }
        }

        public string RecordId
        {
            get { return recordId; }
            set
            {
                if (recordId != value)
                {
                    recordId = value;
                    OnPropertyChanged("RecordId");
                }
            }
        }

        public string LogoId
        {
            get { return logoId; }
            set
            {
                if (logoId != value)
                {
                    logoId = value;
                    OnPropertyChanged("LogoId");
                }
            }
        }

        public AccountType Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public AccountSubtype Subtype
        {
            get { return subtype; }
            set
            {
                if (subtype != value)
                {
                    subtype = value;
                    OnPropertyChanged("Subtype");
                }
            }
        }

        public AccountFundingType FundingType
        {
            get { return fundingType; }
            set
            {
                if (fundingType != value)
                {
                    fundingType = value;
                    OnPropertyChanged("FundingType");
                }
            }
        }

        public AccountOwnerType OwnerType
        {
            get { return ownerType; }
            set
            {
                if (ownerType != value)
                {
                    ownerType = value;
                    OnPropertyChanged("OwnerType");
                }
            }
        }

        public AccountStatus Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public SyncStatus SyncStatus
        {
            get { return syncStatus; }
            set
            {
                if (syncStatus != value)
                {
                    syncStatus = value;
                    OnPropertyChanged("SyncStatus");
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // DisplayName is also raised here because it falls back to Name whenever Nickname
                // is blank.
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string Nickname
        {
            get { return nickname; }
            set
            {
                if (nickname != value)
                {
                    nickname = value;
                    OnPropertyChanged("Nickname");
                    // A nickname change can switch DisplayName between the nickname and the name,
                    // so both notifications are needed.
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                if (number != value)
                {
                    number = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        public string Notice
        {
            get { return notice; }
            set
            {
                if (notice != value)
                {
                    notice = value;
                    OnPropertyChanged("Notice");
                }
            }
        }

        public string BalanceName
        {
            get { return balanceName; }
            set
            {
                if (balanceName != value)
                {
                    balanceName = value;
                    OnPropertyChanged("BalanceName");
                }
            }
        }

        public string BalanceNickname
        {
            get { return balanceNickname; }
            set
            {
                if (balanceNickname != value)
                {
                    balanceNickname = value;
                    OnPropertyChanged("BalanceNickname");
                }
            }
        }

        public bool BalanceNameUnverified
        {
            get { return balanceNameUnverified; }
            set
            {
                if (balanceNameUnverified != value)
                {
                    balanceNameUnverified = value;
                    OnPropertyChanged("BalanceNameUnverified");
                }
            }
        }

        public DateTime? BalanceSynced
        {
            get { return balanceSynced; }
            set
            {
                if (balanceSynced != value)
                {
                    balanceSynced = value;
                    OnPropertyChanged("BalanceSynced");
                }
            }
        }

        public SyncStatusCode BalanceSyncStatusCode
        {
            get { return balanceSyncStatusCode; }
            set
            {
                if (balanceSyncStatusCode != value)
                {
                    balanceSyncStatusCode = value;
                    OnPropertyChanged("BalanceSyncStatusCode");
                }
            }
        }

        public decimal? Available
        {
            get { return available; }
            set
            {
                if (available != value)
                {
                    available = value;
                    OnPropertyChanged("Available");
                }
            }
        }

        public decimal? Outstanding
        {
            get { return outstanding; }
            set
            {
                if (outstanding != value)
                {
                    outstanding = value;
                    OnPropertyChanged("Outstanding");
                }
            }
        }

        public decimal? Credit
        {
            get { return credit; }
            set
            {
                if (credit != value)
                {
                    credit = value;
                    OnPropertyChanged("Credit");
                }
            }
        }

        public string AccountHoldersName
        {
            get { return accountHoldersName; }
            set
            {
                if (accountHoldersName != value)
                {
                    accountHoldersName = value;
                    OnPropertyChanged("AccountHoldersName");
                }
            }
        }

        public bool AccountHoldersNameSuspicious
        {
            get { return accountHoldersNameSuspicious; }
            set
            {
                if (accountHoldersNameSuspicious != value)
                {
                    accountHoldersNameSuspicious = value;
                    OnPropertyChanged("AccountHoldersNameSuspicious");
                }
            }
        }

        public string AccountNumber
        {
            get { return accountNumber; }
            set
            {
                if (accountNumber != value)
                {
                    accountNumber = value;
                    OnPropertyChanged("AccountNumber");
                }
            }
        }

        public string RoutingNumber
        {
            get { return routingNumber; }
            set
            {
                if (routingNumber != value)
                {
                    routingNumber = value;
                    OnPropertyChanged("RoutingNumber");
                }
            }
        }

        public string CardNumber
        {
            get { return cardNumber; }
            set
            {
                if (cardNumber != value)
                {
                    cardNumber = value;
                    OnPropertyChanged("CardNumber");
                }
            }
        }

        public string CardholdersName
        {
            get { return cardholdersName; }
            set
            {
                if (cardholdersName != value)
                {
                    cardholdersName = value;
                    OnPropertyChanged("CardholdersName");
                }
            }
        }

        public DateTime ExpirationDate
        {
            get { return expirationDate; }
            set
            {
                if (expirationDate != value)
                {
                    expirationDate = value;
                    OnPropertyChanged("ExpirationDate");
                }
            }
        }

        public string Address1
        {
            get { return address1; }
            set
            {
                if (address1 != value)
                {
                    address1 = value;
                    OnPropertyChanged("Address1");
                }
            }
        }

        public string Address2
        {
            get { return address2; }
            set
            {
                if (address2 != value)
                {
                    address2 = value;
                    OnPropertyChanged("Address2");
                }
            }
        }

        public string City
        {
            get { return city; }
            set
            {
                if (city != value)
                {
                    city = value;
                    OnPropertyChanged("City");
                }
            }
        }

        public string State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public string ZipCode
        {
            get { return zipCode; }
            set
            {
                if (zipCode != value)
                {
                    zipCode = value;
                    OnPropertyChanged("ZipCode");
                }
            }
        }

        /// <summary>
        /// Records that this account may belong to, for an account found through a sync.
        /// </summary>
        public string[] PossibleRecordIds
        {
            // The getter turns a null into an empty array and stores it, so callers can enumerate
            // without a null check even after the setter was given null.
            get
            {
                if (possibleRecordIds == null)
                    possibleRecordIds = new string[0];
                return possibleRecordIds;
            }
            set
            {
                // The setter stores the array reference as given and raises no notification,
                // unlike the scalar properties.
                possibleRecordIds = value;
            }
        }

        public int ProofsValidCount
        {
            get { return proofsValidCount; }
            set
            {
                if (proofsValidCount != value)
                {
                    proofsValidCount = value;
                    OnPropertyChanged("ProofsValidCount");
                }
            }
        }

        public int ProofsValidTotal
        {
            get { return proofsValidTotal; }
            set
            {
                if (proofsValidTotal != value)
                {
                    proofsValidTotal = value;
                    OnPropertyChanged("ProofsValidTotal");
                }
            }
        }

        public DateTime? TermsAccepted
        {
            get { return termsAccepted; }
            set
            {
                if (termsAccepted != value)
                {
                    termsAccepted = value;
                    OnPropertyChanged("TermsAccepted");
                }
            }
        }

        public bool Read
        {
            get { return read; }
            set
            {
                if (read != value)
                {
                    read = value;
                    OnPropertyChanged("Read");
                }
            }
        }

        public bool Hidden
        {
            get { return hidden; }
            set
            {
                if (hidden != value)
                {
                    hidden = value;
                    OnPropertyChanged("Hidden");
                }
            }
        }

        public bool Detailed
        {
            get { return detailed; }
            set
            {
                if (detailed != value)
                {
                    detailed = value;
                    OnPropertyChanged("Detailed");
                }
            }
        }

        public DateTime Updated
        {
            get { return updated; }
            set
            {
                if (updated != value)
                {
                    updated = value;
                    OnPropertyChanged("Updated");
                }
            }
        }

        public BalanceCollection Balances
        {
            // The getter creates an empty collection on first read, and again after the setter was
            // given null. Merge relies on this when it calls Balances.Merge.
            get
            {
                if (balances == null)
                    balances = new BalanceCollection();
                return balances;
            }
            set
            {
                balances = value;
            }
        }

        public ContactCollection Contacts
        {
            get
            {
                // The getter creates the collection lazily, just as Balances does.
                if (contacts == null)
                    contacts = new ContactCollection();
                return contacts;
            }
            set
            {
                contacts = value;
            }
        }

        /// <summary>
        /// IsCountValid checks against this limit, and a count equal to it still passes.
        /// </summary>
        public static int MaxAccounts
        {
            get { return 100; }
        }

        public static int MaxNicknameLength
        {
            get { return 64; }
        }

        public static int MaxAccountHoldersNameLength
        {
            get { return 64; }
        }

        public static int MaxCardholdersNameLength
        {
            get { return 64; }
        }

        public static int MaxAccountNumberLength
        {
            // These lengths are measured after RemoveSeparators in the validators, so "1234-5678"
            // counts as 8 characters, not 9.
            get { return 17; }
        }

        public static int MaxRoutingNumberLength
        {
            get { return 9; }
        }

        public static int MaxCardNumberLength
        {
            get { return 19; }
        }

        public static int MaxAddress1Length
        {
            get { return 64; }
        }

        public static int MaxAddress2Length
        {
            get { return 64; }
        }

        public static int MaxCityLength
        {
            get { return 64; }
        }

        /// <summary>
        /// Room for a ZIP+4 code such as 12345-6789.
        /// </summary>
        public static int MaxZipCodeLength
        {
            get { return 10; }
        }

        /// <summary>
        /// Nickname wins unless it is null, empty or whitespace, so a blank nickname shows the
        /// account name instead.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // IsNullOrWhiteSpace means a nickname of "   " yields Name. If both are null, the
                // result is null.
                if (!string.IsNullOrWhiteSpace(nickname))
                    return nickname;
                return name;
            }
        }

        public static bool IsCountValid(int count, out string message)
        {
            // Only counts above the limit fail. A count of 100 passes and 101 fails, and zero or
            // negative counts also pass.
            if (count > Account.MaxAccounts)
            {
                message = Strings.AccountTooMany;
                return false;
            }
            message = null;
            return true;
        }

        public static bool IsNicknameValid(string nickname, out string message)
        {
            // The nickname is trimmed before measuring, so surrounding spaces don't count toward
            // the 64. A null or empty nickname is valid because a nickname is optional.
            nickname = (nickname ?? string.Empty).Trim();
            if (nickname.Length > Account.MaxNicknameLength)
            {
                message = Strings.NicknameTooLong;
                return false;
            }
            message = null;
            return true;
        }

        public static bool IsAccountHoldersNameValid(string value, out string message)
        {
            // This delegates to IsRequiredTextValid, which trims the text and then rejects empty
            // or over-length values with the matching message.
            return IsRequiredTextValid(value, MaxAccountHoldersNameLength, Strings.AccountHoldersNameEmpty, Strings.AccountHoldersNameTooLong, out message);
        }

        public static bool IsCardholdersNameValid(string value, out string message)
        {
            return IsRequiredTextValid(value, MaxCardholdersNameLength, Strings.CardholdersNameEmpty, Strings.CardholdersNameTooLong, out message);
        }

        public static bool IsAddress1Valid(string value, out string message)
        {
            return IsRequiredTextValid(value, MaxAddress1Length, Strings.Address1Empty, Strings.Address1TooLong, out message);
        }

        /// <summary>
        /// The second address line is optional; only its length is checked.
        /// </summary>
        public static bool IsAddress2Valid(string value, out string message)
        {
            // Null or blank input is accepted here, unlike IsRequiredTextValid, which rejects it
            // as empty.
            if ((value ?? string.Empty).Trim().Length > MaxAddress2Length)
            {
                message = Strings.Address2TooLong;
                return false;
            }
            message = null;
            return true;
        }

        public static bool IsCityValid(string value, out string message)
        {
            return IsRequiredTextValid(value, MaxCityLength, Strings.CityEmpty, Strings.CityTooLong, out message);
        }

        /// <summary>
        /// Five digits, optionally followed by a dash and four more.
        /// </summary>
        public static bool IsZipCodeValid(string value, out string message)
        {
            // The emptiness check comes before the pattern so that blank input gets the
            // ZipCodeEmpty message rather than ZipCodeInvalid.
            value = (value ?? string.Empty).Trim();
            if (value.Length == 0)
            {
                message = Strings.ZipCodeEmpty;
                return false;
            }
            // The pattern is anchored at both ends. "12345" and "12345-6789" match, while
            // "123456789" (no dash) and "12345-" do not.
            if (!RegexUtility.IsMatch(value, @"^\d{5}(-\d{4})?$"))
            {
                message = Strings.ZipCodeInvalid;
                return false;
            }
            message = null;
            return true;
        }

        public static bool IsRoutingNumberValid(string value, out string message)
        {
            // The Models. prefix is needed because inside this class the bare name RoutingNumber
            // binds to the string property of that name, not to the RoutingNumber type.
            return Models.RoutingNumber.IsRoutingNumberValid(value, out message);
        }

        /// <summary>
        /// Digits only, from 4 up to the maximum length; spaces are ignored.
        /// </summary>
        public static bool IsAccountNumberValid(string value, out string message)
        {
            // RemoveSeparators strips whitespace and hyphens and maps null to an empty string, so
            // "1234 5678" is checked as "12345678".
            value = RemoveSeparators(value);
            if (value.Length == 0)
            {
                message = Strings.AccountNumberEmpty;
                return false;
            }
            // Short-circuit order keeps the checks cheap: length first, then the digit scan. "123"
            // fails for being under 4, and eighteen digits fail the 17 maximum.
            if (value.Length < 4 || value.Length > MaxAccountNumberLength || !value.All(char.IsDigit))
            {
                message = Strings.AccountNumberInvalid;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// 12 to 19 digits that pass the Luhn check; spaces and dashes are ignored.
        /// </summary>
        public static bool IsCardNumberValid(string value, out string message)
        {
            // Separators are removed first, so "4111-1111 1111 1111" is checked as sixteen digits.
            value = RemoveSeparators(value);
            if (value.Length == 0)
            {
                message = Strings.CardNumberEmpty;
                return false;
            }
            // The digit test must run before IsLuhnValid, which assumes every character is a digit
            // when it subtracts '0'. The || chain stops before IsLuhnValid on any non-digit.
            if (value.Length < 12 || value.Length > MaxCardNumberLength || !value.All(char.IsDigit) || !IsLuhnValid(value))
            {
                message = Strings.CardNumberInvalid;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// Three or four digits, when the card is not known.
        /// </summary>
        public static bool IsSecurityCodeValid(string value, out string message)
        {
            // Null becomes empty and surrounding spaces are trimmed, so " 123 " passes as three
            // digits.
            value = (value ?? string.Empty).Trim();
            if (value.Length == 0)
            {
                message = Strings.SecurityCodeEmpty;
                return false;
            }
            if (value.Length < 3 || value.Length > 4 || !value.All(char.IsDigit))
            {
                message = Strings.SecurityCodeInvalid;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// Checks the code against the card it belongs to: four digits for American Express
        /// (numbers starting 34 or 37), three for the others.
        /// </summary>
        public static bool IsSecurityCodeValid(string value, string cardNumber, out string message)
        {
            // When this generic check passes, value is known to be non-null, so the Trim call
            // below cannot meet a null.
            if (!IsSecurityCodeValid(value, out message))
                return false;

            // The card-specific length applies only when a card number is present after separators
            // are removed. With no card number, any 3- or 4-digit code passed above is kept. For
            // card "3782 822463 10005", 4 digits are required and "123" fails.
            if (RemoveSeparators(cardNumber).Length > 0 && value.Trim().Length != GetSecurityCodeMaxLength(cardNumber))
            {
                message = Strings.SecurityCodeInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the code against the card's subtype: four digits for American Express, three for
        /// the others.
        /// </summary>
        public static bool IsSecurityCodeValid(string value, AccountSubtype subtype, out string message)
        {
            if (!IsSecurityCodeValid(value, out message))
                return false;

            // There is no empty-card escape here. The code length must equal the subtype's length,
            // so an Unknown subtype accepts "123" but rejects "1234".
            if (value.Trim().Length != GetSecurityCodeMaxLength(subtype))
            {
                message = Strings.SecurityCodeInvalid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the prefix decides the result: "371449635398431" gives 4 and "4111111111111111"
        /// gives 3. Separators are removed first, so "37-..." is also recognised.
        /// </summary>
        public static int GetSecurityCodeMaxLength(string cardNumber)
        {
            var number = RemoveSeparators(cardNumber);
            // Any number not starting 34 or 37 maps to AccountSubtype.Unknown, which falls to the
            // default branch below.
            return GetSecurityCodeMaxLength((number.StartsWith("34") || number.StartsWith("37")) ? AccountSubtype.AmericanExpress : AccountSubtype.Unknown);
        }

        public static int GetSecurityCodeMaxLength(AccountSubtype subtype)
        {
            // Two subtypes map to the 4-digit rule and every other subtype gets 3. The validators
            // above treat this value as the exact required length.
            switch (subtype)
            {
                case AccountSubtype.AmericanExpress:
                case AccountSubtype.CreditCardAmex:
                    return 4;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// A holder's name that reads like a company, such as "Acme Supply LLC" or "Smith and Sons
        /// Inc.".
        /// </summary>
        public static bool IsAccountHoldersNameBusiness(string name)
        {
            // Null, empty or whitespace names are never classed as a business, so the regex is
            // never run on them.
            if (string.IsNullOrWhiteSpace(name))
                return false;
            // The \b boundaries make each suffix match only as a whole word, case-insensitively.
            // "Acme LLC" and "Grace Church" match, while "Colby Smith" does not, because "co" sits
            // inside a longer word.
            return RegexUtility.IsMatchCaseInsensitive(name, @"\b(llc|l\.l\.c|inc|incorporated|corp|corporation|co|company|ltd|limited|llp|lp|pllc|pc|plc|partners|partnership|group|holdings|enterprises|associates|trust|foundation|church|dba)\b\.?");
        }

        /// <summary>
        /// A holder's name that names two people, such as "John and Jane Smith" or "J. Smith &amp;
        /// M. Jones".
        /// </summary>
        public static bool IsAccountHoldersNameJoint(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return false;
            // The spaces around and/or keep names such as "Sandra Orwell" from matching. Any
            // single &, +, / or comma is enough, so "Smith, John" also matches.
            return RegexUtility.IsMatchCaseInsensitive(name, @"(\s(and|or)\s|&|\+|/|,)");
        }

        /// <summary>
        /// How old the balance is: None when it never synced, then Fresh within a day, Soon within
        /// three days, Warning within a week and Stale after that.
        /// </summary>
        public BalanceAge GetBalanceAge()
        {
            return GetBalanceAge(balanceSynced);
        }

        /// <summary>
        /// This is internal and static so the age rules can be run on any timestamp, not only this
        /// account's field.
        /// </summary>
        internal static BalanceAge GetBalanceAge(DateTime? synced)
        {
            // A missing timestamp and one that IsEmpty reports as empty both mean the balance
            // never synced.
            if (!synced.HasValue || synced.Value.IsEmpty())
                return BalanceAge.None;

            // Only Local values are converted. Utc and Unspecified values are used as they are,
            // which means they are taken as already UTC before subtracting from UtcNow.
            var synchronized = synced.Value.Kind == DateTimeKind.Local ? synced.Value.ToUniversalTime() : synced.Value;
            var age = DateTime.UtcNow - synchronized;
            // The bounds are strict. An age of 2 days gives Soon, exactly 3 days gives Warning,
            // and 10 days gives Stale. A synced time in the future gives a negative age, which is
            // Fresh.
            if (age < TimeSpan.FromDays(1))
                return BalanceAge.Fresh;
            if (age < TimeSpan.FromDays(3))
                return BalanceAge.Soon;
            if (age < TimeSpan.FromDays(7))
                return BalanceAge.Warning;
            return BalanceAge.Stale;
        }

        public bool GetIsSyncInProgress()
        {
            // The decision is delegated to Biller's shared rule, applied to this account's own
            // sync status.
            return Biller.IsSyncInProgress(syncStatus);
        }

        public string GetWebsiteUrl()
        {
            // This reads the field rather than the property so that no empty collection is created
            // just to answer. The result is the value of the first ViewWebsite contact, or null if
            // there is none.
            if (contacts != null)
                return contacts.Where(c => c.Type == ContactType.ViewWebsite).Select(c => c.Value).FirstOrDefault();
            return null;
        }

        /// <summary>
        /// Two different accounts of the same type can be linked when exactly one of them is a
        /// partial account, one found through a sync that the user has not confirmed.
        /// </summary>
        public bool CanLink(Account other)
        {
            // Comparing Id as well as the reference stops an account from linking with a separate
            // copy of itself, such as a Clone.
            if (other == null || ReferenceEquals(other, this) || other.Id == Id)
                return false;
            if (other.Type != Type)
                return false;
            // The inequality is an exclusive or. If A is Partial and B is Active, the result is
            // true. If both are Partial, or neither is, the result is false.
            return (Status == AccountStatus.Partial) != (other.Status == AccountStatus.Partial);
        }

        /// <summary>
        /// Hidden accounts sort after visible ones, then by display name ignoring leading
        /// articles, then by Id. A null other sorts before this one.
        /// </summary>
        public int CompareTo(Account other)
        {
            // Returning 1 places any non-null account after a null one in a sort.
            if (other == null)
                return 1;

            // A hidden account compares greater, so visible accounts come first whatever their
            // names.
            if (Hidden != other.Hidden)
                return Hidden ? 1 : -1;

            // The inequality test is an exact ordinal comparison, so names that differ only in
            // case still go to CompareToIgnoreArticle. Nulls are replaced with empty strings
            // before comparing.
            if (DisplayName != other.DisplayName)
                return (DisplayName ?? string.Empty).CompareToIgnoreArticle(other.DisplayName ?? string.Empty);

            // Ordinal comparison of Id gives a stable tiebreak when two accounts share a display
            // name.
            return string.CompareOrdinal(Id, other.Id);
        }

        public bool Equals(Account other)
        {
            // Only Id is compared. Two instances with the same Id but different balances or names
            // are equal, and two accounts whose Ids are both null are also equal.
            if (other == null)
                return false;
            return string.Equals(Id, other.Id);
        }

        public Account Clone()
        {
            // The clone is filled through Merge, so it receives balances, contacts and proof
            // counts only when the source is Detailed. PossibleRecordIds is assigned by reference,
            // so the clone and the source share one array.
            var clone = new Account();
            clone.Merge(this);
            return clone;
        }

        /// <summary>
        /// Applies a server update and returns true when anything changed. Balances and contacts
        /// are only taken from detailed updates.
        /// </summary>
        public bool Merge(Account update)
        {
            // A null update is a caller error, so the method throws instead of reporting no
            // change.
            if (update == null)
                throw new ArgumentNullException("update");

            bool changed = false;

            // Balances and contacts are merged into this account's own collections before the
            // tracker is opened. Their result feeds changed directly instead of through the
            // tracker count.
            if (update.Detailed)
            {
                if (this.Balances.Merge(update.Balances))
                    changed = true;
                if (this.Contacts.Merge(update.Contacts))
                    changed = true;
            }

            // The tracker spans all the property assignments. Its ChangeCount is read at the end
            // of the block before the using statement disposes it.
            using (var tracker = this.GetTracker())
            {
                // Id is overwritten like any other field, so merging an update for a different
                // account turns this instance into that account.
                this.Id = update.Id;
                this.ServiceId = update.ServiceId;
                this.RecordId = update.RecordId;
                this.LogoId = update.LogoId;
                this.Type = update.Type;
                this.Subtype = update.Subtype;
                this.FundingType = update.FundingType;
                this.OwnerType = update.OwnerType;
                this.Status = update.Status;
                this.SyncStatus = update.SyncStatus;
                this.Name = update.Name;
                this.Nickname = update.Nickname;
                this.Number = update.Number;
                this.Notice = update.Notice;
                this.BalanceName = update.BalanceName;
                this.BalanceNickname = update.BalanceNickname;
                this.BalanceNameUnverified = update.BalanceNameUnverified;
                this.BalanceSynced = update.BalanceSynced;
                this.BalanceSyncStatusCode = update.BalanceSyncStatusCode;
                this.Available = update.Available;
                this.Outstanding = update.Outstanding;
                this.Credit = update.Credit;
                this.AccountHoldersName = update.AccountHoldersName;
                this.AccountHoldersNameSuspicious = update.AccountHoldersNameSuspicious;
                this.AccountNumber = update.AccountNumber;
                this.RoutingNumber = update.RoutingNumber;
                this.CardNumber = update.CardNumber;
                this.CardholdersName = update.CardholdersName;
                this.ExpirationDate = update.ExpirationDate;
                this.Address1 = update.Address1;
                this.Address2 = update.Address2;
                this.City = update.City;
                this.State = update.State;
                this.ZipCode = update.ZipCode;
                // update.PossibleRecordIds never returns null because its getter lazily creates an
                // empty array. This setter raises no notification.
                this.PossibleRecordIds = update.PossibleRecordIds;
                this.TermsAccepted = update.TermsAccepted;
                this.Read = update.Read;
                this.Hidden = update.Hidden;
                this.Updated = update.Updated;

                // Detailed only moves from false to true. A later summary update cannot clear it,
                // although it does overwrite the summary fields above.
                this.Detailed = this.Detailed || update.Detailed;
                // The proof counts are taken only from detailed updates, so a summary update
                // leaves the earlier values in place.
                if (update.Detailed)
                {
                    this.ProofsValidCount = update.ProofsValidCount;
                    this.ProofsValidTotal = update.ProofsValidTotal;
                }

                // Using |= keeps a true result from the collection merges even when no property
                // changed.
                changed |= (tracker.ChangeCount > 0);
            }

            return changed;
        }

        /// <summary>
        /// This is the shared rule for required text: trim, then reject an empty result, then
        /// reject text over maxLength. "  abc  " is measured as 3, and "   " fails as empty.
        /// </summary>
        private static bool IsRequiredTextValid(string value, int maxLength, string emptyMessage, string tooLongMessage, out string message)
        {
            value = (value ?? string.Empty).Trim();
            if (value.Length == 0)
            {
                message = emptyMessage;
                return false;
            }
            if (value.Length > maxLength)
            {
                message = tooLongMessage;
                return false;
            }
            message = null;
            return true;
        }

        private static string RemoveSeparators(string value)
        {
            // Every whitespace character and every hyphen is dropped, and null becomes an empty
            // string. "4111-1111 1111 1111" becomes "4111111111111111".
            return new string((value ?? string.Empty).Where(c => !char.IsWhiteSpace(c) && c != '-').ToArray());
        }

        /// <summary>
        /// Luhn check: doubling every second digit from the right, the digit sum must end in 0.
        /// </summary>
        private static bool IsLuhnValid(string digits)
        {
            // The walk goes from the last digit. The rightmost digit is added as is, the next is
            // doubled, and the pattern alternates from there.
            int sum = 0;
            bool doubled = false;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                // The caller has already checked that every character is a digit, so subtracting
                // '0' gives a value from 0 to 9.
                int digit = digits[i] - '0';
                if (doubled)
                {
                    digit *= 2;
                    // Subtracting 9 from a doubled digit over 9 equals adding its two digits: 8
                    // doubled is 16, and 16 minus 9 gives 7, which is 1 plus 6.
                    if (digit > 9)
                        digit -= 9;
                }
                sum += digit;
                doubled = !doubled;
            }
            // For 79927398713 the sum comes to 70, so the check passes. Changing any single digit
            // alters the sum mod 10, so the check fails.
            return sum % 10 == 0;
        }
    }
}
