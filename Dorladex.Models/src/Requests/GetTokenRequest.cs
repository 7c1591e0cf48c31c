/*
 * Identifies a user and device by ids and device key, restates device and app details, and carries
 * flags for development, system use and whether a security code key is needed, plus a channel URI
 * and advertising id.
 */
namespace Dorladex.Models.Requests
{
    public class GetTokenRequest
    {
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceKey { get; set; }
        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string DeviceUniqueId { get; set; }
        public bool Development { get; set; }
        public string Language { get; set; }
        public string AppVersion { get; set; }
        public string TimeZone { get; set; }
        public string CarrierName { get; set; }
        public bool NeedsSecurityCodeKey { get; set; }
        public bool IsSystem { get; set; }
        public string ChannelUri { get; set; }
        public string AdvertisingId { get; set; }
    }
}
