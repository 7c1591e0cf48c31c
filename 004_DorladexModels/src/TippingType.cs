namespace Dorladex.Models
{
	public enum TippingType
	{
		/// <summary>
		/// None, zero, means no tip.
		/// </summary>
		None = 0,
		Normal = 1,
		FeedingAmerica = 2,
		AnimalHumaneSociety = 3,
	}
}
