/*
 * Request skipping one paystub of a payday, named by both ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class SkipPaystubRequest
    {
        public string PaydayId { get; set; }
        public string PaystubId { get; set; }
    }
}
