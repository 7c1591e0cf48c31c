#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups.
	/// </summary>
	[Flags]
	public enum SplitTestGroups5
	{
		/// <summary>
		/// Starts its own bit numbering and also uses the sign bit at the end.
		/// </summary>
		None = 0,

		WelcomePush5PM = 1,
		WelcomePush6PM = 2,
		WelcomePush7PM = 4,
		WelcomePush8PM = 8,
		/// <summary>
		/// Time variants and control are five separate bits; a user holding none is outside the
		/// test.
		/// </summary>
		WelcomePushControl = 16,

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
		/// <summary>
		/// Tipping group bits are independent of the TippingType values.
		/// </summary>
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
		/// <summary>
		/// Sign bit; a set including AutoPay is negative as an int.
		/// </summary>
		AutoPay = int.MinValue,
	}
}
