/*
 * Holds only the id of the user whose subscription is cancelled.
 */
namespace Dorladex.Models.Requests
{
    public class CancelSubscriptionRequest
    {
        public string UserId { get; set; }
    }
}
