/*
 * Tipping choices stored as plain values 0 to 7.
 */
namespace Dorladex.Models
{
	public enum TippingType
	{
		None = 0,
		Normal = 1,
		FeedingAmerica = 2,
		AnimalHumaneSociety = 3,
		CannotTip = 4,
		Charity = 5,
		FeedMe = 6,
		Traditional = 7,
	}
}
