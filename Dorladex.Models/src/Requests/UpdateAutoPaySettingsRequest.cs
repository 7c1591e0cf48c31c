/*
 * Request setting auto-pay for a service, reminder and sub-service. It gives the auto-pay type,
 * the paying account, the amount kind with an optional custom amount, and the date kind. It also
 * carries PayCurrentBill and a device security code key.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UpdateAutoPaySettingsRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string SubServiceId { get; set; }
        public AutoPayType AutoPayType { get; set; }
        public string AccountId { get; set; }
        public AutoPayAmountType AutoPayAmountType { get; set; }
        public decimal AutoPayCustomAmount { get; set; }
        public AutoPayDateType AutoPayDateType { get; set; }
        public bool PayCurrentBill { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
    }
}
