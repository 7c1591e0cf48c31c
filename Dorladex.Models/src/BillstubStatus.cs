namespace Dorladex.Models
{
    public enum BillstubStatus
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        Dismissed,
        Paid,
        Scheduled,
        Skipped,
    }
}
