/*
 * Carries one string, the id of the account whose terms are accepted.
 */
namespace Dorladex.Models.Requests
{
    public class AcceptAccountTermsRequest
    {
        public string AccountId { get; set; }
    }
}
