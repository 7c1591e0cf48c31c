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
		/// <summary>
		/// The callers' filters are masks of the types above: a record passes when it has one of their bits, and
		/// None (Undefined, Unknown) keeps every record.
		/// </summary>
		All = Bills | Balances | Reminders,
		Bill = Bills,
		MyAccount = Balances,
		Payment = Bills,
		Refund = Balances,
		Service = Bills | Balances,
		Undefined = None,
		Unknown = None,
	}
}
