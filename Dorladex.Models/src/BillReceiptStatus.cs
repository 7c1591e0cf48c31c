namespace Dorladex.Models
{
    public enum BillReceiptStatus
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        Aborted,
        Canceled,
        Cancelled,
        Completed,
        Confirmed,
        Processing,
        Rejected,
        Scheduled,
        Sent,
    }
}
