#region Imports


#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// Service sync operation status.
	/// </summary>
	public enum SyncStatus
	{
		/// <summary>
		/// Plain enum: a record has exactly one status at a time, and the numbers are identifiers,
		/// not steps in a flow.
		/// </summary>
		None = 0,

		/// <summary>
		/// Actively working on sync-ing process. Client should wait before further updates.
		/// </summary>
		Syncing = 1,

		/// <summary>
		/// Sync-ing service has completed successfully at some point in the past.
		/// </summary>
		Synced = 2,

		/// <summary>
		/// Validation failed. The details of what proofs are invalid are outside the scope
		/// of this status information. Requires the client to present validators as
		/// required by the service.
		/// </summary>
		ProofsInvalid = 3,

		/// <summary>
		/// Not useful from the perspective of the client. It can't do anything about them,
		/// so they should never sync. And if they do sync, the server won't allow it. Useful
		/// for when processing the bill upon import; it allows service-side optimizations.
		/// </summary>
		Locked = 4,

		/// <summary>
		/// Status for record-balancing sync-ers.
		/// </summary>
		Available = 5,

		/// <summary>
		/// Status for a payment that has been submitted to the service.
		/// </summary>
		Pending = 6,

		/// <summary>
		/// Sync-ing service has been closed and is no longer associated. Useful for payment.
		/// </summary>
		Closed = 7,

		/// <summary>
		/// Validation succeeded. For validation of non-sensitive and sensitive services.
		/// </summary>
		ProofsValid = 8,

		/// <summary>
		/// No proofs are set on the record. Client should ask the user to fill this out.
		/// </summary>
		ProofsMissing = 9,

		/// <summary>
		/// Temporary unavailability.
		/// </summary>
		Outage = 10,

		/// <summary>
		/// Sync-ing service has completed successfully at some point in the past, but some bills
		/// failed.
		/// </summary>
		SyncedPartial = 11,

		/// <summary>
		/// Permanent unavailability (service/account, not a login issue).
		/// </summary>
		Unavailable = 12,

		/// <summary>
		/// A debit to this record happened.
		/// </summary>
		Debit = 13,

		/// <summary>
		/// A credit to this record happened.
		/// </summary>
		Credit = 14,

		/// <summary>
		/// The record has been dismissed on the service.
		/// </summary>
		Dismissed = 15,

		/// <summary>
		/// The payment being submitted is ready to be resolved.
		/// </summary>
		Forwarded = 16,

		/// <summary>
		/// The payment being submitted is confirmed to be complete.
		/// </summary>
		Confirmed = 17,

		/// <summary>
		/// The payment being submitted was not confirmed and is pending confirmation.
		/// </summary>
		Unconfirmed = 18,

		/// <summary>
		/// Indicates that the account is being sync'd but is currently also requiring proof
		/// validation with the service.  Once the proof validation is complete, we'll see ProofsValid and
		/// Syncing in that order.
		/// </summary>
		SyncingProofsVerified = 19,

		/// <summary>
		/// The given service/biller on the server is no longer supported and the interface has
		/// been returned on the server for the client to receive.  Sign the client out and show
		/// a message
		/// </summary>
		Deprecated = 20,

		/// <summary>
		/// PD-4593: The user has selected to use their provided proofs when Syncing fails.
		/// Used when we receive a newly submitted EntryCredential that provides new proofs
		/// along with an empty password.
		/// </summary>
		ProofsAccepted = 21,
		AcceptedAwaitingDeletion = 22,
		AccountClosed = 23,
		AccountDisabled = 24,
		AccountLocked = 25,
		AccountMobileVerificationNeeded = 26,
		AccountOutage = 27,
		AccountRequiresEmailVerification = 28,
		AccountRequiresPasswordChange = 29,
		AccountRequiresPasswordUpdate = 30,
		AccountRequiresSetSecurityQuestions = 31,
		AccountUnavailable = 32,
		AddSyncError = 33,
		AttentionMajor = 34,
		Authenticated = 35,
		Authenticating = 36,
		AuthenticationError = ProofsInvalid,
		AuthenticationExpired = 38,
		AwaitingCreation = 39,
		AwaitingDeletion = 40,
		BackgroundSyncing = 41,
		Balance = 42,
		BillerAlertServerError = 43,
		BillerError = 44,
		ChallengeFailure = 45,
		ChallengeRequired = 46,
		Changing = 47,
		ClosedNoTransactions = 48,
		ClosedSyncError = 49,
		ClosedSyncRetries = 50,
		ClosedSynceDateOutOfRange = 51,
		ClosedSynced = 52,
		ClosedSyncing = 53,
		Completed = 54,
		ConfirmedSetup = 55,
		ConfirmedTemplate = 56,
		ConfirmedUserSuggestion = 57,
		Connected = 58,
		CredentialsInvalid = ProofsInvalid,
		Current = 60,
		Delayed = 61,
		Deleted = 62,
		Deleting = 63,
		Disabled = 64,
		Disconnected = 65,
		Discovered = 66,
		DismissedSetup = 67,
		DorladexGone = 68,
		Dropped = 69,
		Error = 70,
		ErrorExtended = 71,
		ErrorServer = 72,
		ErrorTimeout = 73,
		ErrorUnknown = 74,
		ErrorWorkflowTimeout = 75,
		ExpiredOtp = 76,
		FederalNotAvailable = 77,
		Fetch = 78,
		FutureDorladexGone = 79,
		FutureMobileRecapture = 80,
		HotSyncing = 81,
		Identification = 82,
		IdentificationRequired = 83,
		Ignored = 84,
		InProgress = 85,
		Inactive = 86,
		Invalid = 87,
		InvalidCredentialsAuthenticationFailed = 88,
		InvalidProofs = ProofsInvalid,
		KnownError = 90,
		Login = 91,
		Merged = 92,
		Mfa = 93,
		MigrationAuthenticating = 94,
		MigrationExists = 95,
		MissingProofs = ProofsMissing,
		NeedsCredentialTest = 97,
		NeedsInformation = 98,
		NeedsMoreInformation = 99,
		NeedsPermission = 100,
		New = 101,
		NewAccount = 102,
		NonOperational = 103,
		NotFound = 104,
		Offline = 105,
		OtpRequired = 106,
		Partial = 107,
		PartialError = 108,
		PassedAccountDetails = 109,
		PassedMoreAccountDetails = 110,
		PassedSubServiceDetails = Synced,
		PaymentEnabled = 112,
		PaymentLowBalance = 113,
		PendingConfirmSetup = 114,
		PendingPaymentAttempt = 115,
		Processed = 116,
		ProofInvalid = ProofsInvalid,
		ProofMissing = ProofsMissing,
		ProofsValidated = 119,
		Query = 120,
		QueuedCreation = 121,
		Ready = 122,
		Released = 123,
		Rescraping = 124,
		RestMatched = 125,
		RestOutage = 126,
		RestProofsNeeded = 127,
		RestProofsRejected = ProofsInvalid,
		RestProofsValid = 129,
		RestSyncCompleted = Synced,
		RestSyncCompletedWithoutData = 131,
		Scraping = 132,
		ServerBusy = 133,
		ServerBusyTooLong = 134,
		ServiceDeprecated = 135,
		ServiceIdle = 136,
		ServiceIdleRefreshing = 137,
		ServiceLocked = 138,
		ServiceOutage = 139,
		ServicePaymentSucceeded = 140,
		ServiceProofsNeeded = 141,
		ServiceProofsValid = 142,
		ServiceRefreshed = 143,
		ServiceSetupCompleted = 144,
		ServiceSuggestionConfirmedFailed = 145,
		ServiceSuggestionConfirmedSetup = 146,
		ServiceUpdated = 147,
		Success = Synced,
		Suggestion = 149,
		SuggestionBillerNotFound = 150,
		SuggestionCategoryNotInZip = 151,
		SyncError = 152,
		SyncMismatch = 153,
		SyncRetries = 154,
		TemporarilyUnavailable = 155,
		U2FTransferringThenRecapture = 156,
		Uninitiated = 157,
		Unknown = 158,
		Unsynced = 159,
		UntrustedSynced = 160,
		UpdateRequired = 161,
		UserActionRequired = 162,
		ValidationPending = 163,
		Verification = 164,
		Verifying = 165,
		Warning = 166,
		WorkflowCreated = 167,
		WrongPasswordAttempt = 168,
	}
}
