/*
 * Suggests a biller by category, nickname and website URL, with a suggestion id for tracking.
 */
namespace Dorladex.Models.Requests
{
    public class AddUserSuggestionRequest
    {
        public BillerCategory Category { get; set; }
        public string Nickname { get; set; }
        public string WebsiteUrl { get; set; }

        // User suggestion conversion tracker.
        public string SuggestionId { get; set; }
    }
}
