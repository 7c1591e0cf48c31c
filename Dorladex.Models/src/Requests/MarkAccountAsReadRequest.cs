/*
 * Holds only the id of the account to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkAccountAsReadRequest
    {
        public string AccountId { get; set; }
    }
}
