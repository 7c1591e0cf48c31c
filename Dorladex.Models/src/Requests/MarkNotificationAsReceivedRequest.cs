/*
 * Request marking one notification, named by its id, as received.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class MarkNotificationAsReceivedRequest
    {
        public string NotificationId { get; set; }
    }
}
