/*
 * Identifies a user and device by ids and device key and gives a new channel URI.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateDeviceChannelRequest
    {
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceKey { get; set; }
        public string ChannelUri { get; set; }
    }
}
