namespace Dorladex.Models
{
	/// <summary>
	/// Extended result of the <see cref="SyncStatusCode"/>.
	/// </summary>
	public enum SyncExtendedStatus
	{
		/// <summary>
		/// None, zero, means no extra requirement beyond the sync status.
		/// </summary>
		None = 0,

		/// <summary>
		/// When NOT in a parent expression, indicates that the server will communicate the
		/// required IdentificationCode data that is required for submitting the record.  Be sure
		/// to check the extended status on normal syncing operations.
		/// 
		/// When in a parent expression, indicates that the IdentificationCode needs to be
		/// submitted using the WidgetSetValue expression with the WidgetName set to
		/// "IdentificationCode" and the WidgetValue set to the ResendCodeMode enumeration.  The
		/// RecordStatus will be set to RecordStatus3.IdentificationCodeSubmitted if the code was
		/// submitted to the server from the service.
		/// </summary>
		IdentificationCodeRequired = 1,
		IdentificationCode = 2,
		IdentificationCodeUpdated = 3,
		SyncIdRequired = 4,
		TextIdentificationCode = 5,
	}
}
