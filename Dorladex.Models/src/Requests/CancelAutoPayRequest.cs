/*
 * Request cancelling auto-pay for a service, reminder and sub-service. CancelCurrentBill covers
 * the current bill too.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class CancelAutoPayRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string SubServiceId { get; set; }
        public bool CancelCurrentBill { get; set; }
    }
}
