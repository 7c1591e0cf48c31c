#pragma warning disable 1591

namespace Dorladex.Resources {
    
    
    public partial class Strings {

        public static string PayBillAcceptTermsCardDescription {
            get {
                return ResourceManager.GetString("PayBillAcceptTermsCardDescription", resourceCulture);
            }
        }

        public static string PayBillAcceptTermsEntities {
            get {
                return ResourceManager.GetString("PayBillAcceptTermsEntities", resourceCulture);
            }
        }

        public static string PayBillAcceptTermsEntitiesMVB {
            get {
                return ResourceManager.GetString("PayBillAcceptTermsEntitiesMVB", resourceCulture);
            }
        }

        public static string PayBillAcceptTermsTitle {
            get {
                return ResourceManager.GetString("PayBillAcceptTermsTitle", resourceCulture);
            }
        }

        public static string PayBillAcceptTermsWontAskAgain {
            get {
                return ResourceManager.GetString("PayBillAcceptTermsWontAskAgain", resourceCulture);
            }
        }

        public static string PayBillAccount {
            get {
                return ResourceManager.GetString("PayBillAccount", resourceCulture);
            }
        }

        public static string PayBillAccountAvailable {
            get {
                return ResourceManager.GetString("PayBillAccountAvailable", resourceCulture);
            }
        }

        public static string PayBillAccountGroupBank {
            get {
                return ResourceManager.GetString("PayBillAccountGroupBank", resourceCulture);
            }
        }

        public static string PayBillAccountGroupCard {
            get {
                return ResourceManager.GetString("PayBillAccountGroupCard", resourceCulture);
            }
        }

        public static string PayBillAccountGroupCardCredit {
            get {
                return ResourceManager.GetString("PayBillAccountGroupCardCredit", resourceCulture);
            }
        }

        public static string PayBillAccountGroupCardDebit {
            get {
                return ResourceManager.GetString("PayBillAccountGroupCardDebit", resourceCulture);
            }
        }

        public static string PayBillAccountGroupCardPrepaid {
            get {
                return ResourceManager.GetString("PayBillAccountGroupCardPrepaid", resourceCulture);
            }
        }

        public static string PayBillAccountGroupFee {
            get {
                return ResourceManager.GetString("PayBillAccountGroupFee", resourceCulture);
            }
        }

        public static string PayBillAccountGroupPercentFee {
            get {
                return ResourceManager.GetString("PayBillAccountGroupPercentFee", resourceCulture);
            }
        }

        public static string PayBillAccountLastSynced {
            get {
                return ResourceManager.GetString("PayBillAccountLastSynced", resourceCulture);
            }
        }

        public static string PayBillAccountPickerNoFreeMethod {
            get {
                return ResourceManager.GetString("PayBillAccountPickerNoFreeMethod", resourceCulture);
            }
        }

        public static string PayBillAccountPickerSmallBillerFee {
            get {
                return ResourceManager.GetString("PayBillAccountPickerSmallBillerFee", resourceCulture);
            }
        }

        public static string PayBillAmountMaximumNotice {
            get {
                return ResourceManager.GetString("PayBillAmountMaximumNotice", resourceCulture);
            }
        }

        public static string PayBillCheaperOptionDescription {
            get {
                return ResourceManager.GetString("PayBillCheaperOptionDescription", resourceCulture);
            }
        }

        public static string PayBillCheaperOptionFreeDescription {
            get {
                return ResourceManager.GetString("PayBillCheaperOptionFreeDescription", resourceCulture);
            }
        }

        public static string PayBillCheaperOptionTitle {
            get {
                return ResourceManager.GetString("PayBillCheaperOptionTitle", resourceCulture);
            }
        }

        public static string PayBillConfirm {
            get {
                return ResourceManager.GetString("PayBillConfirm", resourceCulture);
            }
        }

        public static string PayBillCouponAmountRestrictedDescription {
            get {
                return ResourceManager.GetString("PayBillCouponAmountRestrictedDescription", resourceCulture);
            }
        }

        public static string PayBillCouponAmountRestrictedTitle {
            get {
                return ResourceManager.GetString("PayBillCouponAmountRestrictedTitle", resourceCulture);
            }
        }

        public static string PayBillCouponDateRestrictedDescription {
            get {
                return ResourceManager.GetString("PayBillCouponDateRestrictedDescription", resourceCulture);
            }
        }

        public static string PayBillCouponDateRestrictedTitle {
            get {
                return ResourceManager.GetString("PayBillCouponDateRestrictedTitle", resourceCulture);
            }
        }

        public static string PayBillCouponDetails {
            get {
                return ResourceManager.GetString("PayBillCouponDetails", resourceCulture);
            }
        }

        public static string PayBillCouponDetailsPicker {
            get {
                return ResourceManager.GetString("PayBillCouponDetailsPicker", resourceCulture);
            }
        }

        public static string PayBillDate {
            get {
                return ResourceManager.GetString("PayBillDate", resourceCulture);
            }
        }

        public static string PayBillDateNow {
            get {
                return ResourceManager.GetString("PayBillDateNow", resourceCulture);
            }
        }

        public static string PayBillDateOneDayBefore {
            get {
                return ResourceManager.GetString("PayBillDateOneDayBefore", resourceCulture);
            }
        }

        public static string PayBillDateOther {
            get {
                return ResourceManager.GetString("PayBillDateOther", resourceCulture);
            }
        }

        public static string PayBillDateSubtitleDate {
            get {
                return ResourceManager.GetString("PayBillDateSubtitleDate", resourceCulture);
            }
        }

        public static string PayBillDateSubtitleToday {
            get {
                return ResourceManager.GetString("PayBillDateSubtitleToday", resourceCulture);
            }
        }

        public static string PayBillDateThreeDaysBefore {
            get {
                return ResourceManager.GetString("PayBillDateThreeDaysBefore", resourceCulture);
            }
        }

        public static string PayBillDateToday {
            get {
                return ResourceManager.GetString("PayBillDateToday", resourceCulture);
            }
        }

        public static string PayBillDateTodayHourSubtitle {
            get {
                return ResourceManager.GetString("PayBillDateTodayHourSubtitle", resourceCulture);
            }
        }

        public static string PayBillDateTomorrow {
            get {
                return ResourceManager.GetString("PayBillDateTomorrow", resourceCulture);
            }
        }

        public static string PayBillDelayDay {
            get {
                return ResourceManager.GetString("PayBillDelayDay", resourceCulture);
            }
        }

        public static string PayBillDelayDays {
            get {
                return ResourceManager.GetString("PayBillDelayDays", resourceCulture);
            }
        }

        public static string PayBillDelayNotice {
            get {
                return ResourceManager.GetString("PayBillDelayNotice", resourceCulture);
            }
        }

        public static string PayBillDelayPaymentMightBeLateDescription {
            get {
                return ResourceManager.GetString("PayBillDelayPaymentMightBeLateDescription", resourceCulture);
            }
        }

        public static string PayBillDelayPaymentMightBeLateTitle {
            get {
                return ResourceManager.GetString("PayBillDelayPaymentMightBeLateTitle", resourceCulture);
            }
        }

        public static string PayBillDelayPaymentWillBeLateDescription {
            get {
                return ResourceManager.GetString("PayBillDelayPaymentWillBeLateDescription", resourceCulture);
            }
        }

        public static string PayBillDelayPaymentWillBeLateTitle {
            get {
                return ResourceManager.GetString("PayBillDelayPaymentWillBeLateTitle", resourceCulture);
            }
        }

        public static string PayBillDescription {
            get {
                return ResourceManager.GetString("PayBillDescription", resourceCulture);
            }
        }

        public static string PayBillFee {
            get {
                return ResourceManager.GetString("PayBillFee", resourceCulture);
            }
        }

        public static string PayBillFeeAmount {
            get {
                return ResourceManager.GetString("PayBillFeeAmount", resourceCulture);
            }
        }

        public static string PayBillFeeAmountVariable {
            get {
                return ResourceManager.GetString("PayBillFeeAmountVariable", resourceCulture);
            }
        }

        public static string PayBillFeeDelay {
            get {
                return ResourceManager.GetString("PayBillFeeDelay", resourceCulture);
            }
        }

        public static string PayBillFeeDelayOne {
            get {
                return ResourceManager.GetString("PayBillFeeDelayOne", resourceCulture);
            }
        }

        public static string PayBillFilteredAccount {
            get {
                return ResourceManager.GetString("PayBillFilteredAccount", resourceCulture);
            }
        }

        public static string PayBillFilteredAccountNoticeExternal {
            get {
                return ResourceManager.GetString("PayBillFilteredAccountNoticeExternal", resourceCulture);
            }
        }

        public static string PayBillFilteredAccountNoticeTitle {
            get {
                return ResourceManager.GetString("PayBillFilteredAccountNoticeTitle", resourceCulture);
            }
        }

        public static string PayBillFilteredAccountNoticeUnsupported {
            get {
                return ResourceManager.GetString("PayBillFilteredAccountNoticeUnsupported", resourceCulture);
            }
        }

        public static string PayBillFilteredAccounts {
            get {
                return ResourceManager.GetString("PayBillFilteredAccounts", resourceCulture);
            }
        }

        public static string PayBillInterstitialDescription {
            get {
                return ResourceManager.GetString("PayBillInterstitialDescription", resourceCulture);
            }
        }

        public static string PayBillInterstitialTitle {
            get {
                return ResourceManager.GetString("PayBillInterstitialTitle", resourceCulture);
            }
        }

        public static string PayBillMakePaymentDismissed {
            get {
                return ResourceManager.GetString("PayBillMakePaymentDismissed", resourceCulture);
            }
        }

        public static string PayBillMakePaymentSkipped {
            get {
                return ResourceManager.GetString("PayBillMakePaymentSkipped", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsClarifications {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsClarifications", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsDescription {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsDescription", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsDescriptionDate {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsDescriptionDate", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsDescriptionNowSoon {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsDescriptionNowSoon", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsMade {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsMade", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsMadeOne {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsMadeOne", resourceCulture);
            }
        }

        public static string PayBillMultiplePaymentsTitle {
            get {
                return ResourceManager.GetString("PayBillMultiplePaymentsTitle", resourceCulture);
            }
        }

        public static string PayBillNameVerification {
            get {
                return ResourceManager.GetString("PayBillNameVerification", resourceCulture);
            }
        }

        public static string PayBillNearDeadline {
            get {
                return ResourceManager.GetString("PayBillNearDeadline", resourceCulture);
            }
        }

        public static string PayBillNoAccountsFormat {
            get {
                return ResourceManager.GetString("PayBillNoAccountsFormat", resourceCulture);
            }
        }

        public static string PayBillNoSelection {
            get {
                return ResourceManager.GetString("PayBillNoSelection", resourceCulture);
            }
        }

        public static string PayBillNoticeAccountExpired {
            get {
                return ResourceManager.GetString("PayBillNoticeAccountExpired", resourceCulture);
            }
        }

        public static string PayBillNoticeAccountExpiring {
            get {
                return ResourceManager.GetString("PayBillNoticeAccountExpiring", resourceCulture);
            }
        }

        public static string PayBillNoticeAccountInvalid {
            get {
                return ResourceManager.GetString("PayBillNoticeAccountInvalid", resourceCulture);
            }
        }

        public static string PayBillNoticeAccountPartial {
            get {
                return ResourceManager.GetString("PayBillNoticeAccountPartial", resourceCulture);
            }
        }

        public static string PayBillNoticeAccountPrime {
            get {
                return ResourceManager.GetString("PayBillNoticeAccountPrime", resourceCulture);
            }
        }

        public static string PayBillNoticeBalanceUnavailable {
            get {
                return ResourceManager.GetString("PayBillNoticeBalanceUnavailable", resourceCulture);
            }
        }

        public static string PayBillNoticeBankAccountRenamed {
            get {
                return ResourceManager.GetString("PayBillNoticeBankAccountRenamed", resourceCulture);
            }
        }

        public static string PayBillNoticeCardAccountRenamed {
            get {
                return ResourceManager.GetString("PayBillNoticeCardAccountRenamed", resourceCulture);
            }
        }

        public static string PayBillNoticePaperlessEnrollmentFormat {
            get {
                return ResourceManager.GetString("PayBillNoticePaperlessEnrollmentFormat", resourceCulture);
            }
        }

        public static string PayBillNoticePreviousWarning {
            get {
                return ResourceManager.GetString("PayBillNoticePreviousWarning", resourceCulture);
            }
        }

        public static string PayBillPayTitle {
            get {
                return ResourceManager.GetString("PayBillPayTitle", resourceCulture);
            }
        }

        public static string PayBillProfileBirthYearDescription {
            get {
                return ResourceManager.GetString("PayBillProfileBirthYearDescription", resourceCulture);
            }
        }

        public static string PayBillProfileBirthYearTitle {
            get {
                return ResourceManager.GetString("PayBillProfileBirthYearTitle", resourceCulture);
            }
        }

        public static string PayBillProfileDescription {
            get {
                return ResourceManager.GetString("PayBillProfileDescription", resourceCulture);
            }
        }

        public static string PayBillProfileTitle {
            get {
                return ResourceManager.GetString("PayBillProfileTitle", resourceCulture);
            }
        }

        public static string PayBillPromise {
            get {
                return ResourceManager.GetString("PayBillPromise", resourceCulture);
            }
        }

        public static string PayBillPromiseLong {
            get {
                return ResourceManager.GetString("PayBillPromiseLong", resourceCulture);
            }
        }

        public static string PayBillPullToPay {
            get {
                return ResourceManager.GetString("PayBillPullToPay", resourceCulture);
            }
        }

        public static string PayBillPullToSchedulePayment {
            get {
                return ResourceManager.GetString("PayBillPullToSchedulePayment", resourceCulture);
            }
        }

        public static string PayBillRegistrationRequired {
            get {
                return ResourceManager.GetString("PayBillRegistrationRequired", resourceCulture);
            }
        }

        public static string PayBillReviewAccount {
            get {
                return ResourceManager.GetString("PayBillReviewAccount", resourceCulture);
            }
        }

        public static string PayBillReviewAccountFormat {
            get {
                return ResourceManager.GetString("PayBillReviewAccountFormat", resourceCulture);
            }
        }

        public static string PayBillReviewAmount {
            get {
                return ResourceManager.GetString("PayBillReviewAmount", resourceCulture);
            }
        }

        public static string PayBillReviewCouponFormat {
            get {
                return ResourceManager.GetString("PayBillReviewCouponFormat", resourceCulture);
            }
        }

        public static string PayBillReviewDate {
            get {
                return ResourceManager.GetString("PayBillReviewDate", resourceCulture);
            }
        }

        public static string PayBillReviewTitle {
            get {
                return ResourceManager.GetString("PayBillReviewTitle", resourceCulture);
            }
        }

        public static string PayBillScheduleTitle {
            get {
                return ResourceManager.GetString("PayBillScheduleTitle", resourceCulture);
            }
        }

        public static string PayBillSchedulingDisabledDescription {
            get {
                return ResourceManager.GetString("PayBillSchedulingDisabledDescription", resourceCulture);
            }
        }

        public static string PayBillSchedulingDisabledTitle {
            get {
                return ResourceManager.GetString("PayBillSchedulingDisabledTitle", resourceCulture);
            }
        }

        public static string PayBillSecure {
            get {
                return ResourceManager.GetString("PayBillSecure", resourceCulture);
            }
        }

        public static string PayBillSecureAndFast {
            get {
                return ResourceManager.GetString("PayBillSecureAndFast", resourceCulture);
            }
        }

        public static string PayBillSecurityMessage1 {
            get {
                return ResourceManager.GetString("PayBillSecurityMessage1", resourceCulture);
            }
        }

        public static string PayBillSecurityMessage2 {
            get {
                return ResourceManager.GetString("PayBillSecurityMessage2", resourceCulture);
            }
        }

        public static string PayBillSelectAccount {
            get {
                return ResourceManager.GetString("PayBillSelectAccount", resourceCulture);
            }
        }

        public static string PayBillSelectAccountDescription {
            get {
                return ResourceManager.GetString("PayBillSelectAccountDescription", resourceCulture);
            }
        }

        public static string PayBillSelectAccountToPay {
            get {
                return ResourceManager.GetString("PayBillSelectAccountToPay", resourceCulture);
            }
        }

        public static string PayBillSelectAmount {
            get {
                return ResourceManager.GetString("PayBillSelectAmount", resourceCulture);
            }
        }

        public static string PayBillSelectAmountDescription {
            get {
                return ResourceManager.GetString("PayBillSelectAmountDescription", resourceCulture);
            }
        }

        public static string PayBillSelectAmountToPay {
            get {
                return ResourceManager.GetString("PayBillSelectAmountToPay", resourceCulture);
            }
        }

        public static string PayBillSelectDate {
            get {
                return ResourceManager.GetString("PayBillSelectDate", resourceCulture);
            }
        }

        public static string PayBillSelectDateDescription {
            get {
                return ResourceManager.GetString("PayBillSelectDateDescription", resourceCulture);
            }
        }

        public static string PayBillSelectDateToPay {
            get {
                return ResourceManager.GetString("PayBillSelectDateToPay", resourceCulture);
            }
        }

        public static string PayBillSubscriptionDescription {
            get {
                return ResourceManager.GetString("PayBillSubscriptionDescription", resourceCulture);
            }
        }

        public static string PayBillSubscriptionTitle {
            get {
                return ResourceManager.GetString("PayBillSubscriptionTitle", resourceCulture);
            }
        }

        public static string PayBillSyncInvalidProofsFormat {
            get {
                return ResourceManager.GetString("PayBillSyncInvalidProofsFormat", resourceCulture);
            }
        }

        public static string PayBillSyncLockedFormat {
            get {
                return ResourceManager.GetString("PayBillSyncLockedFormat", resourceCulture);
            }
        }

        public static string PayBillSyncMissingProofsFormat {
            get {
                return ResourceManager.GetString("PayBillSyncMissingProofsFormat", resourceCulture);
            }
        }

        public static string PayBillTitle {
            get {
                return ResourceManager.GetString("PayBillTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellConvenienceDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellConvenienceDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellConvenienceTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellConvenienceTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellHelpDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellHelpDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellHelpTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellHelpTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellPastTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellPastTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellPresentTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellPresentTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellSameDayDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellSameDayDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellSameDayTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellSameDayTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellSecurityDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellSecurityDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellSecurityTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellSecurityTitle", resourceCulture);
            }
        }

        public static string PayBillUpsellStartDescription {
            get {
                return ResourceManager.GetString("PayBillUpsellStartDescription", resourceCulture);
            }
        }

        public static string PayBillUpsellStartTitle {
            get {
                return ResourceManager.GetString("PayBillUpsellStartTitle", resourceCulture);
            }
        }

        public static string PayLessThanOwedDescription {
            get {
                return ResourceManager.GetString("PayLessThanOwedDescription", resourceCulture);
            }
        }

        public static string PayLessThanOwedTitle {
            get {
                return ResourceManager.GetString("PayLessThanOwedTitle", resourceCulture);
            }
        }

        public static string PayMoreThanOwedDescription {
            get {
                return ResourceManager.GetString("PayMoreThanOwedDescription", resourceCulture);
            }
        }

        public static string PayMoreThanOwedTitle {
            get {
                return ResourceManager.GetString("PayMoreThanOwedTitle", resourceCulture);
            }
        }

        public static string PayOnDueDateDescription {
            get {
                return ResourceManager.GetString("PayOnDueDateDescription", resourceCulture);
            }
        }

        public static string PayOnDueDateTitle {
            get {
                return ResourceManager.GetString("PayOnDueDateTitle", resourceCulture);
            }
        }

        public static string PayPastDueDescription {
            get {
                return ResourceManager.GetString("PayPastDueDescription", resourceCulture);
            }
        }

        public static string PayPastDueTitle {
            get {
                return ResourceManager.GetString("PayPastDueTitle", resourceCulture);
            }
        }

        public static string PayReminderBillPullToPay {
            get {
                return ResourceManager.GetString("PayReminderBillPullToPay", resourceCulture);
            }
        }

        public static string PayReminderBillTitle {
            get {
                return ResourceManager.GetString("PayReminderBillTitle", resourceCulture);
            }
        }

        public static string PayTitle {
            get {
                return ResourceManager.GetString("PayTitle", resourceCulture);
            }
        }

        public static string PaydayAmount {
            get {
                return ResourceManager.GetString("PaydayAmount", resourceCulture);
            }
        }

        public static string PaydayArchived {
            get {
                return ResourceManager.GetString("PaydayArchived", resourceCulture);
            }
        }

        public static string PaydayDay {
            get {
                return ResourceManager.GetString("PaydayDay", resourceCulture);
            }
        }

        public static string PaydayDayOfMonth {
            get {
                return ResourceManager.GetString("PaydayDayOfMonth", resourceCulture);
            }
        }

        public static string PaydayDayOfMonth1 {
            get {
                return ResourceManager.GetString("PaydayDayOfMonth1", resourceCulture);
            }
        }

        public static string PaydayDayOfMonth2 {
            get {
                return ResourceManager.GetString("PaydayDayOfMonth2", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthFirstBusinessDay {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthFirstBusinessDay", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthFirstFriday {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthFirstFriday", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthFourthWednesday {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthFourthWednesday", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthLastBusinessDay {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthLastBusinessDay", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthLastFriday {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthLastFriday", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthSecondWednesday {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthSecondWednesday", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthSpecificDay {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthSpecificDay", resourceCulture);
            }
        }

        public static string PaydayDayOfMonthThirdWednesday {
            get {
                return ResourceManager.GetString("PaydayDayOfMonthThirdWednesday", resourceCulture);
            }
        }

        public static string PaydayDayOfWeek {
            get {
                return ResourceManager.GetString("PaydayDayOfWeek", resourceCulture);
            }
        }

        public static string PaydayDetailsBiweekly {
            get {
                return ResourceManager.GetString("PaydayDetailsBiweekly", resourceCulture);
            }
        }

        public static string PaydayDetailsMonthly {
            get {
                return ResourceManager.GetString("PaydayDetailsMonthly", resourceCulture);
            }
        }

        public static string PaydayDetailsOneTime {
            get {
                return ResourceManager.GetString("PaydayDetailsOneTime", resourceCulture);
            }
        }

        public static string PaydayDetailsSemimonthly {
            get {
                return ResourceManager.GetString("PaydayDetailsSemimonthly", resourceCulture);
            }
        }

        public static string PaydayDetailsWeekly {
            get {
                return ResourceManager.GetString("PaydayDetailsWeekly", resourceCulture);
            }
        }

        public static string PaydayFormat {
            get {
                return ResourceManager.GetString("PaydayFormat", resourceCulture);
            }
        }

        public static string PaydayFrequency {
            get {
                return ResourceManager.GetString("PaydayFrequency", resourceCulture);
            }
        }

        public static string PaydayFrequencyBiweekly {
            get {
                return ResourceManager.GetString("PaydayFrequencyBiweekly", resourceCulture);
            }
        }

        public static string PaydayFrequencyMonthly {
            get {
                return ResourceManager.GetString("PaydayFrequencyMonthly", resourceCulture);
            }
        }

        public static string PaydayFrequencyOneTime {
            get {
                return ResourceManager.GetString("PaydayFrequencyOneTime", resourceCulture);
            }
        }

        public static string PaydayFrequencySemimonthly {
            get {
                return ResourceManager.GetString("PaydayFrequencySemimonthly", resourceCulture);
            }
        }

        public static string PaydayFrequencyWeekly {
            get {
                return ResourceManager.GetString("PaydayFrequencyWeekly", resourceCulture);
            }
        }

        public static string PaydayNextOccurrence {
            get {
                return ResourceManager.GetString("PaydayNextOccurrence", resourceCulture);
            }
        }

        public static string PaydayNextOccurrenceFormat {
            get {
                return ResourceManager.GetString("PaydayNextOccurrenceFormat", resourceCulture);
            }
        }

        public static string PaydayNickname {
            get {
                return ResourceManager.GetString("PaydayNickname", resourceCulture);
            }
        }

        public static string PaydayNotificationsOptionName {
            get {
                return ResourceManager.GetString("PaydayNotificationsOptionName", resourceCulture);
            }
        }

        public static string PaydayPaidPaystubs {
            get {
                return ResourceManager.GetString("PaydayPaidPaystubs", resourceCulture);
            }
        }

        public static string PaydayRemoved {
            get {
                return ResourceManager.GetString("PaydayRemoved", resourceCulture);
            }
        }

        public static string PaydayRemovedDescription {
            get {
                return ResourceManager.GetString("PaydayRemovedDescription", resourceCulture);
            }
        }

        public static string PaydayTitle {
            get {
                return ResourceManager.GetString("PaydayTitle", resourceCulture);
            }
        }

        public static string PaydayUnpaidPaystubs {
            get {
                return ResourceManager.GetString("PaydayUnpaidPaystubs", resourceCulture);
            }
        }

        public static string PaydaysError {
            get {
                return ResourceManager.GetString("PaydaysError", resourceCulture);
            }
        }

        public static string PaydaysNone {
            get {
                return ResourceManager.GetString("PaydaysNone", resourceCulture);
            }
        }

        public static string PaydaysTitle {
            get {
                return ResourceManager.GetString("PaydaysTitle", resourceCulture);
            }
        }

        public static string PaydaysToolTip {
            get {
                return ResourceManager.GetString("PaydaysToolTip", resourceCulture);
            }
        }

        public static string PaymentNoticeOutsideDorladex {
            get {
                return ResourceManager.GetString("PaymentNoticeOutsideDorladex", resourceCulture);
            }
        }

        public static string PaymentNoticePending {
            get {
                return ResourceManager.GetString("PaymentNoticePending", resourceCulture);
            }
        }

        public static string PaymentNoticeReversed {
            get {
                return ResourceManager.GetString("PaymentNoticeReversed", resourceCulture);
            }
        }

        public static string PaymentOptionCoupons {
            get {
                return ResourceManager.GetString("PaymentOptionCoupons", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePay {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePay", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayApple {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayApple", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayGoogle {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayGoogle", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayPayPal {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayPayPal", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayPopupDescription {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayPopupDescription", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayPopupNoThanks {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayPopupNoThanks", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayPopupTitle {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayPopupTitle", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePayPopupUpdateMe {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePayPopupUpdateMe", resourceCulture);
            }
        }

        public static string PaymentOptionDevicePaySubtext {
            get {
                return ResourceManager.GetString("PaymentOptionDevicePaySubtext", resourceCulture);
            }
        }

        public static string PaymentOptionFree {
            get {
                return ResourceManager.GetString("PaymentOptionFree", resourceCulture);
            }
        }

        public static string PaymentOptionPaid {
            get {
                return ResourceManager.GetString("PaymentOptionPaid", resourceCulture);
            }
        }

        public static string PaymentOptionPreviouslyUsed {
            get {
                return ResourceManager.GetString("PaymentOptionPreviouslyUsed", resourceCulture);
            }
        }

        public static string PaymentOptionPrism {
            get {
                return ResourceManager.GetString("PaymentOptionPrism", resourceCulture);
            }
        }

        public static string PaymentSubtitlePaid {
            get {
                return ResourceManager.GetString("PaymentSubtitlePaid", resourceCulture);
            }
        }

        public static string PaymentSubtitlePending {
            get {
                return ResourceManager.GetString("PaymentSubtitlePending", resourceCulture);
            }
        }

        public static string PaymentSubtitleProcessing {
            get {
                return ResourceManager.GetString("PaymentSubtitleProcessing", resourceCulture);
            }
        }

        public static string PaymentSubtitleReversed {
            get {
                return ResourceManager.GetString("PaymentSubtitleReversed", resourceCulture);
            }
        }

        public static string PaymentsNoPaymentsFormat {
            get {
                return ResourceManager.GetString("PaymentsNoPaymentsFormat", resourceCulture);
            }
        }

        public static string PaymentsPaymentHistoryDisabledFormat {
            get {
                return ResourceManager.GetString("PaymentsPaymentHistoryDisabledFormat", resourceCulture);
            }
        }
    }
}
