#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups. This should possibly be replaced by User.SplitTestGroup at some point.
	/// </summary>
	[Flags]
	public enum SplitTestGroups2
	{
		/// <summary>
		/// All 32 bits of this set are used, with the last one on the sign bit.
		/// </summary>
		None = 0,

		EmailsControl = 1,
		EmailsOptional = 2,
		EmailsRequired = 4,

		BillNearNearDueNotificationControl = 8,
		BillNearNearDueNotification2BusinessDays = 16,
		BillNearNearDueNotification3BusinessDays = 32,

		BillNearDueNotificationControl = 64,
		/// <summary>
		/// This experiment has a control and a single variant; users with neither bit are outside
		/// the test.
		/// </summary>
		BillNearDueNotificationDisabled = 128,

		PayAnytimeControl = 256,
		PayAnytime = 512,

		// PD-496
		ProfileRequired = 1024,
		ProfileControl = 2048,
		ProfileOptional = 4096,
		ProfileFundsFlow = 8192, // Leftover from profile AB test.

		CardPaymentsControl = 16384,
		/// <summary>
		/// This set also holds groups that are not experiments, so a bit here does not always mean
		/// an A/B assignment.
		/// </summary>
		CardPaymentsInternal = 32768,	// At least one internal group, so that the provider not set to Dwolla is assigned.
		CardPaymentsAvailable = 65536,	// Available only.

		// PD-2713
		DocumentSync = 131072,

		// PD-3030
		WelcomeEmailControl = 262144,
		WelcomeEmail = 524288,

		// PD-3232
		PayingBillsTipControl = 1048576,
		PayingBillsTip = 2097152,

		CardPaymentsAfterOnePayment = 4194304,

		// This one's not really for AB testing, just for grouping users based on situation
		RecordCapitalOneMerged = 8388608,

		NotificationsPromptDeferredControl = 16777216,
		NotificationsPromptDeferred = 33554432,

		/// <summary>
		/// Grouping flags share the same bit space as test groups, so each still needs a bit of its
		/// own.
		/// </summary>
		BarclaycardApiScraperGroup = 67108864,

		HomeScreenSuggestionChanges = 134217728,
		HomeScreenSuggestionControl = 268435456,

		FirstRunUXChanges = 536870912,
		FirstRunUXControl = 1073741824,

		/// <summary>
		/// Sign bit: any value with this group is negative when read as an int.
		/// </summary>
		DefunctPayersSurveyJuly2018 = int.MinValue,
	}
}
