/*
 * Holds only the id of the reminder to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkReminderAsReadRequest
    {
        public string ReminderId { get; set; }
    }
}
