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
		Account = 11,
		AccountPicker = 12,
		Airline = 13,
		Balance = 14,
		BalancePicker = 15,
		Bill = 16,
		BillPayReceiptPicker = 17,
		BillPicker = 18,
		BillerPicker = 19,
		BillerSelection = 20,
		Checklist = 21,
		ChoicePicker = 22,
		HelpTopics = 23,
		Input = 24,
		InputField = 25,
		Payday = 26,
		PaydayPicker = 27,
		Payment = 28,
		PickService = 29,
		Receipt = 30,
		Selection = 31,
		Source = 32,
		SupportMessageField = 33,
		Timezone = 34,
		Tips = 35,
	}
}
