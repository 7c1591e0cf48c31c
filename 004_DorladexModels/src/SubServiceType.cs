namespace Dorladex.Models
{
	public enum SubServiceType
	{
		/// <summary>
		/// Numbers are fixed identifiers, not a ranking of sub-services.
		/// </summary>
		None = 0,
		Bill = 1,
		Balance = 2,
		Root = 3,
		BillBalance = 4,
	}
}
