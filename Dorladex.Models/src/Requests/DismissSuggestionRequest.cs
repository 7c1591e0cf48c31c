/*
 * Holds only the id of the suggestion to dismiss.
 */
namespace Dorladex.Models.Requests
{
    public class DismissSuggestionRequest
    {
        public string SuggestionId { get; set; }
    }
}
