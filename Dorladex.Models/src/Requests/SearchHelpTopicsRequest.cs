/*
 * Holds the query text for searching help topics.
 */
namespace Dorladex.Models.Requests
{
    public class SearchHelpTopicsRequest
    {
        public string Query { get; set; }
    }
}
