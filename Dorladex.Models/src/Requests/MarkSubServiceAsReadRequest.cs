/*
 * Names a sub-service by service id and sub-service id to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkSubServiceAsReadRequest
    {
        public string ServiceId { get; set; }
        public string SubServiceId { get; set; }
    }
}
