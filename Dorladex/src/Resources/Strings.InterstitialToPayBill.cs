#pragma warning disable 1591

namespace Dorladex.Resources {
	
	
	public partial class Strings {
		
		/// <summary>
		/// The key is a plain string literal, so the compiler never checks it against the resource
		/// data. Renaming this property leaves the lookup unchanged. Editing only the literal
		/// breaks the link to the stored text, and that mismatch only shows up at runtime.
		/// </summary>
		public static string InterstitialLifestyleButton {
			get {
				// resourceCulture is read on every call, not captured once. Assigning it a new
				// value therefore changes what this getter and every other getter in the class
				// return from then on, with no change needed in any of them.
				return ResourceManager.GetString("InterstitialLifestyleButton", resourceCulture);
			}
		}
		
		/// <summary>
		/// The returned string is a value the caller now holds. A caller that keeps it in a field
		/// keeps the text for the culture in effect at read time, because nothing here refreshes or
		/// notifies when resourceCulture changes.
		/// </summary>
		public static string InterstitialManOnBusDescription {
			get {
				return ResourceManager.GetString("InterstitialManOnBusDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// Title and description entries such as this pair are separate keys with separate lookups.
		/// Nothing in this class ties them together, so each can be edited, translated or removed
		/// without affecting the other.
		/// </summary>
		public static string InterstitialMustPayDescription {
			get {
				return ResourceManager.GetString("InterstitialMustPayDescription", resourceCulture);
			}
		}
		
		public static string InterstitialMustPayTitle {
			get {
				return ResourceManager.GetString("InterstitialMustPayTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// CompleteAddDescription and CompleteDescription differ by one word in both the property
		/// name and the key. Each maps to its own resource entry, and there is no shared base text
		/// that one extends.
		/// </summary>
		public static string InterstitialNetflixCompleteAddDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixCompleteAddDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixCompleteDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixCompleteDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixCompleteTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixCompleteTitle", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// The count word in this name selects a separate resource entry. No property here takes a
		/// number, so code choosing among the one-, two-, three- and four-payment texts must
		/// reference the specific property it wants.
		/// </summary>
		public static string InterstitialNetflixFourPaymentsDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixFourPaymentsDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixFourPaymentsTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixFourPaymentsTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// A separate entry for the no-month case. It is a distinct key like its siblings, not a
		/// variant produced by passing an empty or zero value to another getter.
		/// </summary>
		public static string InterstitialNetflixNoMonthDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixNoMonthDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixOnePaymentDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixOnePaymentDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixOnePaymentTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixOnePaymentTitle", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixThreePaymentsDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixThreePaymentsDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixThreePaymentsTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixThreePaymentsTitle", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixTitle", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixTwoPaymentsDescription {
			get {
				return ResourceManager.GetString("InterstitialNetflixTwoPaymentsDescription", resourceCulture);
			}
		}
		
		public static string InterstitialNetflixTwoPaymentsTitle {
			get {
				return ResourceManager.GetString("InterstitialNetflixTwoPaymentsTitle", resourceCulture);
			}
		}
		
		public static string InterstitialOhYeahDescription {
			get {
				return ResourceManager.GetString("InterstitialOhYeahDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// Despite the Format suffix, this getter returns the stored template as is. No arguments
		/// are substituted here, so the caller receives any placeholders untouched.
		/// </summary>
		public static string InterstitialPayBillOrPayMonthlyDescriptionFormat {
			get {
				return ResourceManager.GetString("InterstitialPayBillOrPayMonthlyDescriptionFormat", resourceCulture);
			}
		}
		
		public static string InterstitialPayBillOrPayMonthlyTitle {
			get {
				return ResourceManager.GetString("InterstitialPayBillOrPayMonthlyTitle", resourceCulture);
			}
		}
		
		public static string InterstitialPayBillsDescription {
			get {
				return ResourceManager.GetString("InterstitialPayBillsDescription", resourceCulture);
			}
		}
		
		public static string InterstitialPayBillsTitle {
			get {
				return ResourceManager.GetString("InterstitialPayBillsTitle", resourceCulture);
			}
		}
		
		public static string InterstitialPeaceOfMindDescription {
			get {
				return ResourceManager.GetString("InterstitialPeaceOfMindDescription", resourceCulture);
			}
		}
		
		public static string InterstitialPeaceOfMindTitle {
			get {
				return ResourceManager.GetString("InterstitialPeaceOfMindTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// ReadySet title and description follow the same one-key, one-lookup rule. Adding a third
		/// related text means adding a new property with its own matching literal.
		/// </summary>
		public static string InterstitialReadySetDescription {
			get {
				return ResourceManager.GetString("InterstitialReadySetDescription", resourceCulture);
			}
		}
		
		public static string InterstitialReadySetTitle {
			get {
				return ResourceManager.GetString("InterstitialReadySetTitle", resourceCulture);
			}
		}
		
		public static string InterstitialSameDayDescription {
			get {
				return ResourceManager.GetString("InterstitialSameDayDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// The narrow title is its own key beside InterstitialSameDayTitle. No code in this class
		/// chooses between the wide and narrow variants by screen size or anything else.
		/// </summary>
		public static string InterstitialSameDayNarrowTitle {
			get {
				return ResourceManager.GetString("InterstitialSameDayNarrowTitle", resourceCulture);
			}
		}
		
		public static string InterstitialSameDayTitle {
			get {
				return ResourceManager.GetString("InterstitialSameDayTitle", resourceCulture);
			}
		}
		
		public static string InterstitialThemeTitle {
			get {
				return ResourceManager.GetString("InterstitialThemeTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The key literal repeats this property's spelling letter for letter. The resource entry
		/// must carry exactly the same spelling for the lookup to find it, and the same holds for
		/// the title below.
		/// </summary>
		public static string InterstitialTimlineDescription {
			get {
				return ResourceManager.GetString("InterstitialTimlineDescription", resourceCulture);
			}
		}
		
		public static string InterstitialTimlineTitle {
			get {
				return ResourceManager.GetString("InterstitialTimlineTitle", resourceCulture);
			}
		}
		
		public static string InterstitialWomanLaughingDescription {
			get {
				return ResourceManager.GetString("InterstitialWomanLaughingDescription", resourceCulture);
			}
		}
		
		public static string InterstitialWomanOnPhoneDescription {
			get {
				return ResourceManager.GetString("InterstitialWomanOnPhoneDescription", resourceCulture);
			}
		}
		
		public static string InterstitialWomanPointingDescription {
			get {
				return ResourceManager.GetString("InterstitialWomanPointingDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// Three security-related entries follow with similar names. DescriptionTitle and Title are
		/// different keys, so changing the text behind one leaves the other as it was.
		/// </summary>
		public static string InterstitialWorriedAboutSecurityDescription {
			get {
				return ResourceManager.GetString("InterstitialWorriedAboutSecurityDescription", resourceCulture);
			}
		}
		
		public static string InterstitialWorriedAboutSecurityDescriptionTitle {
			get {
				return ResourceManager.GetString("InterstitialWorriedAboutSecurityDescriptionTitle", resourceCulture);
			}
		}
		
		public static string InterstitialWorriedAboutSecurityTitle {
			get {
				return ResourceManager.GetString("InterstitialWorriedAboutSecurityTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// A one-word key that shares its prefix with the Invite entries below. Each of those is an
		/// independent literal, not built by appending a suffix to this one.
		/// </summary>
		public static string Invite {
			get {
				return ResourceManager.GetString("Invite", resourceCulture);
			}
		}
		
		public static string InviteDefaultMessage {
			get {
				return ResourceManager.GetString("InviteDefaultMessage", resourceCulture);
			}
		}
		
		/// <summary>
		/// This value comes from the same culture-driven lookup as display text. If the resource
		/// data for different cultures holds different entries under this key, the returned text
		/// differs with resourceCulture too.
		/// </summary>
		public static string InviteDefaultUrl {
			get {
				return ResourceManager.GetString("InviteDefaultUrl", resourceCulture);
			}
		}
		
		public static string InviteEmailSubject {
			get {
				return ResourceManager.GetString("InviteEmailSubject", resourceCulture);
			}
		}
		
		public static string InviteProtipDescription {
			get {
				return ResourceManager.GetString("InviteProtipDescription", resourceCulture);
			}
		}
		
		public static string InviteTwitterMessage {
			get {
				return ResourceManager.GetString("InviteTwitterMessage", resourceCulture);
			}
		}
		
		/// <summary>
		/// Two accepted-count entries exist, one with the Format suffix and one ending in One.
		/// Nothing here inspects a count to pick between them.
		/// </summary>
		public static string InvitesAcceptedFormat {
			get {
				return ResourceManager.GetString("InvitesAcceptedFormat", resourceCulture);
			}
		}
		
		public static string InvitesAcceptedOne {
			get {
				return ResourceManager.GetString("InvitesAcceptedOne", resourceCulture);
			}
		}
		
		public static string InvitesCopyCompletedDescription {
			get {
				return ResourceManager.GetString("InvitesCopyCompletedDescription", resourceCulture);
			}
		}
		
		public static string InvitesCopyCompletedTitle {
			get {
				return ResourceManager.GetString("InvitesCopyCompletedTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The copy entries come in a request and a completed pair. Each getter only fetches its
		/// own text, and no state in this class tracks whether a copy happened.
		/// </summary>
		public static string InvitesCopyDescription {
			get {
				return ResourceManager.GetString("InvitesCopyDescription", resourceCulture);
			}
		}
		
		public static string InvitesDescription {
			get {
				return ResourceManager.GetString("InvitesDescription", resourceCulture);
			}
		}
		
		public static string InvitesTitle {
			get {
				return ResourceManager.GetString("InvitesTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The two upsell descriptions are separate keys. This class holds no condition, such as a
		/// first-bill check, that decides which one is read.
		/// </summary>
		public static string InvitesUpsellDescription {
			get {
				return ResourceManager.GetString("InvitesUpsellDescription", resourceCulture);
			}
		}
		
		public static string InvitesUpsellFirstBillDescription {
			get {
				return ResourceManager.GetString("InvitesUpsellFirstBillDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// The long and short last-accessed templates are fetched exactly like plain labels. Any
		/// date or time value is supplied after this getter returns, not by it.
		/// </summary>
		public static string LastAccessedFormat {
			get {
				return ResourceManager.GetString("LastAccessedFormat", resourceCulture);
			}
		}
		
		public static string LastAccessedShortFormat {
			get {
				return ResourceManager.GetString("LastAccessedShortFormat", resourceCulture);
			}
		}
		
		public static string LastName {
			get {
				return ResourceManager.GetString("LastName", resourceCulture);
			}
		}
		
		/// <summary>
		/// LastPaid and LastPaidNoAmount, and likewise the LastScheduled pair below, offer
		/// with-amount and without-amount variants. Choosing between them on a null or zero amount
		/// is not done here.
		/// </summary>
		public static string LastPaid {
			get {
				return ResourceManager.GetString("LastPaid", resourceCulture);
			}
		}
		
		public static string LastPaidNoAmount {
			get {
				return ResourceManager.GetString("LastPaidNoAmount", resourceCulture);
			}
		}
		
		public static string LastScheduled {
			get {
				return ResourceManager.GetString("LastScheduled", resourceCulture);
			}
		}
		
		public static string LastScheduledNoAmount {
			get {
				return ResourceManager.GetString("LastScheduledNoAmount", resourceCulture);
			}
		}
		
		public static string LastSyncedFormat {
			get {
				return ResourceManager.GetString("LastSyncedFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// This getter has no fallback of its own. Whatever GetString yields for the key is
		/// returned directly, the same as for ordinary labels.
		/// </summary>
		public static string LaunchError {
			get {
				return ResourceManager.GetString("LaunchError", resourceCulture);
			}
		}
		
		public static string LinkBillersDescriptionDone {
			get {
				return ResourceManager.GetString("LinkBillersDescriptionDone", resourceCulture);
			}
		}
		
		/// <summary>
		/// Done, Many, ManyMore and One are four distinct entries. A caller tracking how many
		/// billers were linked must map that number to one of these properties itself.
		/// </summary>
		public static string LinkBillersDescriptionMany {
			get {
				return ResourceManager.GetString("LinkBillersDescriptionMany", resourceCulture);
			}
		}
		
		public static string LinkBillersDescriptionManyMore {
			get {
				return ResourceManager.GetString("LinkBillersDescriptionManyMore", resourceCulture);
			}
		}
		
		public static string LinkBillersDescriptionOne {
			get {
				return ResourceManager.GetString("LinkBillersDescriptionOne", resourceCulture);
			}
		}
		
		/// <summary>
		/// The numbered toast templates one to three are unrelated keys as far as this code goes.
		/// There is no array or index lookup, so adding a fourth needs a new property.
		/// </summary>
		public static string LinkBillersErrorToast1Format {
			get {
				return ResourceManager.GetString("LinkBillersErrorToast1Format", resourceCulture);
			}
		}
		
		public static string LinkBillersErrorToast2Format {
			get {
				return ResourceManager.GetString("LinkBillersErrorToast2Format", resourceCulture);
			}
		}
		
		public static string LinkBillersErrorToast3Format {
			get {
				return ResourceManager.GetString("LinkBillersErrorToast3Format", resourceCulture);
			}
		}
		
		public static string LinkBillersSignUpDescription {
			get {
				return ResourceManager.GetString("LinkBillersSignUpDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersSignUpTitle {
			get {
				return ResourceManager.GetString("LinkBillersSignUpTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// Three skip descriptions sit beside one skip title. Each property stands alone, and none
		/// of them composes the others.
		/// </summary>
		public static string LinkBillersSkipDescription {
			get {
				return ResourceManager.GetString("LinkBillersSkipDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersSkipMoreDescription {
			get {
				return ResourceManager.GetString("LinkBillersSkipMoreDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersSkipOneDescription {
			get {
				return ResourceManager.GetString("LinkBillersSkipOneDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersSkipTitle {
			get {
				return ResourceManager.GetString("LinkBillersSkipTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The start bullets are numbered in their names only. Their order on screen comes from
		/// wherever they are read, not from anything in this class.
		/// </summary>
		public static string LinkBillersStartBullet1 {
			get {
				return ResourceManager.GetString("LinkBillersStartBullet1", resourceCulture);
			}
		}
		
		public static string LinkBillersStartBullet2 {
			get {
				return ResourceManager.GetString("LinkBillersStartBullet2", resourceCulture);
			}
		}
		
		public static string LinkBillersStartBullet3 {
			get {
				return ResourceManager.GetString("LinkBillersStartBullet3", resourceCulture);
			}
		}
		
		public static string LinkBillersStartDescription {
			get {
				return ResourceManager.GetString("LinkBillersStartDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersStartTitle {
			get {
				return ResourceManager.GetString("LinkBillersStartTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The success toast templates mirror the error ones by number. The two sets share no code
		/// or key, so changing one set leaves the other as it was.
		/// </summary>
		public static string LinkBillersSuccessToast1Format {
			get {
				return ResourceManager.GetString("LinkBillersSuccessToast1Format", resourceCulture);
			}
		}
		
		public static string LinkBillersSuccessToast2Format {
			get {
				return ResourceManager.GetString("LinkBillersSuccessToast2Format", resourceCulture);
			}
		}
		
		public static string LinkBillersSuccessToast3Format {
			get {
				return ResourceManager.GetString("LinkBillersSuccessToast3Format", resourceCulture);
			}
		}
		
		public static string LinkBillersSyncingDescription {
			get {
				return ResourceManager.GetString("LinkBillersSyncingDescription", resourceCulture);
			}
		}
		
		public static string LinkBillersSyncingTitle {
			get {
				return ResourceManager.GetString("LinkBillersSyncingTitle", resourceCulture);
			}
		}
		
		public static string LinkBillersTitle {
			get {
				return ResourceManager.GetString("LinkBillersTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// LinkedBillsTitle uses a Linked prefix rather than LinkBillers. It is a separate key with
		/// no relation to that group in this code.
		/// </summary>
		public static string LinkedBillsTitle {
			get {
				return ResourceManager.GetString("LinkedBillsTitle", resourceCulture);
			}
		}
		
		public static string Loading {
			get {
				return ResourceManager.GetString("Loading", resourceCulture);
			}
		}
		
		public static string LocationDescription {
			get {
				return ResourceManager.GetString("LocationDescription", resourceCulture);
			}
		}
		
		public static string LocationResolveFailedDescription {
			get {
				return ResourceManager.GetString("LocationResolveFailedDescription", resourceCulture);
			}
		}
		
		public static string LocationTitle {
			get {
				return ResourceManager.GetString("LocationTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// LockScreenDenied, Description and Prompt are independent lookups. Nothing here tracks
		/// prompt or denial state. The class only returns the text for whichever property is read.
		/// </summary>
		public static string LockScreenDenied {
			get {
				return ResourceManager.GetString("LockScreenDenied", resourceCulture);
			}
		}
		
		public static string LockScreenDescription {
			get {
				return ResourceManager.GetString("LockScreenDescription", resourceCulture);
			}
		}
		
		public static string LockScreenPrompt {
			get {
				return ResourceManager.GetString("LockScreenPrompt", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Main entries below and the Navigation entries further down have parallel names such
		/// as Accounts and Settings. They are separate keys, so the two sets can hold different
		/// text.
		/// </summary>
		public static string MainAccounts {
			get {
				return ResourceManager.GetString("MainAccounts", resourceCulture);
			}
		}
		
		public static string MainArticles {
			get {
				return ResourceManager.GetString("MainArticles", resourceCulture);
			}
		}
		
		public static string MainAutoPay {
			get {
				return ResourceManager.GetString("MainAutoPay", resourceCulture);
			}
		}
		
		public static string MainHelp {
			get {
				return ResourceManager.GetString("MainHelp", resourceCulture);
			}
		}
		
		public static string MainServices {
			get {
				return ResourceManager.GetString("MainServices", resourceCulture);
			}
		}
		
		public static string MainSettings {
			get {
				return ResourceManager.GetString("MainSettings", resourceCulture);
			}
		}
		
		public static string Messages {
			get {
				return ResourceManager.GetString("Messages", resourceCulture);
			}
		}
		
		/// <summary>
		/// Inside Strings, the simple name Dorladex now resolves to this property before the
		/// enclosing namespace, because members are searched first. Code in this class that needs
		/// the namespace must qualify it with global::.
		/// </summary>
		public static string Dorladex {
			get {
				return ResourceManager.GetString("Dorladex", resourceCulture);
			}
		}
		
		/// <summary>
		/// Description plus three feature-named entries and a title form this group. Each is
		/// fetched on its own, and no ordering among them is enforced.
		/// </summary>
		public static string MoreWaysToPayDescription {
			get {
				return ResourceManager.GetString("MoreWaysToPayDescription", resourceCulture);
			}
		}
		
		public static string MoreWaysToPayFlexibility {
			get {
				return ResourceManager.GetString("MoreWaysToPayFlexibility", resourceCulture);
			}
		}
		
		public static string MoreWaysToPayPrism {
			get {
				return ResourceManager.GetString("MoreWaysToPayPrism", resourceCulture);
			}
		}
		
		public static string MoreWaysToPaySpeed {
			get {
				return ResourceManager.GetString("MoreWaysToPaySpeed", resourceCulture);
			}
		}
		
		public static string MoreWaysToPayTitle {
			get {
				return ResourceManager.GetString("MoreWaysToPayTitle", resourceCulture);
			}
		}
		
		public static string NavigationAccounts {
			get {
				return ResourceManager.GetString("NavigationAccounts", resourceCulture);
			}
		}
		
		/// <summary>
		/// The Short variants of Accounts here and Payments below are extra keys beside the full
		/// ones. Nothing here picks the short form, for example by available width.
		/// </summary>
		public static string NavigationAccountsShort {
			get {
				return ResourceManager.GetString("NavigationAccountsShort", resourceCulture);
			}
		}
		
		/// <summary>
		/// The anonymous and verify descriptions under the Navigation prefix are plain lookups.
		/// This class has no knowledge of whether a user is signed in or verified.
		/// </summary>
		public static string NavigationAnonymousDescription {
			get {
				return ResourceManager.GetString("NavigationAnonymousDescription", resourceCulture);
			}
		}
		
		public static string NavigationArticles {
			get {
				return ResourceManager.GetString("NavigationArticles", resourceCulture);
			}
		}
		
		public static string NavigationAutoPay {
			get {
				return ResourceManager.GetString("NavigationAutoPay", resourceCulture);
			}
		}
		
		public static string NavigationHelp {
			get {
				return ResourceManager.GetString("NavigationHelp", resourceCulture);
			}
		}
		
		public static string NavigationHome {
			get {
				return ResourceManager.GetString("NavigationHome", resourceCulture);
			}
		}
		
		public static string NavigationInvites {
			get {
				return ResourceManager.GetString("NavigationInvites", resourceCulture);
			}
		}
		
		public static string NavigationPaydays {
			get {
				return ResourceManager.GetString("NavigationPaydays", resourceCulture);
			}
		}
		
		public static string NavigationPayments {
			get {
				return ResourceManager.GetString("NavigationPayments", resourceCulture);
			}
		}
		
		public static string NavigationPaymentsShort {
			get {
				return ResourceManager.GetString("NavigationPaymentsShort", resourceCulture);
			}
		}
		
		public static string NavigationProfile {
			get {
				return ResourceManager.GetString("NavigationProfile", resourceCulture);
			}
		}
		
		public static string NavigationServices {
			get {
				return ResourceManager.GetString("NavigationServices", resourceCulture);
			}
		}
		
		public static string NavigationSettings {
			get {
				return ResourceManager.GetString("NavigationSettings", resourceCulture);
			}
		}
		
		public static string NavigationVerifyDescription {
			get {
				return ResourceManager.GetString("NavigationVerifyDescription", resourceCulture);
			}
		}
		
		public static string NeedHelpWithABiller {
			get {
				return ResourceManager.GetString("NeedHelpWithABiller", resourceCulture);
			}
		}
		
		public static string NeedHelpWithABillerDescription {
			get {
				return ResourceManager.GetString("NeedHelpWithABillerDescription", resourceCulture);
			}
		}
		
		public static string NicknameDescription {
			get {
				return ResourceManager.GetString("NicknameDescription", resourceCulture);
			}
		}
		
		public static string NicknameTitle {
			get {
				return ResourceManager.GetString("NicknameTitle", resourceCulture);
			}
		}
		
		public static string NotPaid {
			get {
				return ResourceManager.GetString("NotPaid", resourceCulture);
			}
		}
		
		/// <summary>
		/// Notice entries follow the same Title and Description pairing. A missing half of a pair
		/// would not fail to compile, because each key is checked only when its getter runs.
		/// </summary>
		public static string NoticeAddEmailDescription {
			get {
				return ResourceManager.GetString("NoticeAddEmailDescription", resourceCulture);
			}
		}
		
		public static string NoticeAddEmailTitle {
			get {
				return ResourceManager.GetString("NoticeAddEmailTitle", resourceCulture);
			}
		}
		
		public static string NoticeAddPaymentAccountDescription {
			get {
				return ResourceManager.GetString("NoticeAddPaymentAccountDescription", resourceCulture);
			}
		}
		
		public static string NoticeAddPaymentAccountTitle {
			get {
				return ResourceManager.GetString("NoticeAddPaymentAccountTitle", resourceCulture);
			}
		}
		
		public static string NoticeConnectDescription {
			get {
				return ResourceManager.GetString("NoticeConnectDescription", resourceCulture);
			}
		}
		
		public static string NoticeFacebookTitle {
			get {
				return ResourceManager.GetString("NoticeFacebookTitle", resourceCulture);
			}
		}
		
		public static string NoticeFingerprintDescription {
			get {
				return ResourceManager.GetString("NoticeFingerprintDescription", resourceCulture);
			}
		}
		
		public static string NoticeFingerprintTitle {
			get {
				return ResourceManager.GetString("NoticeFingerprintTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The first-run titles and descriptions are numbered one to three as separate keys.
		/// Keeping the numbers matched between title and description is up to the code that reads
		/// them.
		/// </summary>
		public static string NoticeFirstRunDescription1 {
			get {
				return ResourceManager.GetString("NoticeFirstRunDescription1", resourceCulture);
			}
		}
		
		public static string NoticeFirstRunDescription2 {
			get {
				return ResourceManager.GetString("NoticeFirstRunDescription2", resourceCulture);
			}
		}
		
		public static string NoticeFirstRunDescription3 {
			get {
				return ResourceManager.GetString("NoticeFirstRunDescription3", resourceCulture);
			}
		}
		
		public static string NoticeFirstRunTitle1 {
			get {
				return ResourceManager.GetString("NoticeFirstRunTitle1", resourceCulture);
			}
		}
		
		public static string NoticeFirstRunTitle2 {
			get {
				return ResourceManager.GetString("NoticeFirstRunTitle2", resourceCulture);
			}
		}
		
		public static string NoticeFirstRunTitle3 {
			get {
				return ResourceManager.GetString("NoticeFirstRunTitle3", resourceCulture);
			}
		}
		
		public static string NoticeInviteDescription {
			get {
				return ResourceManager.GetString("NoticeInviteDescription", resourceCulture);
			}
		}
		
		public static string NoticeInviteTitle {
			get {
				return ResourceManager.GetString("NoticeInviteTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// A default marketing title exists on its own. Because GetString is called with a fixed
		/// key, any non-default title must come from outside this getter.
		/// </summary>
		public static string NoticeMarketingDefaultTitle {
			get {
				return ResourceManager.GetString("NoticeMarketingDefaultTitle", resourceCulture);
			}
		}
		
		public static string NoticePaydaysDescription {
			get {
				return ResourceManager.GetString("NoticePaydaysDescription", resourceCulture);
			}
		}
		
		public static string NoticePaydaysTitle {
			get {
				return ResourceManager.GetString("NoticePaydaysTitle", resourceCulture);
			}
		}
		
		public static string NoticeSocialMediaDescription {
			get {
				return ResourceManager.GetString("NoticeSocialMediaDescription", resourceCulture);
			}
		}
		
		public static string NoticeSurveyDescription {
			get {
				return ResourceManager.GetString("NoticeSurveyDescription", resourceCulture);
			}
		}
		
		public static string NoticeSurveyTitle {
			get {
				return ResourceManager.GetString("NoticeSurveyTitle", resourceCulture);
			}
		}
		
		public static string NoticeThemeDescription {
			get {
				return ResourceManager.GetString("NoticeThemeDescription", resourceCulture);
			}
		}
		
		public static string NoticeThemeTitle {
			get {
				return ResourceManager.GetString("NoticeThemeTitle", resourceCulture);
			}
		}
		
		public static string NoticeTitle {
			get {
				return ResourceManager.GetString("NoticeTitle", resourceCulture);
			}
		}
		
		public static string NoticeTwitterTitle {
			get {
				return ResourceManager.GetString("NoticeTwitterTitle", resourceCulture);
			}
		}
		
		public static string NoticeVerifyPhoneNumberDescription {
			get {
				return ResourceManager.GetString("NoticeVerifyPhoneNumberDescription", resourceCulture);
			}
		}
		
		public static string NoticeVerifyPhoneNumberTitle {
			get {
				return ResourceManager.GetString("NoticeVerifyPhoneNumberTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// This singular Notification prefix differs from the plural Notifications entries below by
		/// one letter. Those are distinct keys, so the spelling must match the resource entry
		/// exactly.
		/// </summary>
		public static string NotificationDefaultChannel {
			get {
				return ResourceManager.GetString("NotificationDefaultChannel", resourceCulture);
			}
		}
		
		public static string NotificationTitle {
			get {
				return ResourceManager.GetString("NotificationTitle", resourceCulture);
			}
		}
		
		public static string NotificationUpsellPaydayMessage {
			get {
				return ResourceManager.GetString("NotificationUpsellPaydayMessage", resourceCulture);
			}
		}
		
		public static string NotificationUpsellReminderMessage {
			get {
				return ResourceManager.GetString("NotificationUpsellReminderMessage", resourceCulture);
			}
		}
		
		/// <summary>
		/// The reminder message exists both plain and with a Format suffix. They are two entries,
		/// and neither getter falls back to the other.
		/// </summary>
		public static string NotificationUpsellReminderMessageFormat {
			get {
				return ResourceManager.GetString("NotificationUpsellReminderMessageFormat", resourceCulture);
			}
		}
		
		public static string NotificationUpsellServiceMessageFormat {
			get {
				return ResourceManager.GetString("NotificationUpsellServiceMessageFormat", resourceCulture);
			}
		}
		
		public static string NotificationsDescription1 {
			get {
				return ResourceManager.GetString("NotificationsDescription1", resourceCulture);
			}
		}
		
		public static string NotificationsDescription2 {
			get {
				return ResourceManager.GetString("NotificationsDescription2", resourceCulture);
			}
		}
		
		public static string NotificationsError {
			get {
				return ResourceManager.GetString("NotificationsError", resourceCulture);
			}
		}
		
		public static string NotificationsHelpDescription {
			get {
				return ResourceManager.GetString("NotificationsHelpDescription", resourceCulture);
			}
		}
		
		/// <summary>
		/// The help steps include an App entry and a platform-specific AppUWP entry. No platform
		/// check happens here, and both properties can be read from any platform.
		/// </summary>
		public static string NotificationsHelpStepApp {
			get {
				return ResourceManager.GetString("NotificationsHelpStepApp", resourceCulture);
			}
		}
		
		public static string NotificationsHelpStepAppUWP {
			get {
				return ResourceManager.GetString("NotificationsHelpStepAppUWP", resourceCulture);
			}
		}
		
		public static string NotificationsHelpStepSettings {
			get {
				return ResourceManager.GetString("NotificationsHelpStepSettings", resourceCulture);
			}
		}
		
		public static string NotificationsHelpStepTurnOn {
			get {
				return ResourceManager.GetString("NotificationsHelpStepTurnOn", resourceCulture);
			}
		}
		
		public static string NotificationsNone {
			get {
				return ResourceManager.GetString("NotificationsNone", resourceCulture);
			}
		}
		
		public static string NotificationsOptionDetails {
			get {
				return ResourceManager.GetString("NotificationsOptionDetails", resourceCulture);
			}
		}
		
		public static string NotificationsOptionName {
			get {
				return ResourceManager.GetString("NotificationsOptionName", resourceCulture);
			}
		}
		
		public static string NotificationsTitle {
			get {
				return ResourceManager.GetString("NotificationsTitle", resourceCulture);
			}
		}
		
		public static string NotificationsTooltip {
			get {
				return ResourceManager.GetString("NotificationsTooltip", resourceCulture);
			}
		}
		
		public static string NotificationsUpdatedDescription {
			get {
				return ResourceManager.GetString("NotificationsUpdatedDescription", resourceCulture);
			}
		}
		
		public static string NotificationsUpdatedTitle {
			get {
				return ResourceManager.GetString("NotificationsUpdatedTitle", resourceCulture);
			}
		}
		
		public static string NotificationsUpsellDescription {
			get {
				return ResourceManager.GetString("NotificationsUpsellDescription", resourceCulture);
			}
		}
		
		public static string NotificationsUpsellTitle {
			get {
				return ResourceManager.GetString("NotificationsUpsellTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// The literal copies this property's mixed casing exactly. A key that differs only in case
		/// from the stored entry should not be assumed to match.
		/// </summary>
		public static string NotificationsiOSSettingsConfirmation {
			get {
				return ResourceManager.GetString("NotificationsiOSSettingsConfirmation", resourceCulture);
			}
		}
		
		/// <summary>
		/// The short general-purpose entries OK, Off, On, One and Or are ordinary lookups. Their
		/// brevity adds no special handling, and each still goes through resourceCulture.
		/// </summary>
		public static string OK {
			get {
				return ResourceManager.GetString("OK", resourceCulture);
			}
		}
		
		public static string Off {
			get {
				return ResourceManager.GetString("Off", resourceCulture);
			}
		}
		
		public static string On {
			get {
				return ResourceManager.GetString("On", resourceCulture);
			}
		}
		
		public static string One {
			get {
				return ResourceManager.GetString("One", resourceCulture);
			}
		}
		
		public static string Or {
			get {
				return ResourceManager.GetString("Or", resourceCulture);
			}
		}
		
		/// <summary>
		/// Four paid templates follow: plain, latest-on, multi and on. Each is a different key, and
		/// none is derived from another by formatting.
		/// </summary>
		public static string PaidFormat {
			get {
				return ResourceManager.GetString("PaidFormat", resourceCulture);
			}
		}
		
		public static string PaidLatestOnFormat {
			get {
				return ResourceManager.GetString("PaidLatestOnFormat", resourceCulture);
			}
		}
		
		public static string PaidMultiFormat {
			get {
				return ResourceManager.GetString("PaidMultiFormat", resourceCulture);
			}
		}
		
		public static string PaidOnFormat {
			get {
				return ResourceManager.GetString("PaidOnFormat", resourceCulture);
			}
		}
		
		/// <summary>
		/// PasswordChanged, PasswordResetCompleted and PasswordResetAuthenticatedCompleted are
		/// three separate confirmation texts. This class does not decide which flow shows which.
		/// </summary>
		public static string PasswordChanged {
			get {
				return ResourceManager.GetString("PasswordChanged", resourceCulture);
			}
		}
		
		public static string PasswordResetAuthenticatedCompleted {
			get {
				return ResourceManager.GetString("PasswordResetAuthenticatedCompleted", resourceCulture);
			}
		}
		
		public static string PasswordResetAuthenticatedDescription {
			get {
				return ResourceManager.GetString("PasswordResetAuthenticatedDescription", resourceCulture);
			}
		}
		
		public static string PasswordResetAuthenticatedTitle {
			get {
				return ResourceManager.GetString("PasswordResetAuthenticatedTitle", resourceCulture);
			}
		}
		
		public static string PasswordResetCancel {
			get {
				return ResourceManager.GetString("PasswordResetCancel", resourceCulture);
			}
		}
		
		public static string PasswordResetCodeDescription {
			get {
				return ResourceManager.GetString("PasswordResetCodeDescription", resourceCulture);
			}
		}
		
		public static string PasswordResetCodeName {
			get {
				return ResourceManager.GetString("PasswordResetCodeName", resourceCulture);
			}
		}
		
		public static string PasswordResetCodeTitle {
			get {
				return ResourceManager.GetString("PasswordResetCodeTitle", resourceCulture);
			}
		}
		
		public static string PasswordResetCompleted {
			get {
				return ResourceManager.GetString("PasswordResetCompleted", resourceCulture);
			}
		}
		
		public static string PasswordResetDescription {
			get {
				return ResourceManager.GetString("PasswordResetDescription", resourceCulture);
			}
		}
		
		public static string PasswordResetNewPassword {
			get {
				return ResourceManager.GetString("PasswordResetNewPassword", resourceCulture);
			}
		}
		
		/// <summary>
		/// The resend entries come as a general set and a via-voice set, each with its own title
		/// and description. Every one of the six is an independent lookup.
		/// </summary>
		public static string PasswordResetResend {
			get {
				return ResourceManager.GetString("PasswordResetResend", resourceCulture);
			}
		}
		
		public static string PasswordResetResendDescription {
			get {
				return ResourceManager.GetString("PasswordResetResendDescription", resourceCulture);
			}
		}
		
		public static string PasswordResetResendTitle {
			get {
				return ResourceManager.GetString("PasswordResetResendTitle", resourceCulture);
			}
		}
		
		public static string PasswordResetResendViaVoice {
			get {
				return ResourceManager.GetString("PasswordResetResendViaVoice", resourceCulture);
			}
		}
		
		public static string PasswordResetResendViaVoiceDescription {
			get {
				return ResourceManager.GetString("PasswordResetResendViaVoiceDescription", resourceCulture);
			}
		}
		
		public static string PasswordResetResendViaVoiceTitle {
			get {
				return ResourceManager.GetString("PasswordResetResendViaVoiceTitle", resourceCulture);
			}
		}
		
		public static string PasswordResetSignUp {
			get {
				return ResourceManager.GetString("PasswordResetSignUp", resourceCulture);
			}
		}
		
		public static string PasswordResetTitle {
			get {
				return ResourceManager.GetString("PasswordResetTitle", resourceCulture);
			}
		}
		
		public static string PasswordResetUsername {
			get {
				return ResourceManager.GetString("PasswordResetUsername", resourceCulture);
			}
		}
		
		/// <summary>
		/// Bank and card descriptions for a renamed account are parallel keys. Selecting by account
		/// type happens outside these getters.
		/// </summary>
		public static string PayAccountRenamedBankDescription {
			get {
				return ResourceManager.GetString("PayAccountRenamedBankDescription", resourceCulture);
			}
		}
		
		public static string PayAccountRenamedCardDescription {
			get {
				return ResourceManager.GetString("PayAccountRenamedCardDescription", resourceCulture);
			}
		}
		
		public static string PayAccountRenamedPayBill {
			get {
				return ResourceManager.GetString("PayAccountRenamedPayBill", resourceCulture);
			}
		}
		
		public static string PayAccountRenamedTitle {
			get {
				return ResourceManager.GetString("PayAccountRenamedTitle", resourceCulture);
			}
		}
		
		public static string PayAfterDueDateDescription {
			get {
				return ResourceManager.GetString("PayAfterDueDateDescription", resourceCulture);
			}
		}
		
		public static string PayAfterDueDateTitle {
			get {
				return ResourceManager.GetString("PayAfterDueDateTitle", resourceCulture);
			}
		}
		
		/// <summary>
		/// This is the last property in this part of the class. Any property added to another part
		/// of the partial Strings class must not reuse a member name already declared in this one,
		/// or compilation fails.
		/// </summary>
		public static string PayBillAcceptTermsBankDescription {
			get {
				return ResourceManager.GetString("PayBillAcceptTermsBankDescription", resourceCulture);
			}
		}
	}
}
#pragma warning restore 1591
