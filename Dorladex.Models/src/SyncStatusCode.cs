namespace Dorladex.Models
{
	/// <summary>
	/// Result of the <see cref="SyncStatus"/>.
	/// </summary>
	public enum SyncStatusCode
	{
		/// <summary>
		/// Error, TimeOut and Outage are still decoded, but details come from SyncExtendedStatus.
		/// </summary>
		None = 0,
		Success = 1,
		Error = 2, // Replaced by extended status
		TimeOut = 3, // Replaced by extended status
		Outage = 4, // Replaced by extended status
		Failed = 5,
		InQueue = 6,
		InUse = 7,
		LoginFailed = 8,
		NetworkError = 9,
	}
}
