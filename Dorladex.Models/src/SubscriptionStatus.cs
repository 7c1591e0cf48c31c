namespace Dorladex.Models
{
	/// <summary>
	/// Unenrolled is zero, so an unset status reads as not subscribed.
	/// </summary>
	public enum SubscriptionStatus
	{
		/// <summary>
		/// The user has not yet subscribed to the full service.
		/// </summary>
		Unenrolled = 0,
		/// <summary>
		/// Numbers do not rank access; Free is above Canceled but gives service.
		/// </summary>
		Enrolled = 1,
		/// <summary>
		/// The user canceled their subscription.
		/// </summary>
		Canceled = 2,
		/// <summary>
		/// The user has a promotional expiration of service.
		/// </summary>
		Free = 3,
		NotEnrolled = Unenrolled,
		Prism = 4,
		Waived = 5,
	}
}
