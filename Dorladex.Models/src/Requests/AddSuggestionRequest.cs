/*
 * Carries a record id, a nullable BillerCategory, and two analytics booleans.
 */
namespace Dorladex.Models.Requests
{
    public class AddSuggestionRequest
    {
        public string RecordId { get; set; }
        public BillerCategory? Category { get; set; }

        // Analytics.
        public bool FromSuggested { get; set; }
        public bool FromSearch { get; set; }
    }
}
