/*
 * Holds only the account id for the subscription.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateSubscriptionAccountRequest
    {
        public string AccountId { get; set; }
    }
}
