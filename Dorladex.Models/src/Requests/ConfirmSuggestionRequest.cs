/*
 * Pairs a suggestion id with a record id, both plain strings.
 */
namespace Dorladex.Models.Requests
{
    public class ConfirmSuggestionRequest
    {
        public string SuggestionId { get; set; }
        public string RecordId { get; set; }
    }
}
