using System;

namespace Dorladex.Models
{
	/// <summary>
	/// Record types determine what specialized behavior to apply and what types of services
	/// are everlay on top of it.
	/// </summary>
	[Flags]
	public enum RecordType
	{
		/// <summary>
		/// No record type (used to filter on all or general behavior).
		/// </summary>
		None = 0,

		/// <summary>
		/// Flags, so a record can be several types at once, for example Bills | Balances = 3.
		/// </summary>
		Bills = 1,
		Balances = 2,
		/// <summary>
		/// The next type must be 8, not 5, to stay a single bit.
		/// </summary>
		Reminders = 4,
		All = 8,
		Bill = 16,
		MyAccount = 32,
		Payment = 64,
		Refund = 128,
		Service = 256,
		Undefined = 512,
		Unknown = 1024,
	}
}
