/*
 * Names a paystub by payday and paystub ids, with a nullable amount, a date string and an
 * UpdateFuture flag.
 */
namespace Dorladex.Models.Requests
{
    public class UpdatePaystubRequest
    {
        public string PaydayId { get; set; }
        public string PaystubId { get; set; }
        public decimal? Amount { get; set; }
        public string Date { get; set; }
        public bool UpdateFuture { get; set; }
    }
}
