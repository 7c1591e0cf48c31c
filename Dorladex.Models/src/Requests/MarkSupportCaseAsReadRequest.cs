/*
 * Request marking one support case, named by its id, as read.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class MarkSupportCaseAsReadRequest
    {
        public string SupportCaseId { get; set; }
    }
}
