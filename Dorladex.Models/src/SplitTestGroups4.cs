#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups. This should possibly be replaced by User.SplitTestGroup at some point.
	/// </summary>
	[Flags]
	public enum SplitTestGroups4 : long
	{
		/// <summary>
		/// One bit per group, with pairs of variant and control per experiment.
		/// </summary>
		None = 0,

		/// <summary>
		/// PD-6403
		/// </summary>
		CardPaymentPricingPlanAprilDebitControl = 1,
		CardPaymentPricingPlanAprilDebit = 2,

		/// <summary>
		/// PD-6437
		/// </summary>
		BillPastDueAndPaidNotificationsControl = 4,
		BillPastDueAndPaidNotifications = 8,

		/// <summary>
		/// PD-6462
		/// </summary>
		PayBillButton = 16,
		PayBillButtonControl = 32,

		/// <summary>
		/// PD-6470
		/// </summary>
		NotificationsUpsell = 64,
		NotificationsUpsellControl = 128,

		/// <summary>
		/// PD-6611
		/// </summary>
		EarlyNotifications2 = 256,
		EarlyNotifications2Control = 512,

		/// <summary>
		/// PD-6626
		/// </summary>
		AskIntent = 1024,
		AskIntentControl = 2048,

		/// <summary>
		/// PD-6691
		/// </summary>
		PayBillButton2 = 4096,
		PayBillButton2Control = 8192,

		/// <summary>
		/// PD-6618
		/// </summary>
		ReminderBillstubs = 16384,
		ReminderBillstubsControl = 32768,

		/// <summary>
		/// PD-6726
		/// </summary>
		NewFirstRun = 65536,
		NewFirstRunControl = 131072,

		WelcomeEmailNew = 262144,
		/// <summary>
		/// This is a separate bit from SplitTestGroups2.WelcomeEmailControl; the same name in
		/// another set is not the same group.
		/// </summary>
		WelcomeEmailControl = 524288,

		/// <summary>
		/// PD-6734
		/// </summary>
		InformationalEmail = 1048576,
		InformationalEmailControl = 2097152,

		/// <summary>
		/// PD-6757
		/// </summary>
		LifestyleInterstitials = 4194304,
		LifestyleInterstitialsControl = 8388608,
		PayBillOrPayMonthlyInterstitial = 16777216,
		/// <summary>
		/// A single experiment can have more than one variant bit beside its control.
		/// </summary>
		NetflixInterstitial = 33554432,

		/// <summary>
		/// PD-6760
		/// </summary>
		WinBackIceCream = 67108864,

		/// <summary>
		/// PD-6758
		/// </summary>
		OnboardingEmails = 134217728,
		OnboardingEmailsControl = 268435456,

		LifestyleNetflixInterstitial = 536870912,

		/// <summary>
		/// PD-6882
		/// </summary>
		HomeScreenV2 = 1073741824,
		/// <summary>
		/// The top bit of the first 32; the type is long so that later groups fit above it.
		/// </summary>
		HomeScreenV2Control = 2147483648,
		B = 4294967296,
		BillInterval = 8589934592,
		D = 17179869184,
		NewLegacyFirstRun = 68719476736,
		NotificationUpsellPopover = 137438953472,
		Now20 = 274877906944,
		Now30 = 549755813888,
		QuarterHalfQuarter_Group3 = 1099511627776,
		QuarterHalfQuarter_Group4 = 2199023255552,
		ReminderUI = 4398046511104,
		SplitTestNewStartScreensMask = NewFirstRun,
		Tutorial = 17592186044416,
	}
}
