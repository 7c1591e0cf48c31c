/*
 * Holds query text and a nullable BillerCategory for a record search.
 */
namespace Dorladex.Models.Requests
{
    public class SearchRecordsRequest
    {
        public string Query { get; set; }
        public BillerCategory? Category { get; set; }
    }
}
