/*
 * Declares no members, so an instance carries no data of its own.
 */
namespace Dorladex.Models.Requests
{
    public class GetSuggestedSyncBillersRequest
    {
    }
}
