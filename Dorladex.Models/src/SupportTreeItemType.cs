/*
 * Kinds of support tree steps, numbered 0 to 11, most with alias names that share their number.
 */
namespace Dorladex.Models
{
	public enum SupportTreeItemType
	{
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
		PickService = 11,
		// The other names the view models and the step view use for the same steps.
		ChoicePicker = Picker,
		/// <summary>
		/// Because aliases share numbers, a switch cannot list an alias and its base name as
		/// separate cases, and ToString on a shared value may return any of the names.
		/// </summary>
		Selection = Picker,
		Airline = PickBiller,
		BillerPicker = PickBiller,
		BillerSelection = PickBiller,
		Balance = PickBalance,
		BalancePicker = PickBalance,
		Tips = PickBalance,
		Bill = PickBill,
		BillPicker = PickBill,
		Checklist = PickBill,
		Payday = PickPayday,
		PaydayPicker = PickPayday,
		Timezone = PickPayday,
		Account = PickAccount,
		AccountPicker = PickAccount,
		Source = PickAccount,
		Input = TextInput,
		InputField = TextInput,
		SupportMessageField = Text,
		HelpTopics = Help,
		BillPayReceiptPicker = PickReceipt,
		Payment = PickReceipt,
		Receipt = PickReceipt,
	}
}
