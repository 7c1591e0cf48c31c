/*
 * Records a user's A/B test groups as bits of a 64-bit flags value tested with bit masks; the long
 * base type leaves room for groups beyond the 32 bits an int holds.
 */
#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups.
	/// </summary>
	[Flags]
	public enum SplitTestGroups5 : long
	{
		None = 0,

		/// <summary>
		/// The welcome-push groups take bits 0 to 4, one bit per hour plus a control bit.
		/// </summary>
		WelcomePush5PM = 1,
		WelcomePush6PM = 2,
		WelcomePush7PM = 4,
		WelcomePush8PM = 8,
		WelcomePushControl = 16,

		/// <summary>
		/// These price groups take bits 5 to 7; the 099 and 199 prices follow later at bits 28 and
		/// 29.
		/// </summary>
		PayBillOrPayMonthly299 = 32,
		PayBillOrPayMonthly499 = 64,
		PayBillOrPayMonthly499Year = 128,

		OnboardingLifestyleEmails = 256,
		OnboardingProductEmails = 512,
		OnboardingProductEmailsControl = 1024,

		MockDevicePaySupport = 2048,
		MockDevicePaySupportControl = 4096,
		MockPayPalSupport = 8192,
		NewFirstRunLinkBillers = 16384,
		ProfileSocialSecurityNumberSignUp = 32768,
		ProfileSocialSecurityNumberPayBill = 65536,
		ProfileSocialSecurityNumberControl = 131072,
		Tipping = 262144,
		TippingCharity =524288,
		TippingControl = 1048576,

		TippingCharityDefault246 = 2097152,
		TippingCharityDefault357 = 4194304,
		TippingNormalDefault246 = 8388608,
		TippingNormalDefault357 = 16777216,
		TippingCharityShard = 33554432,
		TippingNormalShard = 67108864,
		TippingAnimalHumaneSociety = 134217728,
		PayBillOrPayMonthly099 = 268435456,
		PayBillOrPayMonthly199 = 536870912,
		VerizonWirelessApiScraperGroup = 1073741824,
		AutoPay = int.MinValue,
		/// <summary>
		/// 2147483648 is 2^31, one more than int.MaxValue, so from here on the values fit only
		/// because the base type is long; they double up to 70368744177664, which is bit 46.
		/// </summary>
		GivingTuesday2020 = 2147483648,
		GroupSSN = 4294967296,
		Herc2PaydayHorizontal = 8589934592,
		PayNowButtonPerYear = 17179869184,
		PeoplePerceptionTipJar = 34359738368,
		PeoplePerceptionTipJarReturn = 68719476736,
		PeoplePerceptionTipJarReturnCommunity = 137438953472,
		SplitFiftyEighteenToTwentyFive = 274877906944,
		SsnPrompt = 549755813888,
		T12MotifNoBillersFirstRunExperience = 1099511627776,
		TippingUpsellAnimalHumaneSocietyGroup = 2199023255552,
		TippingUpsellCharityGroup1 = 4398046511104,
		TippingUpsellCharityGroup2 = 8796093022208,
		TippingUpsellCharityGroup3 = 17592186044416,
		TippingUpsellCharityGroup4 = 35184372088832,
		YearlySubscription = 70368744177664,
	}
}
