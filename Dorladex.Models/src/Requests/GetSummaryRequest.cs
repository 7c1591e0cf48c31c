/*
 * Selects a summary by year and month, each a plain int.
 */
namespace Dorladex.Models.Requests
{
    public class GetSummaryRequest
    {
        public int Year { get; set; }
        public int Month { get; set; }
    }
}
