/*
 * Reverse of SkipPaystubRequest, using the same payday and paystub ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UnskipPaystubRequest
    {
        public string PaydayId { get; set; }
        public string PaystubId { get; set; }
    }
}
