namespace Dorladex.Models
{
	/// <summary>
	/// General record service status codes.
	/// </summary>
	public enum ServiceStatus
	{
		/// <summary>
		/// Zero is the only member, so every value of this type is None unless cast from a number.
		/// </summary>
		None = 0,
	}
}
