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
	}
}
