/*
 * Exposes one alphabetical block of localized text as static read-only properties on the partial
 * Strings class. Each getter passes a key and the shared resourceCulture to
 * ResourceManager.GetString and returns the result unchanged. Nothing is stored in this part of
 * the class, so every read is a fresh lookup that follows whatever culture resourceCulture holds
 * at that moment. The getters do not call one another and can be read in any order. The only
 * shared state they touch is ResourceManager and resourceCulture, which this part reads but never
 * assigns.
 */
namespace Dorladex.Resources {
	using System.Resources;
	
	public partial class Strings {
		
		/// <summary>
		/// The key literal inside each getter is what the lookup uses, not the property name.
		/// Renaming the property keeps the same resource entry. Editing the literal points the
		/// getter at a different entry, and a literal with no matching entry in the resources gives
		/// no text.
		/// </summary>
		public static string ConfirmLinkAccountTitle {
			get {
				// With a System.Resources.ResourceManager, a null culture means the current UI
				// culture. A specific culture falls back to its neutral parent and then to the
				// default resources. If no level has the key, the result is null rather than an
				// exception.
				return ResourceManager.GetString("ConfirmLinkAccountTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Each getter stands alone, so adding or removing one cannot change what any other
		/// returns. The only coupling between them is the shared resourceCulture they all pass.
		/// </summary>
		public static string ConnectBillersTitle {
			get {
				return ResourceManager.GetString("ConnectBillersTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// ConnectivityDescription and ConnectivityTitle are two separate keys and two separate
		/// lookups. Reading both and then changing resourceCulture in between could give a pair in
		/// different languages.
		/// </summary>
		public static string ConnectivityDescription {
			get {
				return ResourceManager.GetString("ConnectivityDescription", resourceCulture);
			}
		}
		
		public static string ConnectivityTitle {
			get {
				return ResourceManager.GetString("ConnectivityTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// No caching happens here. A second read of ContactUs repeats the whole lookup, so code
		/// reading it in a loop pays that cost on each pass.
		/// </summary>
		public static string ContactUs {
			get {
				return ResourceManager.GetString("ContactUs", resourceCulture);
			}
		}
		
		/// <summary>
		/// CouldNotSave returns whatever text the current culture resolves. Callers cannot tell a
		/// translated value from a fallback to the default resources, because both arrive as a
		/// plain string.
		/// </summary>
		public static string CouldNotSave {
			get {
				return ResourceManager.GetString("CouldNotSave", resourceCulture);
			}
		}
		
		/// <summary>
		/// CouponPaymentTermsAccept through CouponPaymentTermsTitle are five independent keys. The
		/// digits in CouponPaymentTermsStep1 and CouponPaymentTermsStep2 are part of the key text.
		/// Nothing here iterates over steps, so a third step would need its own property and its
		/// own entry.
		/// </summary>
		public static string CouponPaymentTermsAccept {
			get {
				return ResourceManager.GetString("CouponPaymentTermsAccept", resourceCulture);
			}
		}
		
		public static string CouponPaymentTermsDescription {
			get {
				return ResourceManager.GetString("CouponPaymentTermsDescription", resourceCulture);
			}
		}
		
		public static string CouponPaymentTermsStep1 {
			get {
				return ResourceManager.GetString("CouponPaymentTermsStep1", resourceCulture);
			}
		}
		
		public static string CouponPaymentTermsStep2 {
			get {
				return ResourceManager.GetString("CouponPaymentTermsStep2", resourceCulture);
			}
		}
		
		public static string CouponPaymentTermsTitle {
			get {
				return ResourceManager.GetString("CouponPaymentTermsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// CouponUpsellAddDescription and CouponUpsellLinkDescription are distinct keys. Choosing
		/// between them is left to the caller, since neither getter takes any input that could pick
		/// one over the other.
		/// </summary>
		public static string CouponUpsellAddDescription {
			get {
				return ResourceManager.GetString("CouponUpsellAddDescription", resourceCulture);
			}
		}
		
		public static string CouponUpsellLinkDescription {
			get {
				return ResourceManager.GetString("CouponUpsellLinkDescription", resourceCulture);
			}
		}
		
		public static string CouponUpsellTitle {
			get {
				return ResourceManager.GetString("CouponUpsellTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The CrossSell properties come in numbered pairs per platform name, each with its own
		/// literal key. No getter builds a key from a platform and a number, so a caller that wants
		/// the "2" text must name that property directly.
		/// </summary>
		public static string CrossSellAndroid1 {
			get {
				return ResourceManager.GetString("CrossSellAndroid1", resourceCulture);
			}
		}
		
		public static string CrossSellAndroid2 {
			get {
				return ResourceManager.GetString("CrossSellAndroid2", resourceCulture);
			}
		}
		
		/// <summary>
		/// CrossSellAndroidTablet1 is a key of its own, not CrossSellAndroid1 with a suffix added
		/// at run time. Each platform variant resolves independently, and a missing entry for one
		/// does not fall back to the other.
		/// </summary>
		public static string CrossSellAndroidTablet1 {
			get {
				return ResourceManager.GetString("CrossSellAndroidTablet1", resourceCulture);
			}
		}
		
		public static string CrossSellAndroidTablet2 {
			get {
				return ResourceManager.GetString("CrossSellAndroidTablet2", resourceCulture);
			}
		}
		
		public static string CrossSellIPad1 {
			get {
				return ResourceManager.GetString("CrossSellIPad1", resourceCulture);
			}
		}
		
		public static string CrossSellIPad2 {
			get {
				return ResourceManager.GetString("CrossSellIPad2", resourceCulture);
			}
		}
		
		public static string CrossSellIPhone1 {
			get {
				return ResourceManager.GetString("CrossSellIPhone1", resourceCulture);
			}
		}
		
		public static string CrossSellIPhone2 {
			get {
				return ResourceManager.GetString("CrossSellIPhone2", resourceCulture);
			}
		}
		
		public static string CrossSellPhone1 {
			get {
				return ResourceManager.GetString("CrossSellPhone1", resourceCulture);
			}
		}
		
		public static string CrossSellPhone2 {
			get {
				return ResourceManager.GetString("CrossSellPhone2", resourceCulture);
			}
		}
		
		public static string CrossSellWindows1 {
			get {
				return ResourceManager.GetString("CrossSellWindows1", resourceCulture);
			}
		}
		
		public static string CrossSellWindows2 {
			get {
				return ResourceManager.GetString("CrossSellWindows2", resourceCulture);
			}
		}
		
		/// <summary>
		/// CurrencyAmount is fetched like every other entry here. Any number it describes is not
		/// involved in the lookup, because the getter takes no arguments.
		/// </summary>
		public static string CurrencyAmount {
			get {
				return ResourceManager.GetString("CurrencyAmount", resourceCulture);
			}
		}
		
		/// <summary>
		/// Keys ending in Format return the stored text with any placeholders still in it. Filling
		/// them happens at the call site. With String.Format, a placeholder index at or beyond the
		/// number of arguments supplied throws a FormatException. A translated value must therefore
		/// use no higher indices than the callers pass.
		/// </summary>
		public static string CurrencyMaxFormat {
			get {
				return ResourceManager.GetString("CurrencyMaxFormat", resourceCulture);
			}
		}
		
		public static string CurrencyMinFormat {
			get {
				return ResourceManager.GetString("CurrencyMinFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// CurrencyMinMaxFormat is its own entry and is not composed from CurrencyMinFormat and
		/// CurrencyMaxFormat. Changing the text of the single-bound keys leaves the combined one as
		/// it was.
		/// </summary>
		public static string CurrencyMinMaxFormat {
			get {
				return ResourceManager.GetString("CurrencyMinMaxFormat", resourceCulture);
			}
		}
		
		public static string CustomerSupportEmailTitle {
			get {
				return ResourceManager.GetString("CustomerSupportEmailTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// CustomerSupportEmailTitleFormat and CustomerSupportEmailTitle are unrelated lookups. The
		/// format variant does not wrap or reuse the plain one, so both need their own translation.
		/// </summary>
		public static string CustomerSupportEmailTitleFormat {
			get {
				return ResourceManager.GetString("CustomerSupportEmailTitleFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// The DeleteAccount entries are separate keys for the confirm text, the description format
		/// and the title. Only DeleteAccountDescriptionFormat carries Format in its name, which
		/// marks it as the one expected to hold placeholders.
		/// </summary>
		public static string DeleteAccountConfirm {
			get {
				return ResourceManager.GetString("DeleteAccountConfirm", resourceCulture);
			}
		}
		
		public static string DeleteAccountDescriptionFormat {
			get {
				return ResourceManager.GetString("DeleteAccountDescriptionFormat", resourceCulture);
			}
		}
		
		public static string DeleteAccountTitle {
			get {
				return ResourceManager.GetString("DeleteAccountTitle", resourceCulture);
			}
		}
		
		public static string DeleteNotificationConfirm {
			get {
				return ResourceManager.GetString("DeleteNotificationConfirm", resourceCulture);
			}
		}
		
		public static string DeleteNotificationDescription {
			get {
				return ResourceManager.GetString("DeleteNotificationDescription", resourceCulture);
			}
		}
		
		public static string DeleteNotificationTitle {
			get {
				return ResourceManager.GetString("DeleteNotificationTitle", resourceCulture);
			}
		}
		
		public static string DeletePaydayConfirm {
			get {
				return ResourceManager.GetString("DeletePaydayConfirm", resourceCulture);
			}
		}
		
		public static string DeletePaydayDescription {
			get {
				return ResourceManager.GetString("DeletePaydayDescription", resourceCulture);
			}
		}
		
		public static string DeletePaydayTitle {
			get {
				return ResourceManager.GetString("DeletePaydayTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DeletePendingDescriptionFormat is returned raw, like the other Format keys. Whatever
		/// value is substituted into it is supplied by the caller, not by this getter.
		/// </summary>
		public static string DeletePendingDescriptionFormat {
			get {
				return ResourceManager.GetString("DeletePendingDescriptionFormat", resourceCulture);
			}
		}
		
		public static string DeletePrismAccountConfirm {
			get {
				return ResourceManager.GetString("DeletePrismAccountConfirm", resourceCulture);
			}
		}
		
		/// <summary>
		/// The trailing 1 in DeletePrismAccountDescription1 and DeletePrismAccountTitle1 is part of
		/// the key. A lookup for the name without the digit would target a different entry.
		/// </summary>
		public static string DeletePrismAccountDescription1 {
			get {
				return ResourceManager.GetString("DeletePrismAccountDescription1", resourceCulture);
			}
		}
		
		public static string DeletePrismAccountTitle1 {
			get {
				return ResourceManager.GetString("DeletePrismAccountTitle1", resourceCulture);
			}
		}
		
		/// <summary>
		/// DeletePrismFeedbackDescription, DeletePrismFeedbackTitle and DeletePrismMessageUs are
		/// looked up one by one. Each can resolve to a different fallback level if only some of
		/// them are translated for the active culture.
		/// </summary>
		public static string DeletePrismFeedbackDescription {
			get {
				return ResourceManager.GetString("DeletePrismFeedbackDescription", resourceCulture);
			}
		}
		
		public static string DeletePrismFeedbackTitle {
			get {
				return ResourceManager.GetString("DeletePrismFeedbackTitle", resourceCulture);
			}
		}
		
		public static string DeletePrismMessageUs {
			get {
				return ResourceManager.GetString("DeletePrismMessageUs", resourceCulture);
			}
		}
		
		public static string DeleteReminderConfirm {
			get {
				return ResourceManager.GetString("DeleteReminderConfirm", resourceCulture);
			}
		}
		
		/// <summary>
		/// DeleteReminderDescriptionFormat follows the same Format rule. Placeholder indices must
		/// agree with the argument list at the call site in every culture's translation.
		/// </summary>
		public static string DeleteReminderDescriptionFormat {
			get {
				return ResourceManager.GetString("DeleteReminderDescriptionFormat", resourceCulture);
			}
		}
		
		public static string DeleteReminderTitle {
			get {
				return ResourceManager.GetString("DeleteReminderTitle", resourceCulture);
			}
		}
		
		public static string DeleteServiceConfirm {
			get {
				return ResourceManager.GetString("DeleteServiceConfirm", resourceCulture);
			}
		}
		
		public static string DeleteServiceDescriptionFormat {
			get {
				return ResourceManager.GetString("DeleteServiceDescriptionFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// DeleteServiceProofsValidDescriptionFormat and DeleteServiceDescriptionFormat are
		/// separate entries. Picking one over the other happens wherever they are read, since the
		/// getters themselves make no decision.
		/// </summary>
		public static string DeleteServiceProofsValidDescriptionFormat {
			get {
				return ResourceManager.GetString("DeleteServiceProofsValidDescriptionFormat", resourceCulture);
			}
		}
		
		public static string DeleteServiceTitle {
			get {
				return ResourceManager.GetString("DeleteServiceTitle", resourceCulture);
			}
		}
		
		public static string DeleteSuggestionConfirm {
			get {
				return ResourceManager.GetString("DeleteSuggestionConfirm", resourceCulture);
			}
		}
		
		public static string DeleteSuggestionDescriptionFormat {
			get {
				return ResourceManager.GetString("DeleteSuggestionDescriptionFormat", resourceCulture);
			}
		}
		
		public static string DeleteSuggestionTitle {
			get {
				return ResourceManager.GetString("DeleteSuggestionTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DeletingPrismAccount is a single lookup with no arguments. Any progress or state it
		/// might reflect is not known to this code.
		/// </summary>
		public static string DeletingPrismAccount {
			get {
				return ResourceManager.GetString("DeletingPrismAccount", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Demo keys form the largest run in this block. Each is a direct lookup, and none of
		/// them reads another's result to build its own.
		/// </summary>
		public static string DemoConnectNagConnect {
			get {
				return ResourceManager.GetString("DemoConnectNagConnect", resourceCulture);
			}
		}
		
		public static string DemoConnectNagPay {
			get {
				return ResourceManager.GetString("DemoConnectNagPay", resourceCulture);
			}
		}
		
		public static string DemoConnectSubtitle {
			get {
				return ResourceManager.GetString("DemoConnectSubtitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Paired keys such as DemoConnectSubtitle and DemoConnectSubtitleDone, or DemoConnectTitle
		/// and DemoConnectTitleDone, are distinct entries. Switching between them is up to the
		/// reader of these properties.
		/// </summary>
		public static string DemoConnectSubtitleDone {
			get {
				return ResourceManager.GetString("DemoConnectSubtitleDone", resourceCulture);
			}
		}
		
		public static string DemoConnectTitle {
			get {
				return ResourceManager.GetString("DemoConnectTitle", resourceCulture);
			}
		}
		
		public static string DemoConnectTitleDone {
			get {
				return ResourceManager.GetString("DemoConnectTitleDone", resourceCulture);
			}
		}
		
		/// <summary>
		/// DemoConnectTitleShort is a separately stored string, not a truncation of
		/// DemoConnectTitle. Its length depends entirely on the text in the resources for each
		/// culture.
		/// </summary>
		public static string DemoConnectTitleShort {
			get {
				return ResourceManager.GetString("DemoConnectTitleShort", resourceCulture);
			}
		}
		
		public static string DemoFinalSubtitle {
			get {
				return ResourceManager.GetString("DemoFinalSubtitle", resourceCulture);
			}
		}
		
		public static string DemoFinalSummary {
			get {
				return ResourceManager.GetString("DemoFinalSummary", resourceCulture);
			}
		}
		
		public static string DemoFinalSummaryTitle {
			get {
				return ResourceManager.GetString("DemoFinalSummaryTitle", resourceCulture);
			}
		}
		
		public static string DemoFinalTitle {
			get {
				return ResourceManager.GetString("DemoFinalTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DemoPayNag and DemoConnectNagPay are different keys despite the shared words. Editing
		/// one entry leaves the other untouched.
		/// </summary>
		public static string DemoPayNag {
			get {
				return ResourceManager.GetString("DemoPayNag", resourceCulture);
			}
		}
		
		public static string DemoPaySubtitle {
			get {
				return ResourceManager.GetString("DemoPaySubtitle", resourceCulture);
			}
		}
		
		public static string DemoPaySubtitleDone {
			get {
				return ResourceManager.GetString("DemoPaySubtitleDone", resourceCulture);
			}
		}
		
		public static string DemoPayTitle {
			get {
				return ResourceManager.GetString("DemoPayTitle", resourceCulture);
			}
		}
		
		public static string DemoPayTitleDone {
			get {
				return ResourceManager.GetString("DemoPayTitleDone", resourceCulture);
			}
		}
		
		/// <summary>
		/// DemoPayTitleShort mirrors DemoConnectTitleShort as its own stored entry. It is not
		/// derived from DemoPayTitle at run time.
		/// </summary>
		public static string DemoPayTitleShort {
			get {
				return ResourceManager.GetString("DemoPayTitleShort", resourceCulture);
			}
		}
		
		public static string DemoSubtitle {
			get {
				return ResourceManager.GetString("DemoSubtitle", resourceCulture);
			}
		}
		
		public static string DemoTapToShare {
			get {
				return ResourceManager.GetString("DemoTapToShare", resourceCulture);
			}
		}
		
		public static string DemoTitle {
			get {
				return ResourceManager.GetString("DemoTitle", resourceCulture);
			}
		}
		
		public static string DemoTutorialSubtitle {
			get {
				return ResourceManager.GetString("DemoTutorialSubtitle", resourceCulture);
			}
		}
		
		public static string DemoTutorialTitle {
			get {
				return ResourceManager.GetString("DemoTutorialTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DetailedReceiptTitle and DeviceTitle are ordinary single-key lookups, with nothing
		/// beyond the shared resourceCulture affecting their result.
		/// </summary>
		public static string DetailedReceiptTitle {
			get {
				return ResourceManager.GetString("DetailedReceiptTitle", resourceCulture);
			}
		}
		
		public static string DeviceTitle {
			get {
				return ResourceManager.GetString("DeviceTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Properties in this block follow ordinal ordering. For example, DeviceTitle comes before
		/// DevicesCurrent because the uppercase 'T' sorts before the lowercase 's'. The order has
		/// no effect on behavior, but it shows where a new property would slot in.
		/// </summary>
		public static string DevicesCurrent {
			get {
				return ResourceManager.GetString("DevicesCurrent", resourceCulture);
			}
		}
		
		/// <summary>
		/// DevicesError and DevicesNone are two entries. This code gives no text of its own when a
		/// lookup fails, so a missing entry shows up to callers only as a null value.
		/// </summary>
		public static string DevicesError {
			get {
				return ResourceManager.GetString("DevicesError", resourceCulture);
			}
		}
		
		public static string DevicesNone {
			get {
				return ResourceManager.GetString("DevicesNone", resourceCulture);
			}
		}
		
		public static string DevicesTitle {
			get {
				return ResourceManager.GetString("DevicesTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The DiagnosticsTestNotification keys split into Working and NotWorking sets. Each string
		/// is fetched independently, so a partial translation can mix languages within one set.
		/// </summary>
		public static string DiagnosticsTestNotificationButton {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationButton", resourceCulture);
			}
		}
		
		public static string DiagnosticsTestNotificationNotWorkingDescription {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationNotWorkingDescription", resourceCulture);
			}
		}
		
		public static string DiagnosticsTestNotificationNotWorkingTitle {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationNotWorkingTitle", resourceCulture);
			}
		}
		
		public static string DiagnosticsTestNotificationNotWorkingTroubleshoot {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationNotWorkingTroubleshoot", resourceCulture);
			}
		}
		
		public static string DiagnosticsTestNotificationWorkingDescription {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationWorkingDescription", resourceCulture);
			}
		}
		
		public static string DiagnosticsTestNotificationWorkingTitle {
			get {
				return ResourceManager.GetString("DiagnosticsTestNotificationWorkingTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DialUnavailable is a plain lookup. Whether dialing is actually unavailable is never
		/// checked here.
		/// </summary>
		public static string DialUnavailable {
			get {
				return ResourceManager.GetString("DialUnavailable", resourceCulture);
			}
		}
		
		public static string DisableNotificationsConfirm {
			get {
				return ResourceManager.GetString("DisableNotificationsConfirm", resourceCulture);
			}
		}
		
		public static string DisableNotificationsDescription {
			get {
				return ResourceManager.GetString("DisableNotificationsDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// DiscardMessageConfirmation is fetched like the other entries. Its result does not depend
		/// on any message state, because the getter reads only the key and the culture.
		/// </summary>
		public static string DiscardMessageConfirmation {
			get {
				return ResourceManager.GetString("DiscardMessageConfirmation", resourceCulture);
			}
		}
		
		public static string DismissConfirm {
			get {
				return ResourceManager.GetString("DismissConfirm", resourceCulture);
			}
		}
		
		public static string DismissDescription {
			get {
				return ResourceManager.GetString("DismissDescription", resourceCulture);
			}
		}
		
		public static string DismissTitle {
			get {
				return ResourceManager.GetString("DismissTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// DismissUnknownDescription and DismissDescription are separate keys. The getters do not
		/// decide which case applies.
		/// </summary>
		public static string DismissUnknownDescription {
			get {
				return ResourceManager.GetString("DismissUnknownDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// DismissedFormat is returned with its placeholders intact for the caller to fill.
		/// </summary>
		public static string DismissedFormat {
			get {
				return ResourceManager.GetString("DismissedFormat", resourceCulture);
			}
		}
		
		public static string Dropped {
			get {
				return ResourceManager.GetString("Dropped", resourceCulture);
			}
		}
		
		/// <summary>
		/// DueAbsoluteRelativeFormat, DueNowOrSoonFormat and DuePastFormat are three independent
		/// format entries. This code does not compare any due date; it only returns the text.
		/// </summary>
		public static string DueAbsoluteRelativeFormat {
			get {
				return ResourceManager.GetString("DueAbsoluteRelativeFormat", resourceCulture);
			}
		}
		
		public static string DueNowOrSoonFormat {
			get {
				return ResourceManager.GetString("DueNowOrSoonFormat", resourceCulture);
			}
		}
		
		public static string DuePastFormat {
			get {
				return ResourceManager.GetString("DuePastFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Email keys come mostly as Description and Details pairs per topic. Each half is a
		/// separate lookup and can be translated or missing on its own.
		/// </summary>
		public static string EmailAppRemindersDescription {
			get {
				return ResourceManager.GetString("EmailAppRemindersDescription", resourceCulture);
			}
		}
		
		public static string EmailAppRemindersDetails {
			get {
				return ResourceManager.GetString("EmailAppRemindersDetails", resourceCulture);
			}
		}
		
		public static string EmailBillerProblemsDescription {
			get {
				return ResourceManager.GetString("EmailBillerProblemsDescription", resourceCulture);
			}
		}
		
		public static string EmailBillerProblemsDetails {
			get {
				return ResourceManager.GetString("EmailBillerProblemsDetails", resourceCulture);
			}
		}
		
		public static string EmailBillsDescription {
			get {
				return ResourceManager.GetString("EmailBillsDescription", resourceCulture);
			}
		}
		
		public static string EmailBillsDetails {
			get {
				return ResourceManager.GetString("EmailBillsDetails", resourceCulture);
			}
		}
		
		/// <summary>
		/// EmailCustomerSupportShort is a stored entry of its own, not a shortened form of
		/// EmailCustomerSupport made at run time.
		/// </summary>
		public static string EmailCustomerSupport {
			get {
				return ResourceManager.GetString("EmailCustomerSupport", resourceCulture);
			}
		}
		
		public static string EmailCustomerSupportShort {
			get {
				return ResourceManager.GetString("EmailCustomerSupportShort", resourceCulture);
			}
		}
		
		public static string EmailDescription {
			get {
				return ResourceManager.GetString("EmailDescription", resourceCulture);
			}
		}
		
		public static string EmailDigestDescription {
			get {
				return ResourceManager.GetString("EmailDigestDescription", resourceCulture);
			}
		}
		
		public static string EmailDigestDetails {
			get {
				return ResourceManager.GetString("EmailDigestDetails", resourceCulture);
			}
		}
		
		public static string EmailDigestUpsellTitle {
			get {
				return ResourceManager.GetString("EmailDigestUpsellTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// EmailPlaceholder, EmailPlaceholderOptional and EmailPlaceholderRequired are three
		/// entries. None of them is built from another by appending a word.
		/// </summary>
		public static string EmailPlaceholder {
			get {
				return ResourceManager.GetString("EmailPlaceholder", resourceCulture);
			}
		}
		
		public static string EmailPlaceholderOptional {
			get {
				return ResourceManager.GetString("EmailPlaceholderOptional", resourceCulture);
			}
		}
		
		public static string EmailPlaceholderRequired {
			get {
				return ResourceManager.GetString("EmailPlaceholderRequired", resourceCulture);
			}
		}
		
		public static string EmailTipsDescription {
			get {
				return ResourceManager.GetString("EmailTipsDescription", resourceCulture);
			}
		}
		
		public static string EmailTipsDetails {
			get {
				return ResourceManager.GetString("EmailTipsDetails", resourceCulture);
			}
		}
		
		public static string EmailTitle {
			get {
				return ResourceManager.GetString("EmailTitle", resourceCulture);
			}
		}
		
		public static string EmailTransactionsDescription {
			get {
				return ResourceManager.GetString("EmailTransactionsDescription", resourceCulture);
			}
		}
		
		public static string EmailUpdatedDescription {
			get {
				return ResourceManager.GetString("EmailUpdatedDescription", resourceCulture);
			}
		}
		
		public static string EmailUpdatedTitle {
			get {
				return ResourceManager.GetString("EmailUpdatedTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// EmailUpsellPaydayMessage and EmailUpsellReminderMessage are plain lookups.
		/// </summary>
		public static string EmailUpsellPaydayMessage {
			get {
				return ResourceManager.GetString("EmailUpsellPaydayMessage", resourceCulture);
			}
		}
		
		public static string EmailUpsellReminderMessage {
			get {
				return ResourceManager.GetString("EmailUpsellReminderMessage", resourceCulture);
			}
		}
		
		/// <summary>
		/// EmailUpsellReminderMessageFormat and EmailUpsellReminderMessage are different keys. Only
		/// the Format variant is marked as carrying placeholders, so the two are not
		/// interchangeable at a call site that passes arguments.
		/// </summary>
		public static string EmailUpsellReminderMessageFormat {
			get {
				return ResourceManager.GetString("EmailUpsellReminderMessageFormat", resourceCulture);
			}
		}
		
		public static string EmailUpsellServiceMessageFormat {
			get {
				return ResourceManager.GetString("EmailUpsellServiceMessageFormat", resourceCulture);
			}
		}
		
		public static string EmptyLinkedBillsDescription {
			get {
				return ResourceManager.GetString("EmptyLinkedBillsDescription", resourceCulture);
			}
		}
		
		public static string EmptyLinkedBillsTitle {
			get {
				return ResourceManager.GetString("EmptyLinkedBillsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// EndingIn has no Format suffix, so nothing in its name marks it as holding placeholders.
		/// Any text appended to it is the caller's concern.
		/// </summary>
		public static string EndingIn {
			get {
				return ResourceManager.GetString("EndingIn", resourceCulture);
			}
		}
		
		public static string EnterAmountTitle {
			get {
				return ResourceManager.GetString("EnterAmountTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// EnterPin, EnterPinDelete and EnterPinLocked are separate entries. No PIN state is read
		/// here to choose among them.
		/// </summary>
		public static string EnterPin {
			get {
				return ResourceManager.GetString("EnterPin", resourceCulture);
			}
		}
		
		public static string EnterPinDelete {
			get {
				return ResourceManager.GetString("EnterPinDelete", resourceCulture);
			}
		}
		
		public static string EnterPinLocked {
			get {
				return ResourceManager.GetString("EnterPinLocked", resourceCulture);
			}
		}
		
		/// <summary>
		/// ErrorTitle is resolved on each read like the rest. If the key is absent in every culture
		/// the value is null, and any code that concatenates or measures it has to allow for that.
		/// </summary>
		public static string ErrorTitle {
			get {
				return ResourceManager.GetString("ErrorTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The ExclusivePaymentTerms keys mirror the CouponPaymentTerms set in shape, with Accept,
		/// Description, Step1, Step2 and Title. They share no entries, so each set must be
		/// translated separately.
		/// </summary>
		public static string ExclusivePaymentTermsAccept {
			get {
				return ResourceManager.GetString("ExclusivePaymentTermsAccept", resourceCulture);
			}
		}
		
		public static string ExclusivePaymentTermsDescription {
			get {
				return ResourceManager.GetString("ExclusivePaymentTermsDescription", resourceCulture);
			}
		}
		
		public static string ExclusivePaymentTermsStep1 {
			get {
				return ResourceManager.GetString("ExclusivePaymentTermsStep1", resourceCulture);
			}
		}
		
		public static string ExclusivePaymentTermsStep2 {
			get {
				return ResourceManager.GetString("ExclusivePaymentTermsStep2", resourceCulture);
			}
		}
		
		public static string ExclusivePaymentTermsTitle {
			get {
				return ResourceManager.GetString("ExclusivePaymentTermsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// FacebookDescription and FacebookLike are fetched by key only. No call to any outside
		/// service happens here.
		/// </summary>
		public static string FacebookDescription {
			get {
				return ResourceManager.GetString("FacebookDescription", resourceCulture);
			}
		}
		
		public static string FacebookLike {
			get {
				return ResourceManager.GetString("FacebookLike", resourceCulture);
			}
		}
		
		public static string FindByCategory {
			get {
				return ResourceManager.GetString("FindByCategory", resourceCulture);
			}
		}
		
		public static string FirstName {
			get {
				return ResourceManager.GetString("FirstName", resourceCulture);
			}
		}
		
		/// <summary>
		/// FirstRunCategoryDescriptionFormat is a format entry whose arguments come from the
		/// caller.
		/// </summary>
		public static string FirstRunCategoryDescriptionFormat {
			get {
				return ResourceManager.GetString("FirstRunCategoryDescriptionFormat", resourceCulture);
			}
		}
		
		public static string FirstRunSearchEmpty {
			get {
				return ResourceManager.GetString("FirstRunSearchEmpty", resourceCulture);
			}
		}
		
		public static string FirstRunSearchError {
			get {
				return ResourceManager.GetString("FirstRunSearchError", resourceCulture);
			}
		}
		
		public static string FirstRunSearchUpsellTitle {
			get {
				return ResourceManager.GetString("FirstRunSearchUpsellTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// FirstRunSecondPaydayConfirmation and FirstRunSecondPaydayTitle are two independent
		/// lookups.
		/// </summary>
		public static string FirstRunSecondPaydayConfirmation {
			get {
				return ResourceManager.GetString("FirstRunSecondPaydayConfirmation", resourceCulture);
			}
		}
		
		public static string FirstRunSecondPaydayTitle {
			get {
				return ResourceManager.GetString("FirstRunSecondPaydayTitle", resourceCulture);
			}
		}
		
		public static string FirstRunSetupAddMore {
			get {
				return ResourceManager.GetString("FirstRunSetupAddMore", resourceCulture);
			}
		}
		
		public static string FirstRunSetupDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupDescription", resourceCulture);
			}
		}
		
		public static string FirstRunSetupDoneDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupDoneDescription", resourceCulture);
			}
		}
		
		public static string FirstRunSetupFullDoneDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupFullDoneDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// FirstRunSetupNoneDescription, FirstRunSetupOneDescription and FirstRunSetupDescription
		/// are separate entries for different cases. No count is examined here, so the caller has
		/// to pick the matching property.
		/// </summary>
		public static string FirstRunSetupNoneDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupNoneDescription", resourceCulture);
			}
		}
		
		public static string FirstRunSetupOneDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupOneDescription", resourceCulture);
			}
		}
		
		public static string FirstRunSetupOneDoneDescription {
			get {
				return ResourceManager.GetString("FirstRunSetupOneDoneDescription", resourceCulture);
			}
		}
		
		public static string FirstRunTitle {
			get {
				return ResourceManager.GetString("FirstRunTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// FirstRunUpsellDescription1 through FirstRunUpsellDescription3 are three literal keys.
		/// They are not reached through an index, so adding a fourth means adding a property and a
		/// resource entry.
		/// </summary>
		public static string FirstRunUpsellDescription1 {
			get {
				return ResourceManager.GetString("FirstRunUpsellDescription1", resourceCulture);
			}
		}
		
		public static string FirstRunUpsellDescription2 {
			get {
				return ResourceManager.GetString("FirstRunUpsellDescription2", resourceCulture);
			}
		}
		
		public static string FirstRunUpsellDescription3 {
			get {
				return ResourceManager.GetString("FirstRunUpsellDescription3", resourceCulture);
			}
		}
		
		/// <summary>
		/// FollowUpAmountMaximumAmount and FollowUpAmountMinimumAmount return text only. No amount
		/// is validated or compared in these getters.
		/// </summary>
		public static string FollowUpAmountMaximumAmount {
			get {
				return ResourceManager.GetString("FollowUpAmountMaximumAmount", resourceCulture);
			}
		}
		
		public static string FollowUpAmountMinimumAmount {
			get {
				return ResourceManager.GetString("FollowUpAmountMinimumAmount", resourceCulture);
			}
		}
		
		public static string FollowUpConfirm {
			get {
				return ResourceManager.GetString("FollowUpConfirm", resourceCulture);
			}
		}
		
		public static string FollowUpInvalidAccount {
			get {
				return ResourceManager.GetString("FollowUpInvalidAccount", resourceCulture);
			}
		}
		
		public static string FollowUpInvalidAccountMessage {
			get {
				return ResourceManager.GetString("FollowUpInvalidAccountMessage", resourceCulture);
			}
		}
		
		public static string FollowUpInvalidAmount {
			get {
				return ResourceManager.GetString("FollowUpInvalidAmount", resourceCulture);
			}
		}
		
		public static string FollowUpInvalidAmountMessage {
			get {
				return ResourceManager.GetString("FollowUpInvalidAmountMessage", resourceCulture);
			}
		}
		
		/// <summary>
		/// Key matching in a ResourceManager is case-sensitive unless its IgnoreCase is set. The
		/// literal FollowUpInvalidCVV must therefore match the entry's capitalization exactly.
		/// </summary>
		public static string FollowUpInvalidCVV {
			get {
				return ResourceManager.GetString("FollowUpInvalidCVV", resourceCulture);
			}
		}
		
		public static string FollowUpInvalidZip {
			get {
				return ResourceManager.GetString("FollowUpInvalidZip", resourceCulture);
			}
		}
		
		public static string HeadsUp {
			get {
				return ResourceManager.GetString("HeadsUp", resourceCulture);
			}
		}
		
		/// <summary>
		/// HelpNoResults, HelpNoResultsContactUs and HelpNoResultsError are distinct keys. Choosing
		/// among them happens outside these getters.
		/// </summary>
		public static string HelpNoResults {
			get {
				return ResourceManager.GetString("HelpNoResults", resourceCulture);
			}
		}
		
		public static string HelpNoResultsContactUs {
			get {
				return ResourceManager.GetString("HelpNoResultsContactUs", resourceCulture);
			}
		}
		
		public static string HelpNoResultsError {
			get {
				return ResourceManager.GetString("HelpNoResultsError", resourceCulture);
			}
		}
		
		public static string HelpTitle {
			get {
				return ResourceManager.GetString("HelpTitle", resourceCulture);
			}
		}
		
		public static string HelpTopicCategoryOther {
			get {
				return ResourceManager.GetString("HelpTopicCategoryOther", resourceCulture);
			}
		}
		
		/// <summary>
		/// The HelpTopicType keys are looked up individually. No mapping from a type value to a key
		/// exists in this block, and each returns only its own entry.
		/// </summary>
		public static string HelpTopicTypeAbout {
			get {
				return ResourceManager.GetString("HelpTopicTypeAbout", resourceCulture);
			}
		}
		
		public static string HelpTopicTypeCommonQuestions {
			get {
				return ResourceManager.GetString("HelpTopicTypeCommonQuestions", resourceCulture);
			}
		}
		
		public static string HelpTopicTypeGetStarted {
			get {
				return ResourceManager.GetString("HelpTopicTypeGetStarted", resourceCulture);
			}
		}
		
		public static string HelpTopicTypeKnownIssues {
			get {
				return ResourceManager.GetString("HelpTopicTypeKnownIssues", resourceCulture);
			}
		}
		
		public static string HelpTopicTypeNewFeatures {
			get {
				return ResourceManager.GetString("HelpTopicTypeNewFeatures", resourceCulture);
			}
		}
		
		public static string HelpTopics {
			get {
				return ResourceManager.GetString("HelpTopics", resourceCulture);
			}
		}
		
		public static string HelpTopicsError {
			get {
				return ResourceManager.GetString("HelpTopicsError", resourceCulture);
			}
		}
		
		public static string HelpTopicsNone {
			get {
				return ResourceManager.GetString("HelpTopicsNone", resourceCulture);
			}
		}
		
		public static string HelpTopicsNoneKnownIssues {
			get {
				return ResourceManager.GetString("HelpTopicsNoneKnownIssues", resourceCulture);
			}
		}
		
		/// <summary>
		/// HelpUnreadMessageTitle and HelpUnreadMessagesTitle are separate singular and plural
		/// entries. No pluralization logic runs here, so the caller chooses which one fits the
		/// count.
		/// </summary>
		public static string HelpUnreadMessageTitle {
			get {
				return ResourceManager.GetString("HelpUnreadMessageTitle", resourceCulture);
			}
		}
		
		public static string HelpUnreadMessagesTitle {
			get {
				return ResourceManager.GetString("HelpUnreadMessagesTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The HomeScreenTab keys are six independent lookups, one per tab name.
		/// </summary>
		public static string HomeScreenTabAccount {
			get {
				return ResourceManager.GetString("HomeScreenTabAccount", resourceCulture);
			}
		}
		
		public static string HomeScreenTabBills {
			get {
				return ResourceManager.GetString("HomeScreenTabBills", resourceCulture);
			}
		}
		
		public static string HomeScreenTabCalendar {
			get {
				return ResourceManager.GetString("HomeScreenTabCalendar", resourceCulture);
			}
		}
		
		public static string HomeScreenTabDemo {
			get {
				return ResourceManager.GetString("HomeScreenTabDemo", resourceCulture);
			}
		}
		
		public static string HomeScreenTabMoney {
			get {
				return ResourceManager.GetString("HomeScreenTabMoney", resourceCulture);
			}
		}
		
		public static string HomeScreenTabNotifications {
			get {
				return ResourceManager.GetString("HomeScreenTabNotifications", resourceCulture);
			}
		}
		
		public static string IdentificationCode {
			get {
				return ResourceManager.GetString("IdentificationCode", resourceCulture);
			}
		}
		
		/// <summary>
		/// IdentificationCodeCancelFormat, IdentificationCodeConfirmFormat and
		/// IdentificationCodeSyncingFormat each hold their own placeholders. IdentificationCode and
		/// IdentificationCodeDetails are plain entries.
		/// </summary>
		public static string IdentificationCodeCancelFormat {
			get {
				return ResourceManager.GetString("IdentificationCodeCancelFormat", resourceCulture);
			}
		}
		
		public static string IdentificationCodeConfirmFormat {
			get {
				return ResourceManager.GetString("IdentificationCodeConfirmFormat", resourceCulture);
			}
		}
		
		public static string IdentificationCodeDetails {
			get {
				return ResourceManager.GetString("IdentificationCodeDetails", resourceCulture);
			}
		}
		
		public static string IdentificationCodeSyncingFormat {
			get {
				return ResourceManager.GetString("IdentificationCodeSyncingFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Interstitial keys are grouped by topic and suffixed Title, Description or
		/// DescriptionTitle. Each suffix is part of a distinct key.
		/// </summary>
		public static string InterstitialAccurateBalanceDescription {
			get {
				return ResourceManager.GetString("InterstitialAccurateBalanceDescription", resourceCulture);
			}
		}
		
		public static string InterstitialAccurateBalanceDescriptionTitle {
			get {
				return ResourceManager.GetString("InterstitialAccurateBalanceDescriptionTitle", resourceCulture);
			}
		}
		
		public static string InterstitialAccurateBalanceTitle {
			get {
				return ResourceManager.GetString("InterstitialAccurateBalanceTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// InterstitialAddPaymentAccountBank, InterstitialAddPaymentAccountCredit and
		/// InterstitialAddPaymentAccountDebit are three separate entries. No account type is
		/// inspected to choose among them.
		/// </summary>
		public static string InterstitialAddPaymentAccountBank {
			get {
				return ResourceManager.GetString("InterstitialAddPaymentAccountBank", resourceCulture);
			}
		}
		
		public static string InterstitialAddPaymentAccountCredit {
			get {
				return ResourceManager.GetString("InterstitialAddPaymentAccountCredit", resourceCulture);
			}
		}
		
		public static string InterstitialAddPaymentAccountDebit {
			get {
				return ResourceManager.GetString("InterstitialAddPaymentAccountDebit", resourceCulture);
			}
		}
		
		public static string InterstitialAddPaymentAccountDescriptionTitle {
			get {
				return ResourceManager.GetString("InterstitialAddPaymentAccountDescriptionTitle", resourceCulture);
			}
		}
		
		public static string InterstitialAddPaymentAccountTitle {
			get {
				return ResourceManager.GetString("InterstitialAddPaymentAccountTitle", resourceCulture);
			}
		}
		
		public static string InterstitialDontMissBillsDescription {
			get {
				return ResourceManager.GetString("InterstitialDontMissBillsDescription", resourceCulture);
			}
		}
		
		public static string InterstitialDontMissBillsTitle {
			get {
				return ResourceManager.GetString("InterstitialDontMissBillsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// InterstitialGuyPlayingGuitarDescription is resolved like any other key. Nothing in the
		/// key name affects the lookup beyond exact string matching.
		/// </summary>
		public static string InterstitialGuyPlayingGuitarDescription {
			get {
				return ResourceManager.GetString("InterstitialGuyPlayingGuitarDescription", resourceCulture);
			}
		}
		
		public static string InterstitialKeepFreeDescription {
			get {
				return ResourceManager.GetString("InterstitialKeepFreeDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// InterstitialKeepFreeTitle pairs by name with InterstitialKeepFreeDescription. The two
		/// are still fetched independently and can resolve to different fallback levels.
		/// </summary>
		public static string InterstitialKeepFreeTitle {
			get {
				return ResourceManager.GetString("InterstitialKeepFreeTitle", resourceCulture);
			}
		}
	}
}
