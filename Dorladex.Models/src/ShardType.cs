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
		Approval = 24,
		ApprovalRequest = 25,
		AuthorizationNeeded_AuthorizeAccess = 26,
		Bill = UnpaidBill, // The app's name for an unpaid bill (the shards the server sends as UnpaidBill)
		BillPayment = 28,
		BillPaymentRealized = 29,
		BillPrediction = 30,
		BillSyncing = 31,
		BillstubActive = 32,
		BillstubPrediction = 33,
		Budget = 34,
		CreditScore_ImproveNow = 35,
		CustomDisplayRecurring = 36,
		DueDatePrediction = 37,
		DynamicDay = 38,
		DynamicDayPrediction = 39,
		FinderMatch = 40,
		Goal = 41,
		Guaranteed = 42,
		InfoDisconnectScheduled = 43,
		InstitutionNeedsCredentialUpdate_VerifyCredentials = 44,
		LinkBankAccount = 45,
		LowBalanceVMA = 46,
		MarkAsPaid = 47,
		MarketingAlert = 48,
		MultiBillPayment = 49,
		NegativeApprovalRequired = 50,
		NegativeBalanceDirect = 51,
		NegativeCashAllowed = 52,
		NegativePartialCash = 53,
		NegativePartialCashAllowed = 54,
		OneTimeDue = 55,
		OneTimePaid = 56,
		OneTimeScheduled = 57,
		OnlineBill = 58,
		OnlineScheduled = 59,
		Other = 60,
		Paid = 61,
		PaidBill_CheckBalance = 62,
		PaidVoid = 63,
		PaidWithPrismBill_UpdateStatus = 64,
		Pay = 65,
		PayInterest = 66,
		PayRecurring = 67,
		PayRecurringAdded = 68,
		PayRecurringRemoved = 69,
		PayScheduled = 70,
		PayScheduledAdded = 71,
		PayScheduledNotProcessed = 72,
		Paychecklistitem = 73,
		PaymentReversal = 74,
		PaystubFound_ReviewPaystub = 75,
		Proof = 76,
		RealtimePayment = 77,
		RecurringDue = 78,
		RecurringPaid = 79,
		RecurringSkipped = 80,
		Reminder = 81,
		RemotePaymentPrediction = 82,
		Reward_ViewReward = 83,
		SuggestionIncome = 84,
		SuggestionMerchant = 85,
		SuggestionP2PPayment = 86,
		SuggestionP2PRequest = 87,
		SuggestionProofValid = 88,
		SuggestionTipping = 89,
		SuggestionTransaction = 90,
		SuggestionTransactionConfirm = 91,
		SuggestionTransfer = 92,
		SurveyEstablished_Playback = 93,
		SurveyProgress_Continue = 94,
		SurveyRegularIncome_Playback = 95,
		TippingSurveying = 96,
		Tipping_Beginning = 97,
		Tipping_Ending = 98,
		Transaction = 99,
		Transfer = 100,
		UnmonitoredBill_EnterNewBill = 101,
		UnpaidBill_PayExternal = 102,
		UnpaidBill_PayInFulfillX = 103,
		UnpaidBill_PayManually = 104,
		UnpaidBill_SchedulePayment = 105,
		UnpaidBill_ViewPreviouslyPaidBill = 106,
	}
}
