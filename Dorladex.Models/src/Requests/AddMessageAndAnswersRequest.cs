/*
 * Ties a message and an array of SupportTreeItemAnswer values to one tree id.
 */
namespace Dorladex.Models.Requests
{
    public class AddMessageAndAnswersRequest
    {
        public string TreeId { get; set; }
        public string Message { get; set; }
        public SupportTreeItemAnswer[] Answers { get; set; }
    }
}
