/*
 * Request giving a support case, named by CaseId, an integer rating.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class SupportCaseRatingRequest
    {
        public string CaseId { get; set; }
        public int Rating { get; set; }
    }
}
