/*
 * Bundles device type, name, id and a properties string with an array of Crash entries to report
 * together.
 */
namespace Dorladex.Models.Requests
{
    public class AddCrashesRequest
    {
        public string DeviceType { get; set; }
        public string DeviceName { get; set; }
        public string DeviceId { get; set; }
        public string DeviceProperties { get; set; }
        public Crash[] Crashes { get; set; }
    }
}
