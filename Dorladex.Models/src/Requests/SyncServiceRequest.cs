/*
 * Holds only the id of the service to sync.
 */
namespace Dorladex.Models.Requests
{
    public class SyncServiceRequest
    {
        public string Id { get; set; }
    }
}
