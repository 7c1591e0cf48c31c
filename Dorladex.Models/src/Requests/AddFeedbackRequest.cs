/*
 * Pairs a FeedbackType with a free-text description for one feedback submission.
 */
namespace Dorladex.Models.Requests
{
    public class AddFeedbackRequest
    {
        public FeedbackType Type { get; set; }
        public string Description { get; set; }
    }
}
