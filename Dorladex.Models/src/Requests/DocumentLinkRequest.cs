/*
 * Request for a document's link, naming the biller and document ids.
 */
namespace Dorladex.Models.Requests
{
    public class DocumentLinkRequest
    {
        public string BillerId { get; set; }
        public string DocumentId { get; set; }
    }
}
