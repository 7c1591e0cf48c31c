/*
 * Names a bill by service and bill id, with a Paid boolean answer.
 */
namespace Dorladex.Models.Requests
{
    public class ConfirmPaidPaymentPendingBillRequest
    {
        public string ServiceId { get; set; }
        public string BillId { get; set; }
        public bool Paid { get; set; }
    }
}
