/*
 * Request recording that the auto-pay upsell was seen for a service and sub-service.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UpdateAutoPayUpsellSeenRequest
    {
        public string ServiceId { get; set; }
        public string SubServiceId { get; set; }
    }
}
