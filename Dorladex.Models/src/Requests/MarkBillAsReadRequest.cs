/*
 * Locates a bill by service, reminder and bill ids to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkBillAsReadRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string BillId { get; set; }
    }
}
