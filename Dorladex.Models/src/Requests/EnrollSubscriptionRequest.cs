/*
 * Gives the account, SubscriptionLength and device security code key for enrollment.
 */
namespace Dorladex.Models.Requests
{
    public class EnrollSubscriptionRequest
    {
        public string AccountId { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
        public SubscriptionLength Length { get; set; }
    }
}
