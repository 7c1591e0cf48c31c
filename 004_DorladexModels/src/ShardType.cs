namespace Dorladex.Models
{
	/// <summary>
	/// Shard types are used to classify types of data.
	/// </summary>
	public enum ShardType
	{
		/// <summary>
		/// Zero means unclassified. The explicit numbers are what the types are stored and
		/// exchanged as, so existing ones must not be renumbered or reused.
		/// </summary>
		None = 0,

		//
		// These are the real types that live in the shard table
		//

		UnpaidBill = 1,
		/// <summary>
		/// Service-determined automatic bill that neither the user or record created.
		/// </summary>
		ServiceAutomaticBill = 2,
		ServiceScheduledBill = 3,
		/// <summary>
		/// User-scheduled bill. No service for this bill.
		/// </summary>
		ScheduledBill = 4,
		PaidBill = 5,
		/// <summary>
		/// Kept so stored values still map to a name; new code should not create this type.
		/// </summary>
		ReminderBill = 6, // OBSOLETE: Replaced by BillstubType.Reminder
		PredictedBill = 7,
		/// <summary>
		/// Suggestion for an existing record to add.
		/// </summary>
		Suggestion = 8,
		/// <summary>
		/// User-scheduled income. No service for this income.
		/// </summary>
		Paystub = 9,
		/// <summary>
		/// User-skipped bill (no predicted shards).
		/// </summary>
		SkippedBill = 10,
		/// <summary>
		/// Validating sensitive content of the account.
		/// </summary>
		ProofsValid = 11,
		/// <summary>
		/// Payment request for a bill.
		/// </summary>
		Payment = 12, // OBSOLETE: Use Dorladex.Service.Enumerations.EntryShardType
		DismissedBill = 13, // OBSOLETE: Replaced by BillstubType.Dismissed
		BankAutomaticBill = 14,
		/// <summary>
		/// Values 15 to 17 repeat SyncStatus names but not its numbers, for example
		/// SyncStatus.Synced is 2 while this Synced is 17, so they must never be cast into each
		/// other.
		/// </summary>
		Unsynced = 15, // OBSOLETE: Please use SyncStatus.Unsynced

		Syncing = 16, // OBSOLETE: Please use SyncStatus.Syncing
		Synced = 17, // OBSOLETE: Please use SyncStatus.Synced

		/// <summary>
		/// Obsolete values keep their numbers so that old rows still decode; the next new type must
		/// take 24 or higher.
		/// </summary>
		Billstub = 18, // OBSOLETE: Use BillstubType. Used to replicate data as shards to a SyncManager.

		SkippedPaystub = 19, // OBSOLETE: Use BillstubType.

		TipUpsell = 20,

		/// <summary>
		/// Represents a bill that has been paid and is still technically in the middle of being paid
		/// because it's pending or is not yet auto-applied. The user should be able to change it to
		/// an UnpaidBill as they would a normal PaidBill.
		/// </summary>
		PaidPaymentPending = 21, // DEPRECATED: See EntryShardType.PaidPaymentPending

		PrismAutoPay = 22,

		/// <summary>
		/// Plain enum, not flags, so a shard carries exactly one type.
		/// </summary>
		ReminderScheduledBill = 23,
	}
}
