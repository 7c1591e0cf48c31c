/*
 * Names a service to mark read, plus a SummaryRead flag.
 */
namespace Dorladex.Models.Requests
{
    public class MarkServiceAsReadRequest
    {
        public string ServiceId { get; set; }
        public bool SummaryRead { get; set; }
    }
}
