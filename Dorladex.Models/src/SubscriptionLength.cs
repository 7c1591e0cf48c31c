/*
 * Subscription lengths; Monthly and Yearly are aliases that store 0 and 1.
 */
namespace Dorladex.Models
{
	public enum SubscriptionLength
	{
		OneMonth = 0,
		OneYear = 1,
		TwoMonths = 2,
		Monthly = OneMonth,
		Yearly = OneYear,
	}
}
