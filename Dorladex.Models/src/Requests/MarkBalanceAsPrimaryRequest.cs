/*
 * Names a balance by service id and balance id to mark primary.
 */
namespace Dorladex.Models.Requests
{
    public class MarkBalanceAsPrimaryRequest
    {
        public string ServiceId { get; set; }
        public string BalanceId { get; set; }
    }
}
