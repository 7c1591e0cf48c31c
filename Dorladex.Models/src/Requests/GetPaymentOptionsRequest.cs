/*
 * Request for payment options, scoped by service, bill and payment ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class GetPaymentOptionsRequest
    {
        public string ServiceId { get; set; }
        public string BillId { get; set; }
        public string PaymentId { get; set; }
    }
}
