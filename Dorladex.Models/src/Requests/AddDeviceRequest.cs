/*
 * Carries login credentials plus device and app details for registering a device: type, name,
 * unique id, language, app version, time zone, carrier and advertising id.
 */
namespace Dorladex.Models.Requests
{
    public class AddDeviceRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string DeviceUniqueId { get; set; }
        /// <summary>
        /// Development is a plain bool, so it is false when not set.
        /// </summary>
        public bool Development { get; set; }
        public string Language { get; set; }
        public string AppVersion { get; set; }
        public string TimeZone { get; set; }
        public string CarrierName { get; set; }
        public string AdvertisingId { get; set; }
    }
}
