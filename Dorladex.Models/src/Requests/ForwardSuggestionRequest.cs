/*
 * Has the same contact fields as AddInviteRequest, plus the id of the suggestion being forwarded.
 */
namespace Dorladex.Models.Requests
{
    public class ForwardSuggestionRequest
    {
        public string SuggestionId { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string FromName { get; set; }
        public InviteType Type { get; set; }
    }
}
