/*
 * Describes a bill payment: source account, coupon, target service and bill, date and amount,
 * device security code key, and three boolean flags.
 */
using System;

namespace Dorladex.Models.Requests
{
    public class PayBillRequest
    {

        public string AccountId { get; set; }
        public string CouponId { get; set; }
        public string ServiceId { get; set; }
        public string BillId { get; set; }
        /// <summary>
        /// Date and AmountPaid are nullable, so each may be left null, while the bool flags below
        /// default to false.
        /// </summary>
        public DateTime? Date { get; set; }
        public decimal? AmountPaid { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
        public bool AdditionalPaymentsExpected { get; set; }

        public bool OverrideProfileOptional { get; set; }

        public bool OverrideNameVerification { get; set; }
    }
}
