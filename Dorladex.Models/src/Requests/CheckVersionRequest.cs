/*
 * Reports device type and name, app version and a development flag for a version check.
 */
namespace Dorladex.Models.Requests
{
    public class CheckVersionRequest
    {
        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string AppVersion { get; set; }
        public bool Development { get; set; }
    }
}
