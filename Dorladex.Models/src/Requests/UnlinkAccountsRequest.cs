/*
 * Holds a single account id, unlike LinkAccountsRequest, which takes two.
 */
namespace Dorladex.Models.Requests
{
    public class UnlinkAccountsRequest
    {
        public string AccountId { get; set; }
    }
}
