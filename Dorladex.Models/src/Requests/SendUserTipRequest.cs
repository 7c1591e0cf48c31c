/*
 * Request sending a tip of a given type and amount from an account, with a device security code
 * key.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class SendUserTipRequest
    {
        public TippingType TippingType { get; set; }
        public decimal Amount { get; set; }
        public string AccountId { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
    }
}
