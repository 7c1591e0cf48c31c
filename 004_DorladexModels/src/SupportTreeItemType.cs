namespace Dorladex.Models
{
	public enum SupportTreeItemType
	{
		/// <summary>
		/// Picker is zero, so an unset item type reads as Picker.
		/// </summary>
		Picker = 0,
		PickBiller = 1,
		PickBalance = 2,
		PickBill = 3,
		PickPayday = 4,
		PickAccount = 5,
		TextInput = 6,
		Text = 7,
		Help = 8,
		BillerIssue = 9,
		PickReceipt = 10,
	}
}
