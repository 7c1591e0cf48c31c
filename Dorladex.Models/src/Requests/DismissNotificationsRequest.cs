/*
 * Lists notification ids to dismiss, with a FromInbox flag.
 */
namespace Dorladex.Models.Requests
{
    public class DismissNotificationsRequest
    {
        public string[] NotificationIds { get; set; }
        public bool FromInbox { get; set; }
    }
}
