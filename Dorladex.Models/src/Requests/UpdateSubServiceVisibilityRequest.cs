/*
 * Names a sub-service with two nullable flags, so hidden and balance-hidden can change separately.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateSubServiceVisibilityRequest
    {
        public string ServiceId { get; set; }
        public string SubServiceId { get; set; }
        public bool? Hidden { get; set; }
        public bool? BalanceHidden { get; set; }
    }
}
