/*
 * Records a user's A/B test groups as bits of one 32-bit flags value, with each block of related
 * groups starting with a control bit.
 */
#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// A/B split test groups. This should possibly be replaced by User.SplitTestGroup at some point.
	/// </summary>
	[Flags]
	public enum SplitTestGroups
	{
		None = 0,

		BillNotificationControl = 1,
		BillNotificationSwipe = 2,
		BillNotificationPeace = 4,
		BillNotificationFees = 8,
		BillNotificationSecure = 16,

		PayBillPaymentPromiseControl = 32,
		PayBillPaymentPromise = 64,

		StartControl = 128,
		StartUpsell1 = 256,
		StartUpsell2 = 512,
		StartUpsell3 = 1024,
		StartUpsell4 = 2048,
		StartUpsell5 = 4096,
		StartUpsell6 = 8192,

		ReviewControl = 16384,
		ReviewTimingACopy1 = 32768,
		ReviewTimingACopy2 = 65536,
		ReviewTimingBCopy1 = 131072,
		ReviewTimingBCopy2 = 262144,
		ReviewTimingCCopy1 = 524288,
		ReviewTimingCCopy2 = 1048576,

		PaydayNotificationControl = 2097152,
		PaydayNotification1 = 4194304,
		PaydayNotification2 = 8388608,
		PaydayNotification3 = 16777216,

		PayBillAddBalanceUpsellControl = 33554432,
		PayBillAddBalanceUpsell = 67108864,

		PaidBillNotificationControl = 134217728,
		PaidBillNotification = 268435456,

		FirstRunSyncBillersControl = 536870912,
		FirstRunSyncBillersNoProofs = 1073741824,
		/// <summary>
		/// int.MinValue is the sign bit, 0x80000000, the only single bit left after 1073741824 in a
		/// 32-bit int, so a value holding this group reads as negative.
		/// </summary>
		FirstRunSyncBillersValidateProofs = int.MinValue,
	}
}
