/*
 * Request moving one suggestion, named by its id, to a day of the month.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UpdateSuggestionRequest
    {
        public string SuggestionId { get; set; }
        public int DayOfMonth { get; set; }
    }
}
