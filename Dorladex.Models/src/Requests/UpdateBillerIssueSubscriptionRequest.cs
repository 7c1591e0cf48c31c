/*
 * Request changing the subscription to a record's biller issue, named by both ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class UpdateBillerIssueSubscriptionRequest
    {
        public string BillerIssueId { get; set; }
        public string RecordId { get; set; }
    }
}
