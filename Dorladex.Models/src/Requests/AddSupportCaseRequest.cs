/*
 * Request opening a support case. It carries the user's message, the app version, a settings flag,
 * the support tree and help topic ids, and the answers given.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class AddSupportCaseRequest
    {
        public string AppVersion { get; set; }
        public bool IsAlwaysFinishActivitiesEnabled { get; set; }
        public string SupportTreeId { get; set; }
        public string HelpTopicId { get; set; }
        public string Message { get; set; }
        public SupportTreeItemAnswer[] Answers { get; set; }
    }
}
