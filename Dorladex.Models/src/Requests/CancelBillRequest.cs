/*
 * Identifies one bill to cancel by its service id and bill id.
 */
namespace Dorladex.Models.Requests
{
    public class CancelBillRequest
    {
        public string ServiceId { get; set; }
        public string BillId { get; set; }
    }
}
