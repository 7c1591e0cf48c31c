/*
 * Support case request that carries raw bytes in Data, along with the message, app version and
 * settings flag.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class AddSupportCaseWithScreenshotRequest
    {
        public string AppVersion { get; set; }
        public byte[] Data { get; set; }
        public bool IsAlwaysFinishActivitiesEnabled { get; set; }
        public string Message { get; set; }
    }
}
