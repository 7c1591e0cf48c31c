/*
 * Sub-service kinds stored as plain numbers, not flags.
 */
namespace Dorladex.Models
{
	public enum SubServiceType
	{
		None = 0,
		Bill = 1,
		Balance = 2,
		Root = 3,
		BillBalance = 4,
		Agent = 5,
		BalanceEcheck = 6,
		/// <summary>
		/// Billable is another name for BillBalance, so both store 4.
		/// </summary>
		Billable = BillBalance,
		ChangeTracking = 8,
		CreditCard = 9,
		CreditCardDynamicPayment = 10,
		MerchantBill = 11,
		MerchantService = 12,
		OnlineBill = 13,
		Payment = 14,
		Previous = 15,
	}
}
