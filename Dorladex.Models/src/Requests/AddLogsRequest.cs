/*
 * Carries device type, name, id and properties and the app version, alongside the logs as one
 * string.
 */
namespace Dorladex.Models.Requests
{
    public class AddLogsRequest
    {
        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string DeviceId { get; set; }
        public string DeviceProperties { get; set; }
        public string AppVersion { get; set; }
        public string Logs { get; set; }
    }
}
