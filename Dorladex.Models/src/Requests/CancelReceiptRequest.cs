/*
 * Request naming the receipt to cancel by its id.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class CancelReceiptRequest
    {
        public string ReceiptId { get; set; }
    }
}
