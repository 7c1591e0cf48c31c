/*
 * Adds content to the support case named by SupportCaseId, with app version, a boolean Rating and
 * the IsAlwaysFinishActivitiesEnabled flag.
 */
namespace Dorladex.Models.Requests
{
    public class AddSupportCaseMessageRequest
    {
        public string AppVersion { get; set; }
        public bool IsAlwaysFinishActivitiesEnabled { get; set; }
        public string SupportCaseId { get; set; }
        public string Content { get; set; }
        public bool Rating { get; set; }
    }
}
