/*
 * Request sending answers to one follow-up on a receipt, named by both ids.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class AddReceiptFollowUpResponseRequest
    {
        public string ReceiptId { get; set; }
        public string FollowUpId { get; set; }
        public BillReceiptFollowUpResponse[] Responses { get; set; }
    }
}
