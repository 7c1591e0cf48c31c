/*
 * Request marking one receipt, named by its id, as read.
 */
using Dorladex.Models;

namespace Dorladex.Models.Requests
{
    public class MarkReceiptAsReadRequest
    {
        public string ReceiptId { get; set; }
    }
}
