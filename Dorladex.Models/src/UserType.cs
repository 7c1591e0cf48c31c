namespace Dorladex.Models
{
	/// <summary>
	/// Valid types of accounts and their routing behavior.
	/// </summary>
	public enum UserType
	{
		/// <summary>
		/// PhoneNumber is zero, so an unset type reads as a phone-number account, not anonymous.
		/// </summary>
		PhoneNumber = 0,
		Anonymous = 1,
	}
}
