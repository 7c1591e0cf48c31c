namespace Dorladex.Models.Requests
{
    /// <summary>
    /// Advanced flags of a sub-service; null leaves a flag unchanged.
    /// </summary>
    public class UpdateSubServiceAdvancedSettingsRequest
    {
        /// <summary>
        /// This value is actually the parent service id.
        /// </summary>
        public string ServiceId { get; set; }
        /// <summary>
        /// Id of the sub-service itself, under the parent service above.
        /// </summary>
        public string SubServiceId { get; set; }
        public bool? PaidBillNotificationsDisabled { get; set; }
        public bool? BankAutomaticPaymentEnabled { get; set; }
    }
}
