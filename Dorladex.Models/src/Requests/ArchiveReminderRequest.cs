/*
 * Holds only the id of the reminder to archive.
 */
namespace Dorladex.Models.Requests
{
    public class ArchiveReminderRequest
    {
        public string ReminderId { get; set; }
    }
}
