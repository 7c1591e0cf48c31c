/*
 * Request fetching a record's current biller issue, keyed only by the record.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class GetCurrentBillerIssueRequest
    {
        public string RecordId { get; set; }
    }
}
