/*
 * Locates a bill by service, reminder, bill, billstub and schedule ids, with a Skipped flag.
 */
namespace Dorladex.Models.Requests
{
    public class DismissBillRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string BillId { get; set; }
        public string BillstubId { get; set; }
        public bool Skipped { get; set; }
        public string ScheduleId { get; set; }
    }
}
