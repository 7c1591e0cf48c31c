#region Imports

using System;

#endregion

namespace Dorladex.Models
{
	/// <summary>
	/// Record specific status codes. Used to control the behavior of both the record itself and
	/// its children records.
	/// </summary>
	[Flags]
	public enum RecordStatus
	{
		/// <summary>
		/// Zero means no flag is set. Test with HasFlag or a mask, never by comparing to a single
		/// member, since records can carry several flags at once.
		/// </summary>
		None = 0,

		AddingDisabled = 1,
		SyncingDisabled = 2,
		PaymentDisabled = 4,
		PaymentHistoryDisabled = 8,
		/// <summary>
		/// The bit worth 32 is not assigned here, so a value of 32 from elsewhere maps to no
		/// member.
		/// </summary>
		ValidationRequired = 16,
		PaperlessEnrollmentRequired = 64,
		CustomPaymentAmountDisabled = 128,
		StatementAmountOnly = 256,
		StatementAmountMissing = 512,
		WebsiteUnavailable = 1024,
		ProofsInvalidUntrusted = 2048,
		CategoryUnsupported = 4096,
		PaymentReviewUnavailable = 8192,
		BillIncreasesAfterDue = 16384,
		ProxyDisabled = 32768,
		FastAssisted = 65536,
		AccessRestricted = 131072,
		/// <summary>
		/// Every member is a single bit, so combined values stay unique; a new flag must take an
		/// unused power of two.
		/// </summary>
		Test = 262144,
		ManualSyncingRequired = 524288,
		LessThanDuePaymentAmountDisabled = 1048576,
		InternetExplorerUserAgentRequired = 2097152,
		BankLoginUnavailable = 4194304,
		ExternalPaymentDisabled = 8388608,
		PaymentTracingDisabled = 16777216,
		TracedLogin = 33554432,
		IPStickinessRequired = 67108864,
		MinimumDueGreaterThanAmountDueAllowed = 134217728,
		PreserveBrowserState = 268435456,
		DistributedSync = 536870912, // The record will be synchronized by multiple connected services rather than by the "main" service.
		/// <summary>
		/// This is bit 30, the highest positive bit of an int; one more flag would have to be
		/// int.MinValue and would make combined values negative.
		/// </summary>
		ResourceCacheEnabled = 1073741824,
		Inactive = int.MinValue,
	}
}
