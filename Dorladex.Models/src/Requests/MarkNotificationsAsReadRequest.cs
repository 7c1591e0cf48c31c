/*
 * Holds a single notification id string to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkNotificationsAsReadRequest
    {
        public string NotificationId { get; set; }
    }
}
