namespace Dorladex.Models
{
	/// <summary>
	/// Types of special services that can be overlaid on top of records.
	/// </summary>
	public enum ServiceType
	{
		/// <summary>
		/// Zero, the default, means no overlay service.
		/// </summary>
		None = 0,

		/// <summary>
		/// Service is an overlay for performing bill synchronization.
		/// </summary>
		Biller = 1,
	}
}
