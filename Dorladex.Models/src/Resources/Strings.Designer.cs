using System.Globalization;
using System.Resources;

namespace Dorladex.Models.Resources
{
    /// <summary>
    /// The models' own texts, read from Strings.resx (embedded as Dorladex.Models.Resources.Strings)
    /// in the culture set in Culture, or the current UI culture when it is null.
    /// </summary>
    public class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Strings()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Dorladex.Models.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AccountFundingDebit
        {
            get { return ResourceManager.GetString("AccountFundingDebit", resourceCulture); }
        }

        public static string AccountFundingPrepaid
        {
            get { return ResourceManager.GetString("AccountFundingPrepaid", resourceCulture); }
        }

        public static string AccountFundingVirtual
        {
            get { return ResourceManager.GetString("AccountFundingVirtual", resourceCulture); }
        }

        public static string AccountHoldersNameEmpty
        {
            get { return ResourceManager.GetString("AccountHoldersNameEmpty", resourceCulture); }
        }

        public static string AccountHoldersNameTooLong
        {
            get { return ResourceManager.GetString("AccountHoldersNameTooLong", resourceCulture); }
        }

        public static string AccountNotFound
        {
            get { return ResourceManager.GetString("AccountNotFound", resourceCulture); }
        }

        public static string AccountNumberEmpty
        {
            get { return ResourceManager.GetString("AccountNumberEmpty", resourceCulture); }
        }

        public static string AccountNumberInvalid
        {
            get { return ResourceManager.GetString("AccountNumberInvalid", resourceCulture); }
        }

        public static string AccountSubtypeAmericanExpress
        {
            get { return ResourceManager.GetString("AccountSubtypeAmericanExpress", resourceCulture); }
        }

        public static string AccountSubtypeChecking
        {
            get { return ResourceManager.GetString("AccountSubtypeChecking", resourceCulture); }
        }

        public static string AccountSubtypeCheckingOrSavings
        {
            get { return ResourceManager.GetString("AccountSubtypeCheckingOrSavings", resourceCulture); }
        }

        public static string AccountSubtypeCommercialChecking
        {
            get { return ResourceManager.GetString("AccountSubtypeCommercialChecking", resourceCulture); }
        }

        public static string AccountSubtypeCreditCard
        {
            get { return ResourceManager.GetString("AccountSubtypeCreditCard", resourceCulture); }
        }

        public static string AccountSubtypeCurrencyCard
        {
            get { return ResourceManager.GetString("AccountSubtypeCurrencyCard", resourceCulture); }
        }

        public static string AccountSubtypeDebitCard
        {
            get { return ResourceManager.GetString("AccountSubtypeDebitCard", resourceCulture); }
        }

        public static string AccountSubtypeDiscover
        {
            get { return ResourceManager.GetString("AccountSubtypeDiscover", resourceCulture); }
        }

        public static string AccountSubtypeFundingFormat
        {
            get { return ResourceManager.GetString("AccountSubtypeFundingFormat", resourceCulture); }
        }

        public static string AccountSubtypeGiftCard
        {
            get { return ResourceManager.GetString("AccountSubtypeGiftCard", resourceCulture); }
        }

        public static string AccountSubtypeMasterCard
        {
            get { return ResourceManager.GetString("AccountSubtypeMasterCard", resourceCulture); }
        }

        public static string AccountSubtypePayPal
        {
            get { return ResourceManager.GetString("AccountSubtypePayPal", resourceCulture); }
        }

        public static string AccountSubtypePrepaidCard
        {
            get { return ResourceManager.GetString("AccountSubtypePrepaidCard", resourceCulture); }
        }

        public static string AccountSubtypeSavings
        {
            get { return ResourceManager.GetString("AccountSubtypeSavings", resourceCulture); }
        }

        public static string AccountSubtypeSquare
        {
            get { return ResourceManager.GetString("AccountSubtypeSquare", resourceCulture); }
        }

        public static string AccountSubtypeUniversal
        {
            get { return ResourceManager.GetString("AccountSubtypeUniversal", resourceCulture); }
        }

        public static string AccountSubtypeUnknown
        {
            get { return ResourceManager.GetString("AccountSubtypeUnknown", resourceCulture); }
        }

        public static string AccountSubtypeVisa
        {
            get { return ResourceManager.GetString("AccountSubtypeVisa", resourceCulture); }
        }

        public static string AccountTooMany
        {
            get { return ResourceManager.GetString("AccountTooMany", resourceCulture); }
        }

        public static string Address1Empty
        {
            get { return ResourceManager.GetString("Address1Empty", resourceCulture); }
        }

        public static string Address1TooLong
        {
            get { return ResourceManager.GetString("Address1TooLong", resourceCulture); }
        }

        public static string Address2TooLong
        {
            get { return ResourceManager.GetString("Address2TooLong", resourceCulture); }
        }

        public static string BillNotFound
        {
            get { return ResourceManager.GetString("BillNotFound", resourceCulture); }
        }

        public static string BirthYearInvalid
        {
            get { return ResourceManager.GetString("BirthYearInvalid", resourceCulture); }
        }

        public static string CardNumberEmpty
        {
            get { return ResourceManager.GetString("CardNumberEmpty", resourceCulture); }
        }

        public static string CardNumberInvalid
        {
            get { return ResourceManager.GetString("CardNumberInvalid", resourceCulture); }
        }

        public static string CardholdersNameEmpty
        {
            get { return ResourceManager.GetString("CardholdersNameEmpty", resourceCulture); }
        }

        public static string CardholdersNameTooLong
        {
            get { return ResourceManager.GetString("CardholdersNameTooLong", resourceCulture); }
        }

        public static string CityEmpty
        {
            get { return ResourceManager.GetString("CityEmpty", resourceCulture); }
        }

        public static string CityTooLong
        {
            get { return ResourceManager.GetString("CityTooLong", resourceCulture); }
        }

        public static string ClientNetworkUnavailable
        {
            get { return ResourceManager.GetString("ClientNetworkUnavailable", resourceCulture); }
        }

        public static string DateFormat
        {
            get { return ResourceManager.GetString("DateFormat", resourceCulture); }
        }

        public static string DateMonthFormat
        {
            get { return ResourceManager.GetString("DateMonthFormat", resourceCulture); }
        }

        public static string DateMonthYearFormat
        {
            get { return ResourceManager.GetString("DateMonthYearFormat", resourceCulture); }
        }

        public static string DateYearFormat
        {
            get { return ResourceManager.GetString("DateYearFormat", resourceCulture); }
        }

        public static string DayFormat
        {
            get { return ResourceManager.GetString("DayFormat", resourceCulture); }
        }

        public static string DaysAgoFormat
        {
            get { return ResourceManager.GetString("DaysAgoFormat", resourceCulture); }
        }

        public static string DaysUntilFormat
        {
            get { return ResourceManager.GetString("DaysUntilFormat", resourceCulture); }
        }

        public static string DeadlineTomorrowFormat
        {
            get { return ResourceManager.GetString("DeadlineTomorrowFormat", resourceCulture); }
        }

        public static string EmailAddressEmpty
        {
            get { return ResourceManager.GetString("EmailAddressEmpty", resourceCulture); }
        }

        public static string EmailAddressInvalid
        {
            get { return ResourceManager.GetString("EmailAddressInvalid", resourceCulture); }
        }

        public static string EmailAddressTooLong
        {
            get { return ResourceManager.GetString("EmailAddressTooLong", resourceCulture); }
        }

        public static string ExpirationDateEmpty
        {
            get { return ResourceManager.GetString("ExpirationDateEmpty", resourceCulture); }
        }

        public static string ExpirationDateExpired
        {
            get { return ResourceManager.GetString("ExpirationDateExpired", resourceCulture); }
        }

        public static string ExpirationDateInvalid
        {
            get { return ResourceManager.GetString("ExpirationDateInvalid", resourceCulture); }
        }

        public static string FeedbackEmpty
        {
            get { return ResourceManager.GetString("FeedbackEmpty", resourceCulture); }
        }

        public static string HoursAgoFormat
        {
            get { return ResourceManager.GetString("HoursAgoFormat", resourceCulture); }
        }

        public static string HoursUntilFormat
        {
            get { return ResourceManager.GetString("HoursUntilFormat", resourceCulture); }
        }

        public static string LastMonth
        {
            get { return ResourceManager.GetString("LastMonth", resourceCulture); }
        }

        public static string MessageContentEmpty
        {
            get { return ResourceManager.GetString("MessageContentEmpty", resourceCulture); }
        }

        public static string MessageContentTooLong
        {
            get { return ResourceManager.GetString("MessageContentTooLong", resourceCulture); }
        }

        public static string MinutesAgoFormat
        {
            get { return ResourceManager.GetString("MinutesAgoFormat", resourceCulture); }
        }

        public static string MinutesUntilFormat
        {
            get { return ResourceManager.GetString("MinutesUntilFormat", resourceCulture); }
        }

        public static string MomentAgo
        {
            get { return ResourceManager.GetString("MomentAgo", resourceCulture); }
        }

        public static string MomentUntil
        {
            get { return ResourceManager.GetString("MomentUntil", resourceCulture); }
        }

        public static string MonthAbbreviation
        {
            get { return ResourceManager.GetString("MonthAbbreviation", resourceCulture); }
        }

        public static string MonthsAgoFormat
        {
            get { return ResourceManager.GetString("MonthsAgoFormat", resourceCulture); }
        }

        public static string MonthsFormat
        {
            get { return ResourceManager.GetString("MonthsFormat", resourceCulture); }
        }

        public static string MonthsUntilFormat
        {
            get { return ResourceManager.GetString("MonthsUntilFormat", resourceCulture); }
        }

        public static string NameEmpty
        {
            get { return ResourceManager.GetString("NameEmpty", resourceCulture); }
        }

        public static string NameTooLong
        {
            get { return ResourceManager.GetString("NameTooLong", resourceCulture); }
        }

        public static string NextMonth
        {
            get { return ResourceManager.GetString("NextMonth", resourceCulture); }
        }

        public static string NicknameTooLong
        {
            get { return ResourceManager.GetString("NicknameTooLong", resourceCulture); }
        }

        public static string Now
        {
            get { return ResourceManager.GetString("Now", resourceCulture); }
        }

        public static string OneHourAgo
        {
            get { return ResourceManager.GetString("OneHourAgo", resourceCulture); }
        }

        public static string OneHourUntil
        {
            get { return ResourceManager.GetString("OneHourUntil", resourceCulture); }
        }

        public static string OneMinuteAgo
        {
            get { return ResourceManager.GetString("OneMinuteAgo", resourceCulture); }
        }

        public static string OneMinuteUntil
        {
            get { return ResourceManager.GetString("OneMinuteUntil", resourceCulture); }
        }

        public static string OneMonth
        {
            get { return ResourceManager.GetString("OneMonth", resourceCulture); }
        }

        public static string OverOneYear
        {
            get { return ResourceManager.GetString("OverOneYear", resourceCulture); }
        }

        public static string OverYearsFormat
        {
            get { return ResourceManager.GetString("OverYearsFormat", resourceCulture); }
        }

        public static string PasswordEmpty
        {
            get { return ResourceManager.GetString("PasswordEmpty", resourceCulture); }
        }

        public static string PasswordTooLongFormat
        {
            get { return ResourceManager.GetString("PasswordTooLongFormat", resourceCulture); }
        }

        public static string PasswordTooShortFormat
        {
            get { return ResourceManager.GetString("PasswordTooShortFormat", resourceCulture); }
        }

        public static string PaydayDefaultName
        {
            get { return ResourceManager.GetString("PaydayDefaultName", resourceCulture); }
        }

        public static string PaymentNotFound
        {
            get { return ResourceManager.GetString("PaymentNotFound", resourceCulture); }
        }

        public static string PhoneNumberEmpty
        {
            get { return ResourceManager.GetString("PhoneNumberEmpty", resourceCulture); }
        }

        public static string PhoneNumberInvalid
        {
            get { return ResourceManager.GetString("PhoneNumberInvalid", resourceCulture); }
        }

        public static string ProofEmpty
        {
            get { return ResourceManager.GetString("ProofEmpty", resourceCulture); }
        }

        public static string ProofInvalidChoicePattern
        {
            get { return ResourceManager.GetString("ProofInvalidChoicePattern", resourceCulture); }
        }

        public static string ProofInvalidDatePattern
        {
            get { return ResourceManager.GetString("ProofInvalidDatePattern", resourceCulture); }
        }

        public static string ProofInvalidPattern
        {
            get { return ResourceManager.GetString("ProofInvalidPattern", resourceCulture); }
        }

        public static string ProofTooLong
        {
            get { return ResourceManager.GetString("ProofTooLong", resourceCulture); }
        }

        public static string ReminderAmountDueInvalid
        {
            get { return ResourceManager.GetString("ReminderAmountDueInvalid", resourceCulture); }
        }

        public static string ReminderCategoryAutoLoan
        {
            get { return ResourceManager.GetString("ReminderCategoryAutoLoan", resourceCulture); }
        }

        public static string ReminderCategoryBalanceCash
        {
            get { return ResourceManager.GetString("ReminderCategoryBalanceCash", resourceCulture); }
        }

        public static string ReminderCategoryBalanceCredit
        {
            get { return ResourceManager.GetString("ReminderCategoryBalanceCredit", resourceCulture); }
        }

        public static string ReminderCategoryBalanceLoan
        {
            get { return ResourceManager.GetString("ReminderCategoryBalanceLoan", resourceCulture); }
        }

        public static string ReminderCategoryBalanceOther
        {
            get { return ResourceManager.GetString("ReminderCategoryBalanceOther", resourceCulture); }
        }

        public static string ReminderCategoryBank
        {
            get { return ResourceManager.GetString("ReminderCategoryBank", resourceCulture); }
        }

        public static string ReminderCategoryCable
        {
            get { return ResourceManager.GetString("ReminderCategoryCable", resourceCulture); }
        }

        public static string ReminderCategoryClub
        {
            get { return ResourceManager.GetString("ReminderCategoryClub", resourceCulture); }
        }

        public static string ReminderCategoryCollections
        {
            get { return ResourceManager.GetString("ReminderCategoryCollections", resourceCulture); }
        }

        public static string ReminderCategoryCredit
        {
            get { return ResourceManager.GetString("ReminderCategoryCredit", resourceCulture); }
        }

        public static string ReminderCategoryElectric
        {
            get { return ResourceManager.GetString("ReminderCategoryElectric", resourceCulture); }
        }

        public static string ReminderCategoryGas
        {
            get { return ResourceManager.GetString("ReminderCategoryGas", resourceCulture); }
        }

        public static string ReminderCategoryGift
        {
            get { return ResourceManager.GetString("ReminderCategoryGift", resourceCulture); }
        }

        public static string ReminderCategoryHome
        {
            get { return ResourceManager.GetString("ReminderCategoryHome", resourceCulture); }
        }

        public static string ReminderCategoryInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryInsurance", resourceCulture); }
        }

        public static string ReminderCategoryInternet
        {
            get { return ResourceManager.GetString("ReminderCategoryInternet", resourceCulture); }
        }

        public static string ReminderCategoryInternetPhoneCable
        {
            get { return ResourceManager.GetString("ReminderCategoryInternetPhoneCable", resourceCulture); }
        }

        public static string ReminderCategoryLicense
        {
            get { return ResourceManager.GetString("ReminderCategoryLicense", resourceCulture); }
        }

        public static string ReminderCategoryMedia
        {
            get { return ResourceManager.GetString("ReminderCategoryMedia", resourceCulture); }
        }

        public static string ReminderCategoryMedical
        {
            get { return ResourceManager.GetString("ReminderCategoryMedical", resourceCulture); }
        }

        public static string ReminderCategoryMortgage
        {
            get { return ResourceManager.GetString("ReminderCategoryMortgage", resourceCulture); }
        }

        public static string ReminderCategoryMortgageRent
        {
            get { return ResourceManager.GetString("ReminderCategoryMortgageRent", resourceCulture); }
        }

        public static string ReminderCategoryOther
        {
            get { return ResourceManager.GetString("ReminderCategoryOther", resourceCulture); }
        }

        public static string ReminderCategoryParking
        {
            get { return ResourceManager.GetString("ReminderCategoryParking", resourceCulture); }
        }

        public static string ReminderCategoryPhone
        {
            get { return ResourceManager.GetString("ReminderCategoryPhone", resourceCulture); }
        }

        public static string ReminderCategoryPrepaid
        {
            get { return ResourceManager.GetString("ReminderCategoryPrepaid", resourceCulture); }
        }

        public static string ReminderCategoryRent
        {
            get { return ResourceManager.GetString("ReminderCategoryRent", resourceCulture); }
        }

        public static string ReminderCategorySecurity
        {
            get { return ResourceManager.GetString("ReminderCategorySecurity", resourceCulture); }
        }

        public static string ReminderCategoryStorage
        {
            get { return ResourceManager.GetString("ReminderCategoryStorage", resourceCulture); }
        }

        public static string ReminderCategoryStudentLoan
        {
            get { return ResourceManager.GetString("ReminderCategoryStudentLoan", resourceCulture); }
        }

        public static string ReminderCategoryTest
        {
            get { return ResourceManager.GetString("ReminderCategoryTest", resourceCulture); }
        }

        public static string ReminderCategoryUtility
        {
            get { return ResourceManager.GetString("ReminderCategoryUtility", resourceCulture); }
        }

        public static string ReminderCategoryWaste
        {
            get { return ResourceManager.GetString("ReminderCategoryWaste", resourceCulture); }
        }

        public static string ReminderCategoryWater
        {
            get { return ResourceManager.GetString("ReminderCategoryWater", resourceCulture); }
        }

        public static string ReminderCategoryUtilities
        {
            get { return ResourceManager.GetString("ReminderCategoryUtilities", resourceCulture); }
        }

        public static string ReminderCategoryHOA
        {
            get { return ResourceManager.GetString("ReminderCategoryHOA", resourceCulture); }
        }

        public static string ReminderCategoryParkingAndToll
        {
            get { return ResourceManager.GetString("ReminderCategoryParkingAndToll", resourceCulture); }
        }

        public static string ReminderCategoryHomeInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryHomeInsurance", resourceCulture); }
        }

        public static string ReminderCategoryRentersInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryRentersInsurance", resourceCulture); }
        }

        public static string ReminderCategoryLifeInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryLifeInsurance", resourceCulture); }
        }

        public static string ReminderCategoryAutoInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryAutoInsurance", resourceCulture); }
        }

        public static string ReminderCategoryPetInsurance
        {
            get { return ResourceManager.GetString("ReminderCategoryPetInsurance", resourceCulture); }
        }

        public static string ReminderCategoryMedicalFinancing
        {
            get { return ResourceManager.GetString("ReminderCategoryMedicalFinancing", resourceCulture); }
        }

        public static string ReminderCategoryEquipment
        {
            get { return ResourceManager.GetString("ReminderCategoryEquipment", resourceCulture); }
        }

        public static string ReminderCategoryFitnessClub
        {
            get { return ResourceManager.GetString("ReminderCategoryFitnessClub", resourceCulture); }
        }

        public static string ReminderCategorySolar
        {
            get { return ResourceManager.GetString("ReminderCategorySolar", resourceCulture); }
        }

        public static string ReminderCategorySewer
        {
            get { return ResourceManager.GetString("ReminderCategorySewer", resourceCulture); }
        }

        public static string ReminderCategoryBrushTrash
        {
            get { return ResourceManager.GetString("ReminderCategoryBrushTrash", resourceCulture); }
        }

        public static string ReminderCategoryStreetLight
        {
            get { return ResourceManager.GetString("ReminderCategoryStreetLight", resourceCulture); }
        }

        public static string ReminderCategoryFax
        {
            get { return ResourceManager.GetString("ReminderCategoryFax", resourceCulture); }
        }

        public static string ReminderCategoryPager
        {
            get { return ResourceManager.GetString("ReminderCategoryPager", resourceCulture); }
        }

        public static string ReminderCategoryLongDistance
        {
            get { return ResourceManager.GetString("ReminderCategoryLongDistance", resourceCulture); }
        }

        public static string ReminderCategoryCell
        {
            get { return ResourceManager.GetString("ReminderCategoryCell", resourceCulture); }
        }

        public static string ReminderNotFound
        {
            get { return ResourceManager.GetString("ReminderNotFound", resourceCulture); }
        }

        public static string ReminderWebsiteUrlInvalid
        {
            get { return ResourceManager.GetString("ReminderWebsiteUrlInvalid", resourceCulture); }
        }

        public static string RequestCanceled
        {
            get { return ResourceManager.GetString("RequestCanceled", resourceCulture); }
        }

        public static string ResourceNotFound
        {
            get { return ResourceManager.GetString("ResourceNotFound", resourceCulture); }
        }

        public static string RoutingNumberEmpty
        {
            get { return ResourceManager.GetString("RoutingNumberEmpty", resourceCulture); }
        }

        public static string RoutingNumberInvalid
        {
            get { return ResourceManager.GetString("RoutingNumberInvalid", resourceCulture); }
        }

        public static string SecureChannelFailure
        {
            get { return ResourceManager.GetString("SecureChannelFailure", resourceCulture); }
        }

        public static string SecurityCodeEmpty
        {
            get { return ResourceManager.GetString("SecurityCodeEmpty", resourceCulture); }
        }

        public static string SecurityCodeInvalid
        {
            get { return ResourceManager.GetString("SecurityCodeInvalid", resourceCulture); }
        }

        public static string ServerInternalError
        {
            get { return ResourceManager.GetString("ServerInternalError", resourceCulture); }
        }

        public static string ServiceNotFound
        {
            get { return ResourceManager.GetString("ServiceNotFound", resourceCulture); }
        }

        public static string ServiceTooMany
        {
            get { return ResourceManager.GetString("ServiceTooMany", resourceCulture); }
        }

        public static string SocialSecurityNumberEmpty
        {
            get { return ResourceManager.GetString("SocialSecurityNumberEmpty", resourceCulture); }
        }

        public static string SocialSecurityNumberInvalid
        {
            get { return ResourceManager.GetString("SocialSecurityNumberInvalid", resourceCulture); }
        }

        public static string Soon
        {
            get { return ResourceManager.GetString("Soon", resourceCulture); }
        }

        public static string ThisMonth
        {
            get { return ResourceManager.GetString("ThisMonth", resourceCulture); }
        }

        public static string Timeout
        {
            get { return ResourceManager.GetString("Timeout", resourceCulture); }
        }

        public static string Today
        {
            get { return ResourceManager.GetString("Today", resourceCulture); }
        }

        public static string Tomorrow
        {
            get { return ResourceManager.GetString("Tomorrow", resourceCulture); }
        }

        public static string UsernameEmpty
        {
            get { return ResourceManager.GetString("UsernameEmpty", resourceCulture); }
        }

        public static string UsernameInvalid
        {
            get { return ResourceManager.GetString("UsernameInvalid", resourceCulture); }
        }

        public static string VerificationCodeEmpty
        {
            get { return ResourceManager.GetString("VerificationCodeEmpty", resourceCulture); }
        }

        public static string VerificationCodeInvalid
        {
            get { return ResourceManager.GetString("VerificationCodeInvalid", resourceCulture); }
        }

        public static string Yesterday
        {
            get { return ResourceManager.GetString("Yesterday", resourceCulture); }
        }

        public static string YesterdayAfternoon
        {
            get { return ResourceManager.GetString("YesterdayAfternoon", resourceCulture); }
        }

        public static string YesterdayEvening
        {
            get { return ResourceManager.GetString("YesterdayEvening", resourceCulture); }
        }

        public static string YesterdayMorning
        {
            get { return ResourceManager.GetString("YesterdayMorning", resourceCulture); }
        }

        public static string ZipCodeEmpty
        {
            get { return ResourceManager.GetString("ZipCodeEmpty", resourceCulture); }
        }

        public static string ZipCodeInvalid
        {
            get { return ResourceManager.GetString("ZipCodeInvalid", resourceCulture); }
        }
    }
}
