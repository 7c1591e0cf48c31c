/*
 * Holds only the id of the help topic to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkHelpTopicAsReadRequest
    {
        public string TopicId { get; set; }
    }
}
