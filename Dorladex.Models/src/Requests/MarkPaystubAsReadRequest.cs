/*
 * Names a paystub by payday id and paystub id to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkPaystubAsReadRequest
    {
        public string PaydayId { get; set; }
        public string PaystubId { get; set; }
    }
}
