/*
 * Holds only the id of the suggestion to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkSuggestionAsReadRequest
    {
        public string SuggestionId { get; set; }
    }
}
