/*
 * Locates a bill by service, reminder, bill and billstub ids, then carries due and planned values
 * to change.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateBillRequest
    {
        public string ServiceId { get; set; }
        public string ReminderId { get; set; }
        public string BillId { get; set; }
        public string BillstubId { get; set; }

        /// <summary>
        /// Amounts and flags are nullable and dates are strings, so any of them can be left null on
        /// its own.
        /// </summary>
        public decimal? AmountDue { get; set; }
        public string DueDate { get; set; }

        public decimal? PlannedAmount { get; set; }
        public string PlannedDate { get; set; }
        public string PlannedAccountId { get; set; }
        public bool? PaymentConfirmationRequested { get; set; }
        public bool? UpdateFuture { get; set; }
    }
}
