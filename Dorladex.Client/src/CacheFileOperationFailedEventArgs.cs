namespace Dorladex
{
	using System;

	/// <summary>
	/// Represents the <see cref="EventArgs"/> when a <see cref="CacheFile{T}"/> operation fails.
	/// </summary>
	class CacheFileOperationFailedEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are fixed at construction; a handler cannot alter them for later handlers.
		/// </summary>
		readonly string reason;
		readonly CacheFileOperation operation;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CacheFileOperationFailedEventArgs" /> class.
		/// </summary>
		/// <param name="operation">The failed <see cref="CacheFileOperation"/>.</param>
		/// <param name="reason">A string containing the reason the failure.</param>
		public CacheFileOperationFailedEventArgs(CacheFileOperation operation, string reason)
		{
			// Operation says whether a load or a save failed; reason holds the text, often a full
			// exception string.
			this.operation = operation;
			this.reason = reason;
		}

		/// <summary>
		/// Gets a <see cref="CacheFileOperation" /> representing the failed operation.
		/// </summary>
		public CacheFileOperation Operation { get { return operation; } }

		/// <summary>
		/// Gets a string contining the reason for the failure.
		/// </summary>
		public string Reason { get { return reason; } }
	}
}
