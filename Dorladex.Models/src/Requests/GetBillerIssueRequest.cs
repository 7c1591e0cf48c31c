/*
 * Request fetching one biller issue by its id and its record id.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class GetBillerIssueRequest
    {
        public string BillerIssueId { get; set; }
        public string RecordId { get; set; }
    }
}
