namespace Dorladex.Models
{
    public enum BillReceiptAbortedReason
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        NeedsInvoiceDetailsUpdated,
    }
}
