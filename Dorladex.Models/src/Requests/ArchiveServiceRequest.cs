/*
 * Holds only the id of the service to archive.
 */
namespace Dorladex.Models.Requests
{
    public class ArchiveServiceRequest
    {
        public string ServiceId { get; set; }
    }
}
