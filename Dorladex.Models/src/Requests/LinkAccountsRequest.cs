/*
 * Names the two account ids to link together.
 */
namespace Dorladex.Models.Requests
{
    public class LinkAccountsRequest
    {
        public string AccountId1 { get; set; }
        public string AccountId2 { get; set; }
    }
}
