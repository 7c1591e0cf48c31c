/*
 * Holds only the id of the suggestion to unconfirm.
 */
namespace Dorladex.Models.Requests
{
    public class UnconfirmSuggestionRequest
    {
        public string SuggestionId { get; set; }
    }
}
