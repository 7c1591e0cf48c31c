/*
 * Locates a bill by the same ids DismissBillRequest uses, minus schedule id and Skipped.
 */
namespace Dorladex.Models.Requests
{
    public class UndismissBillRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string BillId { get; set; }
        public string BillstubId { get; set; }
    }
}
