/*
 * Adds to the Strings resource class one read-only static property per localized text, from
 * VerifyEmailMessage through YoureAllSet. Each getter calls ResourceManager.GetString with a
 * literal key equal to the property name and the class's resourceCulture, so it reads the current
 * culture setting on every call and keeps no copy. A key missing from the resources yields null
 * rather than an exception.
 */
namespace Dorladex.Resources {
    public partial class Strings {
        
        /// <summary>
        /// The literal key, not the property name, is what must exist in the resource files;
        /// renaming the property leaves the lookup unchanged.
        /// </summary>
        public static string VerifyEmailMessage {
            get {
                return ResourceManager.GetString("VerifyEmailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate key from VerifyEmailMessage, so a missing title does not fall back to the
        /// message text.
        /// </summary>
        public static string VerifyEmailTitle {
            get {
                return ResourceManager.GetString("VerifyEmailTitle", resourceCulture);
            }
        }
        
        public static string VibrationOptionName {
            get {
                return ResourceManager.GetString("VibrationOptionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewBillAmount and the longer ViewBillAmount* keys below are independent entries; none
        /// is derived from another.
        /// </summary>
        public static string ViewBillAmount {
            get {
                return ResourceManager.GetString("ViewBillAmount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read fresh on each access, so a Culture change takes effect on the next get.
        /// </summary>
        public static string ViewBillAmountDue {
            get {
                return ResourceManager.GetString("ViewBillAmountDue", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ViewBillAmountDue; callers choose between the two, and this getter does no
        /// check on any amount.
        /// </summary>
        public static string ViewBillAmountDueEmpty {
            get {
                return ResourceManager.GetString("ViewBillAmountDueEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Long variant is a separate key; removing either entry leaves the other intact.
        /// </summary>
        public static string ViewBillAmountDueEmptyLong {
            get {
                return ResourceManager.GetString("ViewBillAmountDueEmptyLong", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite the Formatted suffix, the getter applies no formatting and returns the stored
        /// text as is.
        /// </summary>
        public static string ViewBillAmountDueFormatted {
            get {
                return ResourceManager.GetString("ViewBillAmountDueFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other Formatted properties here, returns the raw resource text without
        /// inserting any values.
        /// </summary>
        public static string ViewBillAmountPaidFormatted {
            get {
                return ResourceManager.GetString("ViewBillAmountPaidFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lookup key ViewBillAmountPaidToBillerFormatted; a typo in either the literal or the
        /// resource name makes the lookup fail.
        /// </summary>
        public static string ViewBillAmountPaidToBillerFormatted {
            get {
                return ResourceManager.GetString("ViewBillAmountPaidToBillerFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewBillAmountPlannedFormatted is a key of its own, unrelated at lookup time to the Paid
        /// and Remaining variants.
        /// </summary>
        public static string ViewBillAmountPlannedFormatted {
            get {
                return ResourceManager.GetString("ViewBillAmountPlannedFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up with the resourceCulture shared by every property of Strings.
        /// </summary>
        public static string ViewBillAmountRemainingFormatted {
            get {
                return ResourceManager.GetString("ViewBillAmountRemainingFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired by name with ViewBillAmountSatisfiedMinimumText below, but each has its own
        /// entry.
        /// </summary>
        public static string ViewBillAmountSatisfiedAmountText {
            get {
                return ResourceManager.GetString("ViewBillAmountSatisfiedAmountText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same lookup path as the Amount variant, differing only in the key literal.
        /// </summary>
        public static string ViewBillAmountSatisfiedMinimumText {
            get {
                return ResourceManager.GetString("ViewBillAmountSatisfiedMinimumText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Result follows resourceCulture, or the current UI culture while that is null.
        /// </summary>
        public static string ViewBillCharged {
            get {
                return ResourceManager.GetString("ViewBillCharged", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plain confirmation-number text; the Formatted and MultiFormatted variants are fetched
        /// under separate keys.
        /// </summary>
        public static string ViewBillConfirmationNumber {
            get {
                return ResourceManager.GetString("ViewBillConfirmationNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// No confirmation number is passed in; the getter only returns stored text.
        /// </summary>
        public static string ViewBillConfirmationNumberFormatted {
            get {
                return ResourceManager.GetString("ViewBillConfirmationNumberFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of the single-number entry above, so each can be present or missing on its
        /// own.
        /// </summary>
        public static string ViewBillConfirmationNumberMultiFormatted {
            get {
                return ResourceManager.GetString("ViewBillConfirmationNumberMultiFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Format suffix marks no behavior here; the getter just returns the stored text.
        /// </summary>
        public static string ViewBillDeadlineFormat {
            get {
                return ResourceManager.GetString("ViewBillDeadlineFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up afresh on every call, with no caching in this class.
        /// </summary>
        public static string ViewBillDismissed {
            get {
                return ResourceManager.GetString("ViewBillDismissed", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewBillMinimumDue and ViewBillMinimumDueFormat are distinct keys; neither falls back to
        /// the other.
        /// </summary>
        public static string ViewBillMinimumDue {
            get {
                return ResourceManager.GetString("ViewBillMinimumDue", resourceCulture);
            }
        }
        
        public static string ViewBillMinimumDueFormat {
            get {
                return ResourceManager.GetString("ViewBillMinimumDueFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up ViewBillMinimumRemainingFormatted with the shared resourceCulture.
        /// </summary>
        public static string ViewBillMinimumRemainingFormatted {
            get {
                return ResourceManager.GetString("ViewBillMinimumRemainingFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// The number of payments plays no part in this lookup; only the key literal does.
        /// </summary>
        public static string ViewBillMultiplePaymentsMade {
            get {
                return ResourceManager.GetString("ViewBillMultiplePaymentsMade", resourceCulture);
            }
        }
        
        /// <summary>
        /// Base ViewBillNotice key; the ViewBillNotice* properties that follow are separate
        /// entries, not suffixes appended at runtime.
        /// </summary>
        public static string ViewBillNotice {
            get {
                return ResourceManager.GetString("ViewBillNotice", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from the Bank variant below, which has its own key.
        /// </summary>
        public static string ViewBillNoticeAutomaticFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeAutomaticFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bank variant of the automatic notice, fetched under its own key.
        /// </summary>
        public static string ViewBillNoticeBankAutomaticFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeBankAutomaticFormat", resourceCulture);
            }
        }
        
        public static string ViewBillNoticeDueFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeDueFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ViewBillMinimumDue even though the names overlap.
        /// </summary>
        public static string ViewBillNoticeMinimum {
            get {
                return ResourceManager.GetString("ViewBillNoticeMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        /// NearDeadline and PastDeadline are separate lookups; this class does not choose which one
        /// applies.
        /// </summary>
        public static string ViewBillNoticeNearDeadline {
            get {
                return ResourceManager.GetString("ViewBillNoticeNearDeadline", resourceCulture);
            }
        }
        
        public static string ViewBillNoticePastDeadline {
            get {
                return ResourceManager.GetString("ViewBillNoticePastDeadline", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ViewBillPastDue further down.
        /// </summary>
        public static string ViewBillNoticePastDue {
            get {
                return ResourceManager.GetString("ViewBillNoticePastDue", resourceCulture);
            }
        }
        
        public static string ViewBillNoticePaymentDisabledFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticePaymentDisabledFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from ViewPaymentProcessing; each has its own resource entry.
        /// </summary>
        public static string ViewBillNoticeProcessing {
            get {
                return ResourceManager.GetString("ViewBillNoticeProcessing", resourceCulture);
            }
        }
        
        public static string ViewBillNoticeScheduledAfterDue {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledAfterDue", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of four ScheduledAmount keys; each getter reads only its own literal.
        /// </summary>
        public static string ViewBillNoticeScheduledAmountFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledAmountFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Minute and Minutes variants are two keys; this getter does not choose between them by
        /// any count.
        /// </summary>
        public static string ViewBillNoticeScheduledAmountTodayMinuteFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledAmountTodayMinuteFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural counterpart of the key above, looked up the same way.
        /// </summary>
        public static string ViewBillNoticeScheduledAmountTodayMinutesFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledAmountTodayMinutesFormat", resourceCulture);
            }
        }
        
        public static string ViewBillNoticeScheduledAmountTodayUntilFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledAmountTodayUntilFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewBillNoticeScheduledFormat and its Short variant below are fetched independently.
        /// </summary>
        public static string ViewBillNoticeScheduledFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledFormat", resourceCulture);
            }
        }
        
        public static string ViewBillNoticeScheduledShortFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeScheduledShortFormat", resourceCulture);
            }
        }
        
        public static string ViewBillNoticeServiceScheduledFormat {
            get {
                return ResourceManager.GetString("ViewBillNoticeServiceScheduledFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read with resourceCulture on every access.
        /// </summary>
        public static string ViewBillNoticeShowAsPaid {
            get {
                return ResourceManager.GetString("ViewBillNoticeShowAsPaid", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from ViewBillUnknown and ViewReminderBillNoticeUnknown; all three are separate
        /// entries.
        /// </summary>
        public static string ViewBillNoticeUnknown {
            get {
                return ResourceManager.GetString("ViewBillNoticeUnknown", resourceCulture);
            }
        }
        
        public static string ViewBillPaid {
            get {
                return ResourceManager.GetString("ViewBillPaid", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewBillPaidWith and its two Format variants are separate keys; none is built from
        /// another.
        /// </summary>
        public static string ViewBillPaidWith {
            get {
                return ResourceManager.GetString("ViewBillPaidWith", resourceCulture);
            }
        }
        
        public static string ViewBillPaidWithFormat {
            get {
                return ResourceManager.GetString("ViewBillPaidWithFormat", resourceCulture);
            }
        }
        
        public static string ViewBillPaidWithNumberFormat {
            get {
                return ResourceManager.GetString("ViewBillPaidWithNumberFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plain and Formatted past-due texts are looked up under different keys.
        /// </summary>
        public static string ViewBillPastDue {
            get {
                return ResourceManager.GetString("ViewBillPastDue", resourceCulture);
            }
        }
        
        public static string ViewBillPastDueFormatted {
            get {
                return ResourceManager.GetString("ViewBillPastDueFormatted", resourceCulture);
            }
        }
        
        public static string ViewBillPaymentQuestion {
            get {
                return ResourceManager.GetString("ViewBillPaymentQuestion", resourceCulture);
            }
        }
        
        public static string ViewBillPaymentsDescription {
            get {
                return ResourceManager.GetString("ViewBillPaymentsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned as stored, with no argument substitution.
        /// </summary>
        public static string ViewBillSkipped {
            get {
                return ResourceManager.GetString("ViewBillSkipped", resourceCulture);
            }
        }
        
        public static string ViewBillTotal {
            get {
                return ResourceManager.GetString("ViewBillTotal", resourceCulture);
            }
        }
        
        public static string ViewBillUnknown {
            get {
                return ResourceManager.GetString("ViewBillUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bank and card descriptions are fetched under separate keys, as are the upsell variants
        /// below.
        /// </summary>
        public static string ViewBillVirtualBankDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualBankDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both, Credit and Debit upsell texts are three lookups; this class does not pick among
        /// them.
        /// </summary>
        public static string ViewBillVirtualBankUpsellBothDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualBankUpsellBothDescription", resourceCulture);
            }
        }
        
        public static string ViewBillVirtualBankUpsellCreditDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualBankUpsellCreditDescription", resourceCulture);
            }
        }
        
        public static string ViewBillVirtualBankUpsellDebitDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualBankUpsellDebitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The short upsell text has its own key and does not fall back to the longer ones.
        /// </summary>
        public static string ViewBillVirtualBankUpsellShortDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualBankUpsellShortDescription", resourceCulture);
            }
        }
        
        public static string ViewBillVirtualCardDescription {
            get {
                return ResourceManager.GetString("ViewBillVirtualCardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewPayment* keys form a group independent of the ViewBill* entries above, even where
        /// suffixes match.
        /// </summary>
        public static string ViewPaymentAmount {
            get {
                return ResourceManager.GetString("ViewPaymentAmount", resourceCulture);
            }
        }
        
        public static string ViewPaymentAmountPaid {
            get {
                return ResourceManager.GetString("ViewPaymentAmountPaid", resourceCulture);
            }
        }
        
        public static string ViewPaymentCanceled {
            get {
                return ResourceManager.GetString("ViewPaymentCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same suffix as ViewBillConfirmationNumber but a different key, so the two can differ per
        /// culture.
        /// </summary>
        public static string ViewPaymentConfirmationNumber {
            get {
                return ResourceManager.GetString("ViewPaymentConfirmationNumber", resourceCulture);
            }
        }
        
        public static string ViewPaymentConfirmationNumberFormatted {
            get {
                return ResourceManager.GetString("ViewPaymentConfirmationNumberFormatted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Hold and HoldPaid are separate lookups under their own keys.
        /// </summary>
        public static string ViewPaymentHold {
            get {
                return ResourceManager.GetString("ViewPaymentHold", resourceCulture);
            }
        }
        
        public static string ViewPaymentHoldPaid {
            get {
                return ResourceManager.GetString("ViewPaymentHoldPaid", resourceCulture);
            }
        }
        
        /// <summary>
        /// PaidDate and PaidDateFormat are distinct keys; no date is supplied to either getter.
        /// </summary>
        public static string ViewPaymentPaidDate {
            get {
                return ResourceManager.GetString("ViewPaymentPaidDate", resourceCulture);
            }
        }
        
        public static string ViewPaymentPaidDateFormat {
            get {
                return ResourceManager.GetString("ViewPaymentPaidDateFormat", resourceCulture);
            }
        }
        
        public static string ViewPaymentProcessing {
            get {
                return ResourceManager.GetString("ViewPaymentProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        /// Mirrors the PaidDate pair: ReversedDate and ReversedDateFormat are separate entries.
        /// </summary>
        public static string ViewPaymentReversedDate {
            get {
                return ResourceManager.GetString("ViewPaymentReversedDate", resourceCulture);
            }
        }
        
        public static string ViewPaymentReversedDateFormat {
            get {
                return ResourceManager.GetString("ViewPaymentReversedDateFormat", resourceCulture);
            }
        }
        
        public static string ViewPaymentTitle {
            get {
                return ResourceManager.GetString("ViewPaymentTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read with resourceCulture each time the property is read.
        /// </summary>
        public static string ViewPaystubPay {
            get {
                return ResourceManager.GetString("ViewPaystubPay", resourceCulture);
            }
        }
        
        public static string ViewPaystubTitle {
            get {
                return ResourceManager.GetString("ViewPaystubTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The empty-state description is a separate key from the section and header texts that
        /// follow.
        /// </summary>
        public static string ViewRecentPaymentsEmptyDescription {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsEmptyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Other, Processing and Scheduled headers are three independent lookups.
        /// </summary>
        public static string ViewRecentPaymentsOtherHeader {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsOtherHeader", resourceCulture);
            }
        }
        
        public static string ViewRecentPaymentsProcessingHeader {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsProcessingHeader", resourceCulture);
            }
        }
        
        public static string ViewRecentPaymentsScheduledHeader {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsScheduledHeader", resourceCulture);
            }
        }
        
        public static string ViewRecentPaymentsSection {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsSection", resourceCulture);
            }
        }
        
        public static string ViewRecentPaymentsTitle {
            get {
                return ResourceManager.GetString("ViewRecentPaymentsTitle", resourceCulture);
            }
        }
        
        public static string ViewReminderBillNoticeUnknown {
            get {
                return ResourceManager.GetString("ViewReminderBillNoticeUnknown", resourceCulture);
            }
        }
        
        public static string ViewStatementTitle {
            get {
                return ResourceManager.GetString("ViewStatementTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// ViewWebsite and ViewWebsiteShort are separate keys; neither is derived by shortening the
        /// other.
        /// </summary>
        public static string ViewWebsite {
            get {
                return ResourceManager.GetString("ViewWebsite", resourceCulture);
            }
        }
        
        public static string ViewWebsiteShort {
            get {
                return ResourceManager.GetString("ViewWebsiteShort", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WelcomeV2 keys carry V2 only in their literals; lookup works the same as for every
        /// other property.
        /// </summary>
        public static string WelcomeV2AddMoreBills {
            get {
                return ResourceManager.GetString("WelcomeV2AddMoreBills", resourceCulture);
            }
        }
        
        public static string WelcomeV2ContactUs {
            get {
                return ResourceManager.GetString("WelcomeV2ContactUs", resourceCulture);
            }
        }
        
        public static string WelcomeV2CustomizeTheme {
            get {
                return ResourceManager.GetString("WelcomeV2CustomizeTheme", resourceCulture);
            }
        }
        
        public static string WelcomeV2MainText {
            get {
                return ResourceManager.GetString("WelcomeV2MainText", resourceCulture);
            }
        }
        
        public static string WelcomeV2PayBill {
            get {
                return ResourceManager.GetString("WelcomeV2PayBill", resourceCulture);
            }
        }
        
        public static string WelcomeV2Title {
            get {
                return ResourceManager.GetString("WelcomeV2Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// WeveGotYouAt and WeveGotYouAtFormat are distinct entries, and the getter inserts nothing
        /// into either.
        /// </summary>
        public static string WeveGotYouAt {
            get {
                return ResourceManager.GetString("WeveGotYouAt", resourceCulture);
            }
        }
        
        public static string WeveGotYouAtFormat {
            get {
                return ResourceManager.GetString("WeveGotYouAtFormat", resourceCulture);
            }
        }
        
        public static string WhatAreIdentificationCodes {
            get {
                return ResourceManager.GetString("WhatAreIdentificationCodes", resourceCulture);
            }
        }
        
        public static string YourAccountTitle {
            get {
                return ResourceManager.GetString("YourAccountTitle", resourceCulture);
            }
        }
        
        public static string YourPaydayTitle {
            get {
                return ResourceManager.GetString("YourPaydayTitle", resourceCulture);
            }
        }
        
        public static string YoureAllSet {
            get {
                return ResourceManager.GetString("YoureAllSet", resourceCulture);
            }
        }
    }
}
