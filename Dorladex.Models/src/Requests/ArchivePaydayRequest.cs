/*
 * Holds only the id of the payday to archive.
 */
namespace Dorladex.Models.Requests
{
    public class ArchivePaydayRequest
    {
        public string PaydayId { get; set; }
    }
}
