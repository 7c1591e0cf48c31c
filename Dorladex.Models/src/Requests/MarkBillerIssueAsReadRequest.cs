/*
 * Request marking a record's biller issue as read, named by both ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class MarkBillerIssueAsReadRequest
    {
        public string RecordId { get; set; }
        public string BillerIssueId { get; set; }
    }
}
