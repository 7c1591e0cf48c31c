/*
 * Lists follow-up field kinds: the first nine take implicit values 0 to 8, and the picker and
 * account kinds are fixed at 100 to 105.
 */
namespace Dorladex.Models
{
    public enum BillReceiptFollowUpFieldType : int
    {
        Text,
        CardNumber,
        Currency,
        Email,
        ExpirationDate,
        PhoneNumber,
        RoutingNumber,
        SecurityCode,
        ZipCode,
        BillAccountPicker = 100,
        BillAmountPicker = 101,
        BillDatePicker = 102,
        AccountNumber = 103,
        BankAccount = 104,
        Custom = 105,
        /// <summary>
        /// These aliases reuse existing values, so Enum.ToString on them may print either name.
        /// </summary>
        EmailAddress = Email,
        PickAccount = BillAccountPicker,
        PickAmount = BillAmountPicker,
        Bill1 = BillAccountPicker,
        Bill2 = BillAmountPicker,
        Bill3 = BillDatePicker,
    }
}
