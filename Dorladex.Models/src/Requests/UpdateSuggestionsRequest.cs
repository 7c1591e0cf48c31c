/*
 * Batch wrapper holding several UpdateSuggestionRequest items in one array.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UpdateSuggestionsRequest
    {
        public UpdateSuggestionRequest[] Requests { get; set; }
    }
}
