/*
 * Carries message content with its MessageSource, the app version, and the
 * IsAlwaysFinishActivitiesEnabled flag.
 */
namespace Dorladex.Models.Requests
{
    public class AddMessageRequest
    {
        public string AppVersion { get; set; }
        public string Content { get; set; }
        public bool IsAlwaysFinishActivitiesEnabled { get; set; }
        public MessageSource Source { get; set; }
    }
}
